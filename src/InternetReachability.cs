/*
 * Maps Unity's reachability to 0 for none, 1 for cellular, 2 for local network and -1 otherwise.
 */
using UnityEngine;

public class InternetReachability : MonoBehaviour {

	public static int ConnectStatus()
	{
		// Without the stored network-granted preference key the result is 0, the same as no
		// connection.
		if(PlayerPrefs.HasKey(Android.Util.PREF_NETWORK_GRANTED)==false)
		{
			//error
			return 0;
		}

		int result;
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			result = 0;//no connection
		}
		else if(Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
		{
			result = 1;//Use Cellular to connect
		}
		else if(Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
		{
			result = 2;//Use Wifi to connect
		}
		else
		{
			result = -1;//error
		}

		return result;
	}
	
}
