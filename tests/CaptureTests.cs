using Rennerio;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// J37: photo and video capture (Rennerio's Camera_SDK_* parts) and AvatarTouchControl.
public class CaptureTests : StandInTest
{
	static Touch Finger(int id, float x, float dx, TouchPhase phase)
	{
		return new Touch { fingerId = id, position = new Vector2(x, 960), deltaPosition = new Vector2(dx, 0), phase = phase };
	}

	[Fact]
	public void OneFingerTurnsTheFigureOrPansTheCameraToItsLimitAndTwoFingersZoomWithinTheirs()
	{
		var figure = new GameObject("Spawn", typeof(BoxCollider)).AddComponent<AvatarTouchControl>();
		figure.GetComponent<BoxCollider>().center = Vector3.up;
		new GameObject("Body").transform.SetParent(figure.transform);
		Transform backdrop = new GameObject("Backdrop", typeof(BoxCollider)) { tag = "ModelCamera" }.transform;
		backdrop.position = new Vector3(0, 0, 10);
		backdrop.localScale = new Vector3(100, 100, 1);
		var camera = new GameObject("ModelCamera").AddComponent<Camera>();
		camera.transform.position = new Vector3(0, 1, -5);
		// As the capture scenes set it up: no tilt, a turn of 30 degrees a second per pixel.
		figure.SetUpAvatarTouchControl(camera, 1, 0, 30, 1000);
		figure.setUpViewOutline(1, 1.3f, 2);

		Input.StandInTouches(new Touch { position = new Vector2(540, 960), deltaPosition = new Vector2(20, 40), phase = TouchPhase.Moved });
		Player.Frame();
		Assert.Equal(340f, figure.transform.localEulerAngles.y, 3);
		Assert.Equal(0f, figure.transform.localEulerAngles.x, 3);
		Input.StandInTouches();
		Player.Frame();

		// Off the figure the finger pans the camera the other way, up to its limit.
		Input.StandInTouches(Finger(0, 100, -30, TouchPhase.Moved));
		Player.Frames(3);
		Assert.Equal(new Vector3(1, 1, -5), camera.transform.position);

		// Already at its farthest, the camera does not zoom out; zooming in narrows the pan limits.
		Input.StandInTouches(Finger(0, 400, 0, TouchPhase.Began), Finger(1, 680, 0, TouchPhase.Began));
		Player.Frame();
		Input.StandInTouches(Finger(0, 450, 50, TouchPhase.Moved), Finger(1, 630, -50, TouchPhase.Moved));
		Player.Frame();
		Assert.Equal(new Vector3(1, 1, -5), camera.transform.position);
		Input.StandInTouches(Finger(0, 300, -100, TouchPhase.Moved), Finger(1, 780, 100, TouchPhase.Moved));
		Player.Frame();
		Assert.Equal(-4.92f, camera.transform.position.z, 4);
		Assert.Equal(0.976f, camera.transform.position.x, 4);
	}
}
