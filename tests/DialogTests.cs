/*
 * Builds the dialog and the loading overlay from prefab lines and drives them frame by frame.
 * Build instantiates the nodes and turns each panel's TweenCGAlpha into a fade-in from 0 to 1. It
 * then adds a second, disabled TweenCGAlpha as the fade-out and hides the panel. The dialog test
 * opens each of DieLog's three layouts, clicks Ok or Cancel, and waits for the fade-out to hide
 * it. The loading test checks that UI_Loading counts its opens, so the spinner stays up until as
 * many closes have come, and that Clear and the busy flag reset it.
 */
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

// J19: the dialog (DieLog) and the counted loading overlay (UI_Loading, UI_LoadingRoration).
public class DialogTests : StandInTest
{
	/// <summary>Instantiates the nodes, then gives each of the panels a fade-out after its fade-in and hides it, as the scene does.</summary>
	internal static GameObject Build(string[] nodes, params string[] panels)
	{
		GameObject root = Object.Instantiate(Assets.Prefab("root", nodes));
		foreach (string path in panels)
		{
			GameObject panel = root.transform.Find(path).gameObject;
			// The existing tween becomes the fade-in; the one added next is the fade-out, so the
			// components sit in in-then-out order.
			panel.GetComponent<TweenCGAlpha>().Form = 0;
			panel.GetComponent<TweenCGAlpha>().To = 1;
			panel.AddComponent<TweenCGAlpha>().enabled = false;
			panel.SetActive(false);
		}
		return root;
	}

	/// <summary>The dialog as the scene holds it, its layouts hidden.</summary>
	internal static DieLog Dialog()
	{
		// Each line is a node path and its components; the Click children carry the press tween,
		// and UI3 has an Ok but no Cancel.
		return Build(new[] { ".: DieLog", "UI1: TweenCGAlpha", "UI1/Cancel/Click: TweenCGAlpha", "UI2: TweenCGAlpha",
			"UI2/Ok/Click: TweenCGAlpha", "UI2/Cancel/Click: TweenCGAlpha", "UI3: TweenCGAlpha", "UI3/Ok/Click: TweenCGAlpha",
			"Text: UnityEngine.UI.Text, TweenCGAlpha" }, "UI1", "UI2", "UI3", "Text").GetComponent<DieLog>();
	}

	[Fact]
	public void OkSendsTheNamedMessageAndTheFadeOutHidesEachLayout()
	{
		DieLog dialog = Dialog();
		var caller = new GameObject("caller").AddComponent<UI_DressViewButtonCtrl>();
		GameObject ui2 = dialog.transform.Find("UI2").gameObject;

		// On Ok the named message goes to caller, and UI_DressViewButtonCtrl's
		// CloseB_StyleSelectUI deactivates it, as the asserts below show.
		DieLog.OpenUI(caller.gameObject, "CloseB_StyleSelectUI", "Network error");
		Assert.True(ui2.activeSelf);
		Assert.Equal("Network error", dialog.transform.Find("Text").GetComponent<Text>().text);
		Player.Frames(15);
		// Fifteen frames complete the fade-in to full alpha.
		Assert.Equal(1f, ui2.GetComponent<CanvasGroup>().alpha);
		dialog.ClickOk();
		Assert.False(caller.gameObject.activeSelf);
		Assert.True(dialog.transform.Find("UI2/Ok/Click").gameObject.activeSelf);
		// Ok clears CallObject once the message is sent.
		Assert.Null(DieLog.CallObject);
		Assert.True(Player.RunUntil(() => !ui2.activeSelf, 20));
		Assert.Equal(0f, ui2.GetComponent<CanvasGroup>().alpha);
		// The fade-out hides the shared Text as well as the layout.
		Assert.False(dialog.transform.Find("Text").gameObject.activeSelf);

		DieLog.OpenUI("Offline");
		dialog.CloseUI();
		Assert.True(dialog.transform.Find("UI1/Cancel/Click").gameObject.activeSelf);
		Assert.True(Player.RunUntil(() => !dialog.transform.Find("UI1").gameObject.activeSelf, 20));

		// UI3 has no Cancel: Ok closes it without looking one up.
		DieLog.OpenUI(caller.gameObject, "OpenB_StyleSelectUI", "Saved", true);
		dialog.ClickOk();
		Assert.True(caller.gameObject.activeSelf);
		Assert.True(Player.RunUntil(() => !dialog.transform.Find("UI3").gameObject.activeSelf, 20));
		// No exception is logged across all three layouts.
		Assert.DoesNotContain(Logs, l => l.StartsWith("Exception"));
	}

	[Fact]
	public void LoadingOverlayStaysUntilEveryOpenIsClosedAndTheMaskFades()
	{
		// The count lives in statics, which a fresh app starts at zero.
		SingleScene.Fresh(typeof(UI_Loading));
		GameObject root = Build(new[] { ".: UI_Loading", "Loading: UI_LoadingRoration", "Loading 2: UI_LoadingRoration",
			"Mask: UnityEngine.UI.Image, UTweenAlpha", "Label" });
		GameObject spinner = root.transform.Find("Loading").gameObject, mask = root.transform.Find("Mask").gameObject;
		// Every node starts hidden and the mask's tween disabled, as in the scene.
		foreach (string n in new[] { "Loading", "Loading 2", "Mask", "Label" }) root.transform.Find(n).gameObject.SetActive(false);
		mask.GetComponent<UTweenAlpha>().enabled = false;

		UI_Loading.OpenLoadingUI();
		// Two opens bring the count to two.
		UI_Loading.OpenLoadingUI(false, false);
		Assert.True(spinner.activeSelf && mask.activeSelf && root.transform.Find("Label").gameObject.activeSelf);
		Assert.True(Player.RunUntil(() => spinner.transform.eulerAngles.z != 0, 10));
		// The spinner turns in steps, and its first non-zero angle is 330 degrees, compared to two
		// decimal places.
		Assert.Equal(330f, spinner.transform.eulerAngles.z, 2);
		UI_Loading.CloseLoadingUI();
		Assert.True(spinner.activeSelf);
		UI_Loading.CloseLoadingUI();
		// The second close brings the count to zero, which hides the spinner and label and starts
		// the mask fading out.
		Assert.False(spinner.activeSelf);
		Assert.False(root.transform.Find("Label").gameObject.activeSelf);
		Assert.True(Player.RunUntil(() => mask.GetComponent<Image>().color.a == 0f, 20));

		UI_Loading.OpenLoadingUI2();
		UI_Loading.OpenLoadingUI();
		// ClearLoadingUI drops every open at once, whatever the count.
		UI_Loading.ClearLoadingUI();
		Assert.False(root.transform.Find("Loading 2").gameObject.activeSelf);
		Assert.Equal(0, UI_Loading.Loading_Num);

		UI_Loading.SetBusy();
		Player.Frame();
		// SetBusy takes effect on the next frame, whereas RemoveBusy clears isBusy at once.
		Assert.True(UI_Loading.Instance.show_Busy);
		UI_Loading.RemoveBusy();
		Assert.False(UI_Loading.isBusy);
	}
}
