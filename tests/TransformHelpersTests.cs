/*
 * Each test builds its own scene by adding behaviours to new GameObjects and setting their
 * targets, camera and input, then steps the Player frame by frame and checks the resulting
 * transforms. Expected values are worked out from the same rates and positions the test sets up.
 * RunUntil polls a condition for at most the given number of frames and returns whether it became
 * true.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using Xunit;

// J11: the transform helpers move what they sit on, frame by frame.
public class TransformHelpersTests : StandInTest
{
	[Fact]
	public void MoverOrbitsTheOriginAndSpinnerStepsThirtyDegrees()
	{
		var mover = new GameObject("m").AddComponent<Mover>();
		mover.transform.position = new Vector3(10, 0, 0);
		var spinner = new GameObject("s").AddComponent<Spinner>();
		Player.Frames(3);
		// Time.time after three frames at 100 degrees per second gives the expected angle; x
		// following cos and z following -sin of it keeps the mover on the XZ plane at its starting
		// radius of 10.
		float angle = Time.time * 100f * Mathf.Deg2Rad;
		Assert.Equal(10f * Mathf.Cos(angle), mover.transform.position.x, 3);
		Assert.Equal(-10f * Mathf.Sin(angle), mover.transform.position.z, 3);
		// RunUntil stops on the first frame z leaves 0, within four frames; a 330 reading means
		// that first step was -30 degrees, which eulerAngles reports as 330.
		Assert.True(Player.RunUntil(() => spinner.transform.eulerAngles.z != 0f, 4));
		Assert.Equal(330f, spinner.transform.eulerAngles.z, 2);
	}

	[Fact]
	public void FollowAxisCameraFacingAndLookAtTurnToTheirTargets()
	{
		var target = new GameObject("t").transform;
		// A 90 degree yaw turns target.right away from the world axis, so the follow check cannot
		// pass on a default rotation.
		target.rotation = Quaternion.Euler(0, 90, 0);
		var follow = new GameObject("f").AddComponent<RenbeToFollowAxis>();
		follow.target = target;
		var look = new GameObject("l").AddComponent<CameraLookAt>();
		look.target = target.gameObject;
		// Placed at z -5 with the target at the origin, looking at it means forward must equal
		// world forward.
		look.transform.position = new Vector3(0, 0, -5);
		var cam = new GameObject("c").AddComponent<Camera>();
		cam.transform.rotation = Quaternion.Euler(30, 0, 0);
		var facing = new GameObject("b").AddComponent<CameraFacing>();
		facing.targetCamera = cam;
		Player.Frame();
		Assert.True(Vector3.Distance(target.right, follow.transform.right) < 1e-4f);
		Assert.True(Vector3.Distance(Vector3.forward, look.transform.forward) < 1e-4f);
		// The facing object has to point along the camera's own down direction, which the camera's
		// 30 degree pitch tilts away from world down.
		Assert.True(Vector3.Distance(cam.transform.rotation * Vector3.down, facing.transform.forward) < 1e-4f);
	}

	[Fact]
	public void MouseOrbitTurnsTheTargetAndPinchZoomStaysWithinLimits()
	{
		var target = new GameObject("t").transform;
		var orbit = new GameObject("cam").AddComponent<RenbeToMouseOrbit>();
		orbit.target = target;
		orbit.pinchZoom = true;
		Input.StandInTouches(new Touch { phase = TouchPhase.Moved, deltaPosition = new Vector2(10, 0) });
		Player.Frame();
		// A 10 pixel drag at xSpeed 250 adds 12.5 degrees; the target turns to -x + 180.
		Assert.Equal(167.5f, target.eulerAngles.y, 2);
		// The orbit camera keeps a distance of 10 from the target, which sits at the origin, so
		// this position shows that distance.
		Assert.Equal(-10f, orbit.transform.position.z, 3);
		// Pinching inwards by 300 pixels takes _dist down to minDistance, seen on the next frame.
		Input.StandInTouches(
			new Touch { phase = TouchPhase.Stationary, position = new Vector2(0, 0) },
			new Touch { phase = TouchPhase.Moved, position = new Vector2(100, 0), deltaPosition = new Vector2(-300, 0) });
		Player.Frames(2);
		// z at -5 shows the distance clamped at the minimum rather than following the full 300
		// pixel pinch.
		Assert.Equal(-5f, orbit.transform.position.z, 3);
	}

	[Fact]
	public void RotateCharacterTurnsOnlyWhileThePointerIsOverTheRotateCollider()
	{
		// Only an orthographic camera gives ScreenToWorldPoint an x that follows the mouse at depth 0.
		var camera = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
		camera.orthographic = true;
		camera.transform.position = new Vector3(0, 0, -10);
		var character = new GameObject("character").AddComponent<RotateCharacter>();
		// A 100 by 100 collider at the origin covers the screen centre where the pointer starts.
		var collider = new GameObject("RotateCollider").AddComponent<BoxCollider>();
		collider.size = new Vector3(100, 100, 1);
		Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2, 0);
		Input.StandInMouseButton(0, true);
		// The first frame with the button down only records the pointer, so the rotation stays at
		// identity.
		Player.Frame();
		Assert.True(Quaternion.identity == character.transform.rotation);
		// Moving right with the button held turns it by the move since the last frame; held still, it stays.
		Input.mousePosition = new Vector3(Screen.width, Screen.height / 2, 0);
		Player.Frame();
		float turned = character.transform.eulerAngles.y;
		// Moving right gives a yaw between 180 and 359.9, which is a negative turn.
		Assert.InRange(turned, 180f, 359.9f);
		Player.Frame();
		Assert.Equal(turned, character.transform.eulerAngles.y, 3);
		// With the collider inactive the pointer is no longer over it, so the rotation must hold.
		collider.gameObject.SetActive(false);
		Player.Frame();
		Assert.Equal(turned, character.transform.eulerAngles.y, 3);
	}

	[Fact]
	public void PhotoViewScalesWithTheScreenShape()
	{
		var view = new GameObject("v").AddComponent<PhotoViewScaleCtrl>();
		Player.Frame();
		// 1080 x 1920 is 16:9, which gives 50.
		Assert.Equal(new Vector3(50, 1, 50), view.transform.localScale);
	}

	[Fact]
	public void MoveMenuSlidesTheButtonsOutAndBackOnClick()
	{
		var menu = new GameObject("menu").transform;
		foreach (string n in new[] { "More", "Rate", "About", "Tips" }) new GameObject(n).transform.SetParent(menu);
		menu.Find("More").gameObject.AddComponent<MoveMenu>();
		var more = (IPointerClickHandler)menu.Find("More").GetComponent<EventTriggerListener>();
		Transform about = menu.Find("About");

		more.OnPointerClick(new PointerEventData(null));
		Player.Frame();
		// After one frame About has covered 264/15 along x, and it then has 20 frames to settle at
		// its end position.
		Assert.Equal(264f / 15f, about.localPosition.x, 3);
		Assert.True(Player.RunUntil(() => about.localPosition == new Vector3(410, -500, 0), 20));
		Assert.Equal(new Vector3(190, -500, 0), menu.Find("Rate").localPosition);
		// The second click reverses the slide, so About and Tips both end at (-300, -500, 0).
		more.OnPointerClick(new PointerEventData(null));
		Assert.True(Player.RunUntil(() => about.localPosition == new Vector3(-300, -500, 0), 20));
		Assert.Equal(new Vector3(-300, -500, 0), menu.Find("Tips").localPosition);
	}
}
