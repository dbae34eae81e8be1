/*
 * Entry menu. It hides the "Spawn" object while this page is up and reactivates it on disable. Its
 * buttons load the Photo, Video or Dress scene in single mode, which unloads this scene and so
 * runs OnDisable.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

namespace Rennerio
{
	public class EntryPage : MonoBehaviour
	{
		public Button Btn_Cap_Photo, Btn_Record_Video, Btn_Back;
		private GameObject Spawn_Object;

		void Start ()
		{
			// GameObject.Find returns only active objects, so the reference is kept for OnDisable
			// to show Spawn again.
			Spawn_Object = GameObject.Find ("Spawn");
			if (Spawn_Object != null) {
				Spawn_Object.SetActive (false);
			}
			Btn_Cap_Photo.onClick.AddListener (() => onClick_Btn_Cap_Photo ());
			Btn_Record_Video.onClick.AddListener (() => onClick_Btn_Record_Video ());
			Btn_Back.onClick.AddListener (() => onClick_Btn_Back ());
		}

		void OnDisable ()
		{
			if (Spawn_Object != null) {
				Spawn_Object.SetActive (true);
			}
		}

		/// <summary>
		/// Raises the cap photo event.
		/// </summary>
		void onClick_Btn_Cap_Photo ()
		{	
			SceneManager.LoadScene ("Photo", LoadSceneMode.Single);
		}

		void onClick_Btn_Record_Video ()
		{	
			SceneManager.LoadScene ("Video", LoadSceneMode.Single);
		}

		/// <summary>
		/// Raises the back event.
		/// </summary>
		void onClick_Btn_Back ()
		{	
			SceneManager.LoadScene ("Dress", LoadSceneMode.Single);
		}

	
	}//Class EntryPage
}
