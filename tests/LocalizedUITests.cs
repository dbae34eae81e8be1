/*
 * Checks UILocalization. A Text entry shows the text for its key in the device language, and a
 * Button entry takes its normal and pressed sprites from images at UI/<folder>/<name>_en.
 */
using DralaTra;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

// J45: localized UI (UILocalization): a text by key in the device's language, a button's images.
public class LocalizedUITests : StandInTest
{
	[Fact]
	public void ATextTakesItsKeysTextAndAButtonItsImages()
	{
		var text = new GameObject("Title", typeof(Text)).AddComponent<UILocalization>();
		text.uiCategory = UICategory.Text;
		// textEN is set to "EN", yet the text becomes "Yes", so the key's entry is used instead of
		// that field.
		text.key = "General.Dialog.Yes";
		text.textEN = "EN";
		Texture2D up = new Texture2D(2, 2), down = new Texture2D(2, 2);
		// The textures are registered at the paths built from folderName, the image names and the
		// _en suffix; Same checks that these exact textures are used.
		Assets.Register("UI/menu/start_en", up);
		Assets.Register("UI/menu/start_down_en", down);
		var button = new GameObject("Start", typeof(Image), typeof(Button)).AddComponent<UILocalization>();
		button.uiCategory = UICategory.Button;
		button.folderName = "menu";
		button.imageName = "start";
		button.pressedImageName = "start_down";
		Player.Frame();
		Assert.Equal("Yes", text.GetComponent<Text>().text);
		Assert.Same(up, button.GetComponent<Image>().sprite.texture);
		Assert.Same(down, button.GetComponent<Button>().spriteState.pressedSprite.texture);
	}
}
