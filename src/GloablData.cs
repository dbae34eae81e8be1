/*
 * Fixed download locations, the default style name, and the flag that enables the text file cache
 * in Style.load.
 */
using UnityEngine;

public class GloablData
{
	public static readonly string ServerIP = "203.0.113.10";
	public static readonly string UpdateURL = "http://" + ServerIP + "/dwn/ValueData/insta_3d/StreamingAssets/";
	public static readonly string DefaultStyle = "Default";
	public static readonly string AssetsBundleDownloadURL =  "https://assets-jp.example/StreamingAssets/";
	public static readonly bool REDUCING_FIRST_LOADING_TIME = true;
}
