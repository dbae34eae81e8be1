using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// J18: page navigation of the single-scene version: PageManager, ChangePage's routes, the dressing
// view's curtains and panels with their buttons.
public class NavigationTests : StandInTest
{
	[Fact]
	public void PagesSlideInAndOutAndMyStyleGoesBackToThePreviousPage()
	{
		Transform canvas = SingleScene.Build().Find("Main Camera/Canvas");
		Transform main = canvas.Find("Main"), myStyle = canvas.Find("MyStyle"), scan = canvas.Find("FaceScan");
		Player.Frame();

		ChangePage.Instance.MainMyStyle();
		Assert.Equal(new Vector3(-4000, 0, 0), main.localPosition);
		Assert.Equal(Vector3.zero, myStyle.localPosition);
		Assert.Same(main.gameObject, PageManager.m_PageManager.PreviousPage);
		Assert.False(PageManager.m_PageManager.canChangePage);
		// A second tap while the pages move is dropped and leaves no busy lock behind.
		ChangePage.Instance.MainMyStyle();
		ChangePage.Instance.MyStyleBack();
		Assert.False(UI_Loading.isBusy);
		Assert.True(Player.RunUntil(() => PageManager.m_PageManager.canChangePage, 30));

		ChangePage.Instance.MyStyleBack();
		Assert.Equal(Vector3.zero, main.localPosition);
		Assert.Equal(new Vector3(-4000, 0, 0), myStyle.localPosition);
		Assert.True(Player.RunUntil(() => PageManager.m_PageManager.canChangePage, 30));

		// A change while another job holds the busy lock is dropped.
		UI_Loading.SetBusy();
		ChangePage.Instance.MainStart();
		Assert.Same(main.gameObject, PageManager.m_PageManager.nowPage);
		UI_Loading.RemoveBusy();
		ChangePage.Instance.MainStart();
		Assert.Same(scan.gameObject, PageManager.m_PageManager.nowPage);
		Assert.Same(main.gameObject, PageManager.m_PageManager.PreviousPage);
	}

	[Fact]
	public void CurtainsComeDownOverTheStyleListAndTheExportPanelAndGoUpAgain()
	{
		Transform view = SingleScene.Build().Find("Main Camera/Canvas/Dressingview");
		Transform curtains = view.Find("CurtainsBody"), list = view.Find("StyleSelectScrollList"), export = view.Find("ExportButtonCtrl");
		GameObject next = view.Find("DressingViewPageButtonCtrl/B_Next").gameObject;
		Collider[] colliders = curtains.GetComponents<Collider>();
		var scroll = list.GetComponent<UnityEngine.UI.ScrollRect>();
		Player.Frame();

		// The list comes down scrolled back to its top.
		scroll.verticalNormalizedPosition = 0.2f;
		ChangePage.Instance.RememberNextPage(0);
		Assert.True(UI_Loading.isBusy);
		Assert.False(next.activeSelf);
		Assert.True(Player.RunUntil(() => !UI_Loading.isBusy, 30));
		Assert.Equal(1f, scroll.verticalNormalizedPosition);
		Assert.Equal(new Vector3(0, 0, 4000), curtains.localPosition);
		Player.Frames(20);
		Assert.Equal(new Vector3(0, -65, 3000), list.localPosition);

		// A tap on the curtain sends the list up, then the curtain.
		Input.mousePosition = new Vector3(540, 960, 0);
		Input.StandInMouseButton(0, true);
		Player.Frame();
		Input.StandInMouseButton(0, false);
		Assert.True(UI_DressView.Instance.m_isCurtainsUping);
		Assert.True(Player.RunUntil(() => !UI_DressView.Instance.m_isCurtainsUping, 60));
		Assert.Equal(new Vector3(0, 2000, 3000), list.localPosition);
		Assert.Equal(new Vector3(0, 1366, 4000), curtains.localPosition);
		Assert.True(next.activeSelf && !UI_Loading.isBusy);

		// Next brings the export panel down behind the curtain, which takes no taps there; its back button undoes it.
		EventTriggerListener.Get(next).OnPointerUp(null);
		Assert.True(Player.RunUntil(() => !UI_Loading.isBusy, 30));
		Assert.False(next.activeSelf || colliders[0].enabled || colliders[1].enabled);
		Player.Frames(20);
		Assert.Equal(new Vector3(0, 0, 2000), export.localPosition);
		EventTriggerListener.Get(view.Find("DressingViewPageButtonCtrl/B_ExportPageBack").gameObject).OnPointerUp(null);
		Assert.True(Player.RunUntil(() => colliders[0].enabled && !UI_Loading.isBusy, 60));
		Assert.Equal(new Vector3(0, 1320, 2000), export.localPosition);
		Assert.Equal(new Vector3(0, 1366, 4000), curtains.localPosition);
		Assert.True(next.activeSelf && colliders[1].enabled);
		Assert.DoesNotContain(Logs, l => l.StartsWith("Exception") || l.StartsWith("Error"));
	}
}
