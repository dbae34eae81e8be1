/*
 * Loads a JSON config that maps names to prefab resource paths and takes the Animation clip from
 * each prefab. Each clip is registered on the character's Animation, and the child Button with the
 * same name as the key is wired to it. A click stops the current animation, makes that clip the
 * default and plays it.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

using UnityEngine.UI;

public class RenbeToChangeAnimByBtn : MonoBehaviour {

	private const string configPath = "animations/config";
	public GameObject character;
	Dictionary<string, AnimationClip> _animDict = new Dictionary<string, AnimationClip>();
	
	private bool bInit;

	// Use this for initialization
	void Start () {
		
		// The flag keeps a repeated Start from loading again and adding duplicate listeners.
		if (bInit) return;

		TextAsset configText = Resources.Load(configPath) as TextAsset;
		JSONNode configNode = JSON.Parse(configText.ToString());


		Animation animation = character.GetComponent<Animation>();

        UnityEngine.UI.Button[] buttonArray = this.GetComponentsInChildren<UnityEngine.UI.Button>();

		foreach(string key in configNode.Keys)
		{
			string path = (string)configNode[key];

            // load
			GameObject obj = Resources.Load(path) as GameObject;
			Animation anim = obj.GetComponent<Animation>();

			_animDict[key] = anim.clip;
			
			
			// A clip is added under its own name only if that name is missing, so keys that share
			// a clip register it once.
			if(!animation[anim.clip.name])
				animation.AddClip(anim.clip, anim.clip.name);

			for (int i = 0; i < buttonArray.Length; i++) 
			{
                UnityEngine.UI.Button button = buttonArray[i];

                if (button.name == key) 
				{
                    // The listener passes the button's name, which equals the config key, so it
                    // indexes _animDict directly.
                    button.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => {ClickEventReceiver(buttonArray[i].name);});

                    break;
                }
			}
		}

        
        bInit = true;

	}
	
	void ClickEventReceiver(string type)
	{
		Animation animation = character.GetComponent<Animation>();
		animation.Stop();
		animation.clip = _animDict[type]; 
		animation.Play();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
