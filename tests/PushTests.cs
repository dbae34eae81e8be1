/*
 * Checks a push from end to end: PushNotification reports an app-open event on its first frame. A
 * pushed JSON payload is then shown by the device, parsed into its alert text and counted as a
 * push open, and NetworkAlert raises a device dialog.
 */
using UnityEngine;
using Xunit;

// J46: push and connectivity (PushNotification over the Parse stand-in, NetworkAlert).
public class PushTests : StandInTest
{
	[Fact]
	public void APushReachesTheDeviceAndIsCountedAsOpened()
	{
		new GameObject("Parse").AddComponent<PushNotification>();
		// The first frame runs PushNotification's startup, which records the AppOpened event.
		UnityEngine.StandIn.Player.Frame();
		Assert.Contains("Log: [parse] event AppOpened", Logs);
		com.parse.ParsePushUnityHelper.StandInPush("{\"alert\":\"New styles\"}");
		UnityEngine.StandIn.Player.Frame();
		Assert.Contains("Log: [device] notification: {\"alert\":\"New styles\"}", Logs);
		Assert.Contains("Log: [PushNotification] Payload: alert: New styles", Logs);
		Assert.Contains("Log: [parse] event PushOpen OpenPush=Android", Logs);
		NetworkAlert.ShowAlert();
		// Only the start of the dialog line is fixed: the alert title and the connectivity message
		// joined by " | ".
		Assert.Contains(Logs, l => l.StartsWith("Log: [device] dialog: " + Message.ALERT + " | " + Message.OLINE_CHECK));
	}
}
