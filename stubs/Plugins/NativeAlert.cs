// Stand-in for the NativeAlert plugin: a native alert on the device. ShowAlert prints the alert
// (UnityEngine.StandIn.Device); at the next frame NativeAlertListener raises onFinish with the
// button's text, or onCancel when the answer is no (the alert dismissed).
using UnityEngine.StandIn;

public static class NativeAlertListener
{
	public delegate void OnFinish(string clickedButton);
	public delegate void OnCancel();
	public static event OnFinish onFinish;
	public static event OnCancel onCancel;

	internal static void Show(string title, string message, string button)
	{
		bool yes = Device.Ask(title, message, button);
		Player.Post(() =>
		{
			if (yes && onFinish != null) onFinish(button);
			else if (!yes && onCancel != null) onCancel();
		});
	}
}

namespace NativeAlert
{
	public static class AndroidNativeAlert
	{
		public static void ShowAlert(string title, string message, string button) { NativeAlertListener.Show(title, message, button); }
	}
}
