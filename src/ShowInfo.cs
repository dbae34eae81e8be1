/*
 * Shows version, build, PR and SHA from a Resources text file on this object's Text component.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowInfo : MonoBehaviour {

	public string pullRequestNum = "#58";
	public string gitCommitSHA = "c756b49";

	void Awake()
	{
	}

	void Start () {
		TextAsset versionInfo = Resources.Load("version_build_alltext") as TextAsset;
		string build = versionInfo.text;
		// The file must hold at least four space-separated tokens, in that order.
		string[] buildText = build.Split(' ');
		Text myInfo = GetComponent<Text>();
		myInfo.text = "Version: " + buildText[0] + " , Build: " + buildText[1] + " , PR: " + buildText[2] + " , SHA: " + buildText[3];
	}
	
}
