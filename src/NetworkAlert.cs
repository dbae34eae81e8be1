/*
 * Shows the native alert for a failed server connection, using the current Message texts.
 */
using UnityEngine;
using NativeAlert;

public static class NetworkAlert
{
    public static void ShowAlert()
    {
        AndroidNativeAlert.ShowAlert(Message.ALERT, Message.OLINE_CHECK, Message.RETRY);
		
    }


}
