// Stand-in for the iOS native camera plugin (iOSNativeCamera): TakePhoto hands the device's picked
// file (UnityEngine.StandIn.Device.Picked, mapped under the data root) to onTakePhotoDel at the next
// frame, or an empty path when the user backs out.
using UnityEngine.StandIn;

public static class iOSNativeCamera
{
	public delegate void OnTakePhoto(string path);
	public static OnTakePhoto onTakePhotoDel;

	public static void TakePhoto()
	{
		string path = Device.PickedPath ?? "";
		Device.Show("camera " + (path.Length > 0 ? "returns " + path : "cancelled"));
		Player.Post(() => { if (onTakePhotoDel != null) onTakePhotoDel(path); });
	}
}
