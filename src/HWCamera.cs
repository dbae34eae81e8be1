/*
 * Asks the current Android activity to open its camera, reporting to the named receiver and
 * method.
 */
using UnityEngine;
using Android;

public class HWCamera
{
	public static void openCamera(string receiver, string method)
	{
		using (AndroidJavaObject thisActivity = Util.GetCurrentActivity())
		{
			thisActivity.Call("openCamera", receiver, method);
		}
	}
}
