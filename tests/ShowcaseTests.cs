/*
 * Walks through the style showcase in the single built scene started offline. The NowShowing list
 * fills with one button per style, and each button shows a pressed image while held and opens the
 * ShowStyle page for its style. That page lists the style's items, whose buttons set the 3D view
 * background. Going back and picking another style refills the same page.
 */
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

// J23: the style showcase: UI_NowShowing with its Pref_StyleButton, UI_ShowStyle with its Pref_ItemButton.
public class ShowcaseTests : StandInTest
{
	[Fact]
	public void EachStyleHasAPriceButtonThatOpensItsPageOfItems()
	{
		Transform scene = SingleScene.Build();
		SingleScene.Offline();
		SingleScene.StartApp(scene);
		Transform canvas = scene.Find("Main Camera/Canvas");
		Transform buttons = canvas.Find("NowShowing/NowShowingScrollList/Scrollbar/ButtonCtrl");
		// The offline data holds two styles, Default and Summer, so two buttons appear within 30
		// frames.
		Assert.True(Player.RunUntil(() => buttons.childCount == 2, 30));
		Transform summer = buttons.GetChild(1);
		// Summer's price of 1290 is shown with one decimal place after the currency prefix.
		Assert.Equal("NT$ 1290.0", summer.Find("Price").GetComponent<Text>().text);
		Assert.Equal("Summer_title", summer.Find("StylePhoto").GetComponent<Image>().sprite.name);
		summer.GetComponent<Pref_StyleButton>().OnPointerDown(null);
		Assert.True(summer.Find("PressedSpirte").GetComponent<Image>().enabled);
		summer.GetComponent<Pref_StyleButton>().OnPointerExit(null);
		Assert.False(summer.Find("PressedSpirte").GetComponent<Image>().enabled);

		summer.GetComponent<Button>().onClick.Invoke();
		Transform page = canvas.Find("ShowStyle"), items = page.Find("ShowStyleScrollList/Scrollbar/ButtonCtrl");
		// The page manager records ShowStyle as the current page.
		Assert.Same(page.gameObject, PageManager.m_PageManager.nowPage);
		Assert.Equal("Summer look", page.Find("ShowStylePageTextCtrl/Txt_Topics").GetComponent<Text>().text);
		Assert.Equal("About Summer", page.Find("ShowStylePageTextCtrl/Txt_Introduction").GetComponent<Text>().text);
		Assert.Equal("NT$ 1290.0", page.Find("ShowStylePageTextCtrl/Txt_Price").GetComponent<Text>().text);
		Assert.Equal("Summer_title", page.Find("Advertisement").GetComponent<Image>().sprite.name);
		Assert.Equal(2, items.childCount);
		// Summer has two items, and the second item's icon becomes the 3D view background.
		items.GetChild(1).GetComponent<Button>().onClick.Invoke();
		Assert.Equal("A_B_1_T", page.Find("3DViewBackground").GetComponent<Image>().sprite.name);

		// Back on the list, another style's items take the place of these.
		Assert.True(Player.RunUntil(() => PageManager.m_PageManager.canChangePage, 30));
		ChangePage.Instance.ShowSytleClose();
		Assert.True(Player.RunUntil(() => PageManager.m_PageManager.canChangePage, 30));
		buttons.GetChild(0).GetComponent<Button>().onClick.Invoke();
		// The extra frame lets the old item buttons go before the count; Default has three items.
		Player.Frame();
		Assert.Equal(3, items.childCount);
		Assert.Equal("Default look", page.Find("ShowStylePageTextCtrl/Txt_Topics").GetComponent<Text>().text);
		// No exception or error may be logged on the way.
		Assert.DoesNotContain(Logs, l => l.StartsWith("Exception") || l.StartsWith("Error"));
	}
}
