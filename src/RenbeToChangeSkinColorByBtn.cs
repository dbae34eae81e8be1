/*
 * Reads the skin config, where each key names a child Button and maps to an array of four numbers
 * read as red, green, blue and alpha. Each matching button is wired to apply that colour to both
 * the head and body materials.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

using UnityEngine.UI;

public class RenbeToChangeSkinColorByBtn : MonoBehaviour {

	private const string configPath = "skin/config";

	Dictionary<string, Color> _colorDict = new Dictionary<string, Color>();

	public Material headMtr;
	public Material bodyMtr;

	private bool bInit;

	void Start () {

		if (bInit) return;

		TextAsset configText = Resources.Load(configPath) as TextAsset;
		JSONNode configNode = JSON.Parse(configText.ToString());

		UnityEngine.UI.Button[] buttonArray = this.GetComponentsInChildren<UnityEngine.UI.Button>();


		foreach(string key in configNode.Keys)
		{
			for (int i = 0; i < buttonArray.Length; i++) 
			{
				UnityEngine.UI.Button button = buttonArray[i];
				
				if (button.name == key) 
				{
					// Each entry must be an array of at least four numbers, in Color's 0-1 range,
					// e.g. [1, 0.8, 0.7, 1].
					JSONArray ja = configNode[key] as JSONArray;
					JSONNode jn1 = ja[0];
					JSONNode jn2 = ja[1];
					JSONNode jn3 = ja[2];
					JSONNode jn4 = ja[3];

					_colorDict[key] = new Color(jn1.AsFloat, jn2.AsFloat, jn3.AsFloat, jn4.AsFloat);
					
					button.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => {ClickEventReceiver(buttonArray[i]);});
					
					break;
				}
			}
		}


        bInit = true;

	}

	void ClickEventReceiver(UnityEngine.UI.Button obj)
	{
		Color col = _colorDict[obj.name];
		// Assigning to a material changes every renderer that shares it.
		headMtr.color = col;
		bodyMtr.color = col;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
