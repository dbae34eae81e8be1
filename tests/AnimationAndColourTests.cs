/*
 * Drives the small animation and colour components through simulated frames and checks what they
 * visibly do. The checks cover whether an Animation plays, which clip it holds, and what colour a
 * material ends with. Each test builds bare GameObjects, adds the component under test, advances
 * the player a set number of frames and asserts. The button tests borrow MeshesTests.Button to
 * make buttons whose names pick a clip or a colour.
 */
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// J12, J13: the animation and colour helpers.
public class AnimationAndColourTests : StandInTest
{
	static AnimationClip Clip(string name, float length)
	{
		// The clip gets both a name and a length, since the components look clips up by name and
		// the loop test waits for a play to end.
		var clip = new AnimationClip { name = name };
		clip.StandInSetLength(length);
		return clip;
	}

	[Fact]
	public void AnimationLoopReplaysTheClipUntilLoopIsOff()
	{
		var anim = new GameObject("figure").AddComponent<Animation>();
		anim.clip = Clip("idle", 0.1f);
		var loop = anim.gameObject.AddComponent<RenbeToAnimationLoop>();
		loop.loop = true;
		Player.Frames(10);
		Assert.True(anim.isPlaying);
		// Once loop is off, the current play is left to run out rather than being replayed; the
		// test expects four frames to be enough for the 0.1 second clip to finish.
		loop.loop = false;
		Player.Frames(4);
		Assert.False(anim.isPlaying);
	}

	[Fact]
	public void ChangeAnimationStepsThroughTheSixClipsAndWraps()
	{
		var figure = new GameObject("figure");
		var anim = figure.AddComponent<Animation>();
		var change = figure.AddComponent<RenbeToChangeAnim>();
		var other = new GameObject("other");
		other.AddComponent<Animation>();
		other.AddComponent<test123>();
		Player.Frame();
		// The first frame loads six clips onto the figure and starts M_F_0001, while the other
		// object's test123 gives its own Animation M_M_0016, so the two components run side by
		// side.
		Assert.Equal(6, anim.GetClipCount());
		Assert.Equal("M_F_0001", anim.clip.name);
		Assert.True(anim.isPlaying);
		Assert.Equal("M_M_0016", other.GetComponent<Animation>().clip.name);
		Assert.True(other.GetComponent<Animation>().isPlaying);

		change.ChangeAnimation();
		// ChangeAnimation stops the clip at once, but the next one only starts on the following
		// frame, hence the Frame call before M_F_5014 is checked.
		Assert.False(anim.isPlaying);
		Player.Frame();
		Assert.Equal("M_F_5014", anim.clip.name);
		Assert.True(anim.isPlaying);
		// Five more calls after the first make six steps over six clips, which wraps back to
		// M_F_0001.
		for (int i = 0; i < 5; i++) change.ChangeAnimation();
		Assert.Equal("M_F_0001", anim.clip.name);
	}

	[Fact]
	public void MaterialColourCyclesThroughFiveColoursFromWhite()
	{
		var adjust = new GameObject("colour").AddComponent<DordaTixAdjustMaterialColor>();
		adjust.mtr = new Material(Shader.Find("Standard")) { color = Color.gray };
		Player.Frame();
		// The gray set above is replaced with white on the first frame, so the cycle always starts
		// from a known colour; one call gives red and four more return to white.
		Assert.Equal(Color.white, adjust.mtr.color);
		adjust.AdjustMaterialColor();
		Assert.Equal(Color.red, adjust.mtr.color);
		for (int i = 0; i < 4; i++) adjust.AdjustMaterialColor();
		Assert.Equal(Color.white, adjust.mtr.color);
	}

	[Fact]
	public void AnimationButtonsPlayTheClipTheirConfigNames()
	{
		var figure = new GameObject("figure").AddComponent<Animation>();
		var panel = new GameObject("panel").AddComponent<RenbeToChangeAnimByBtn>();
		panel.character = figure.gameObject;
		UnityEngine.UI.Button motion = MeshesTests.Button(panel.transform, "M_M_0009");
		MeshesTests.Button(panel.transform, "M_F_5014");
		Player.Frame();
		Assert.Equal(6, figure.GetClipCount());
		// The button's name is the clip name it plays, so M_M_0009 is played on click.
		motion.onClick.Invoke();
		Assert.Equal("M_M_0009", figure.clip.name);
		Assert.True(figure.isPlaying);
	}

	[Fact]
	public void SkinColourButtonsAndSwatchesColourTheHeadAndBody()
	{
		Material head = new Material(Shader.Find("Standard")), body = new Material(Shader.Find("Standard"));
		var panel = new GameObject("panel").AddComponent<RenbeToChangeSkinColorByBtn>();
		panel.headMtr = head;
		panel.bodyMtr = body;
		UnityEngine.UI.Button tan = MeshesTests.Button(panel.transform, "Tan");
		Player.Frame();
		tan.onClick.Invoke();
		Assert.Equal(new Color(0.8f, 0.6f, 0.4f, 1), head.color);
		Assert.Equal(head.color, body.color);

		// The swatch's colour comes from the Image on its own GameObject, so AdjustSkinColor
		// copies red to both head and body.
		var swatch = new GameObject("swatch").AddComponent<UnityEngine.UI.Image>();
		swatch.color = Color.red;
		var skin = swatch.gameObject.AddComponent<RenbeToSkinColor>();
		skin.headMtr = head;
		skin.bodyMtr = body;
		skin.AdjustSkinColor();
		Assert.Equal(Color.red, head.color);
		Assert.Equal(Color.red, body.color);
	}
}
