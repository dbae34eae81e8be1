/*
 * Attaches props to bones of a skinned model, chosen by button. Start reads the config under
 * ResourceFolder. For each item whose key matches a child Button name, it instantiates the prefab
 * at the item's path, hides it, and stores it with the item's bone name. A click hides the prop
 * now shown, then shows the chosen one parented to its bone. An item without a path stores null,
 * so its button only hides the current prop.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

using UnityEngine.UI;

public class RenbeToChangePropByBtn : MonoBehaviour {

	/// <summary>
	/// Joined after ResourceFolder, so a folder of "hair" loads "hair/config".
	/// </summary>
	private const string configPath = "/config";
	public string ResourceFolder = string.Empty;
	
	class AttachObject
	{
		public GameObject obj;
		public string nodeName;	

		public AttachObject(GameObject aObj, string aNode)
		{
			obj = aObj;
			nodeName = aNode;
		}
	}

	
	public SkinnedMeshRenderer attachModel;
	
	Dictionary<string, AttachObject> _objects = new Dictionary<string, AttachObject>();

	private bool bInit;

	private GameObject currentObj;	

	void Start () {

		if (bInit) return;

		string configPathFull = ResourceFolder + configPath;

		TextAsset configText = Resources.Load(configPathFull) as TextAsset;
		JSONNode configNode = JSON.Parse(configText.ToString());

		UnityEngine.UI.Button[] buttonArray = this.GetComponentsInChildren<UnityEngine.UI.Button>();

		JSONNode itemNodeArray = configNode["item"];

		foreach(string key in itemNodeArray.Keys)
		{
			for (int i = 0; i < buttonArray.Length; i++) 
			{
				UnityEngine.UI.Button button = buttonArray[i];

				if (button.name == key) 
				{
					JSONNode itemNode = itemNodeArray[button.name];

					string path = (string)itemNode["path"]; 
					string nodeName = (string)itemNode["node"]; 

					if(path == null)
					{
						// The key is still stored, so its click finds a null entry rather than a
						// missing key.
						_objects[key] = null;
					}
					else
					{
						GameObject obj = Resources.Load(path) as GameObject;
						obj = Instantiate(obj);
						obj.SetActive(false);
						
						_objects[key] = new AttachObject(obj, nodeName);
					}
					
					button.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => {ClickEventReceiver(buttonArray[i].name);});
					
					break;
				}
			}
		}


        bInit = true;

	}

	void ClickEventReceiver(string btnID)
	{
		if(currentObj != null)
		{
			currentObj.SetActive(false);
		}

		AttachObject attachData = _objects[btnID];
		GameObject obj = attachData != null ? attachData.obj : null;
		string nodeName = attachData != null ? attachData.nodeName : null;

		if(obj==null) return;

		// Clicking the prop that is already current just shows it again, without searching the
		// bones.
		if(currentObj == obj)
		{
			currentObj.SetActive(true);

			return;
		}


		Transform tProp = obj.GetComponent<Transform>();
		
		if (attachModel!=null&&tProp!=null) 
		{
			Transform[] bones = attachModel.bones;
			
			// The prop becomes current and visible before the bone search, so it stays shown even
			// if no bone matches.
			currentObj = obj;
			currentObj.SetActive(true);
			
			int i = 0;
			for(; i < bones.Length; ++i)
			{
				if(bones[i].name == nodeName)
				{
					Transform skinBone = bones[i];
					// The local position, rotation and scale are copied before reparenting and
					// restored after it. The prefab's own local values then become offsets from
					// the bone, instead of the world placement that reparenting keeps.
					Vector3 pos = new Vector3 (tProp.localPosition.x,
					                           tProp.localPosition.y,
					                           tProp.localPosition.z);
					
					Vector3 rot = new Vector3 (tProp.localEulerAngles.x,
					                           tProp.localEulerAngles.y,
					                           tProp.localEulerAngles.z);
					
					Vector3 scale = new Vector3 (tProp.localScale.x,
					                             tProp.localScale.y,
					                             tProp.localScale.z);
					
					tProp.parent = skinBone;
					
					tProp.localPosition = pos;
					tProp.localEulerAngles = rot;
					tProp.localScale = scale;
					
					break;
				}
			}
			
			// i reaches bones.Length only when no bone matched; the prop then stays where it was.
			if(i == bones.Length)
			{
				Debug.Log ("There is no node named: " + nodeName);
			}
			
		}
		else
		{
			Debug.Log ("This is not skin mesh...");
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
