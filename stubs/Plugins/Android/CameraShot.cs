// Device stand-in: the CameraShot camera plugin's Java class (com.camerashot.CameraShot), which
// CameraShot.AndroidCameraShot calls. The camera hands back the device's picked file (Device.Picked):
// the listener object gets OnImageSuccess with its path, OnImageCancelled when the user backs out,
// or OnImageError when the picked file cannot be read.
using System.IO;
using UnityEngine.StandIn;

namespace com.camerashot
{
	public static class CameraShot
	{
		public static void GetImageFromCamera(string listener, bool isFrontCamera, int duration)
		{
			string path = Device.PickedPath;
			if (path == null)
			{
				Device.Show("camera cancelled");
				Device.Callback(listener, "OnImageCancelled", "");
				return;
			}
			bool found = File.Exists(path);
			Device.Show("camera " + (found ? "returns " : "cannot read ") + path);
			Device.Callback(listener, found ? "OnImageSuccess" : "OnImageError", found ? path : "File not found: " + path);
		}
	}
}
