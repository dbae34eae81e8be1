/*
 * Shared user data table and a fixed local user id.
 */
using UnityEngine;
using System.Collections;

public class User : MonoBehaviour
{
	public static Hashtable UserData = new Hashtable ();
	public static string UserID = "LocalUserData";
}
