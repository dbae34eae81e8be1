/*
 * Drives facial expressions on a SkinnedMeshRenderer from child buttons. A click records the
 * button's name as the expression and restarts the timer. While playing, Update raises that
 * expression's blend-shape weight by 100 × elapsed time × morphSpeed each frame and zeroes the
 * other listed shapes. Button names must be keys of _faceTags, which maps expression names to
 * blend-shape indices. With loop off, the weight holds at its last value once a second has passed.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

using UnityEngine.UI;

public class RenbeToChangeFacialByBtn : MonoBehaviour {

	private const string configPath = "facialExpressions/config";

	class FaceMesh
	{
		public JSONArray vertices;
		public JSONArray normals;
		public JSONArray masks;
	}

	Dictionary<string, int> _faceTags = new Dictionary<string, int>
	{
		{"Reset", 0},
		{"Smile", 6},
		{"Fear", 9}
	};


	public SkinnedMeshRenderer sourceSMR;

	public float morphSpeed = 1;
	public bool loop = true;

	private bool _bPlayFacialAnimation;
	Mesh _originMesh;
	Mesh _cloneMesh;

	float _deltaTime = 0;
	string _facialType;
	
	private bool _bInit;
	
	// Use this for initialization
	void Start () {
		
		if (_bInit) return;

		_originMesh = Instantiate(sourceSMR.sharedMesh);
		_cloneMesh = Instantiate(sourceSMR.sharedMesh);
		

		TextAsset configText = Resources.Load(configPath) as TextAsset;
		JSONNode configNode = JSON.Parse(configText.ToString());
		
		UnityEngine.UI.Button[] buttonArray = this.GetComponentsInChildren<UnityEngine.UI.Button>();
		
		for (int i = 0; i < buttonArray.Length; i++) 
		{
			UnityEngine.UI.Button button = buttonArray[i];
			button.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => {ClickEventReceiver(button.name);});
		}
		
        _bInit = true;
		
	}
	
	void ClickEventReceiver(string type)
	{
		Debug.Log ("Change Facial Expression: " + type);

		_bPlayFacialAnimation = true;
		_facialType = type;
		_deltaTime = 0;
	}
	
	void Update () 
	{


		if(_bPlayFacialAnimation)
		{

			if(_deltaTime>=1)
			{
				if(!loop){
					return ;
				}

				// Example: 1.03 wraps to 0.03, so the weight falls back near 0 and climbs again.
				_deltaTime = _deltaTime % 1;
			}
				
			
			_deltaTime+= Time.deltaTime;

			PlayBlendShape(_facialType);
		}
	}

	private void PlayBlendShape(string type)
	{
		foreach (int blendShapeIndex in _faceTags.Values)
	    {
		    sourceSMR.SetBlendShapeWeight(blendShapeIndex, 0);
		}
		
		// With morphSpeed 2 the weight passes 100 at half a second, but the timer still wraps only
		// at 1.
		sourceSMR.SetBlendShapeWeight(_faceTags[type], 100 * _deltaTime * morphSpeed);
	}
}
