/*
 * Shows and hides two overlay scenes, Loading and Saving, by loading them additively on top of the
 * open scene and unloading them later. Each start and end method is a coroutine that does its work
 * at once and then finishes. A scene counts as present when a lookup by its name gives a non-empty
 * name, and IsLoading reports that check for Loading.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;


public class LoadingManager : Singleton<LoadingManager> 
{
	protected LoadingManager(){ }

	public IEnumerator StartLoading()
	{
		Scene scene = SceneManager.GetSceneByName("Loading");
		Debug.Log("scene.name: " + scene.name);
		// An empty name is treated as not open, so a repeated call does not add a second copy of
		// the overlay.
		if (string.IsNullOrEmpty(scene.name)){
			SceneManager.LoadScene("Loading", LoadSceneMode.Additive);
			scene = SceneManager.GetSceneByName("Loading");
			Debug.Log("scene.name: " + scene.name);
		}

		yield break;
	}


	public IEnumerator EndLoading()
	{
		Scene scene = SceneManager.GetSceneByName("Loading");
		Debug.Log("scene.name: " + scene.name);
		if (!string.IsNullOrEmpty(scene.name)) {
			// The unload result is only logged, and nothing here acts on a false result.
			bool isUnload = SceneManager.UnloadScene(scene);
			Debug.Log("Loading scene is unload? " + isUnload);
		}

		yield break;
	}

	public IEnumerator StartSaving()
	{
		Scene scene = SceneManager.GetSceneByName("Saving");
		Debug.Log("scene.name: " + scene.name);
		if (string.IsNullOrEmpty(scene.name)){
			SceneManager.LoadScene("Saving", LoadSceneMode.Additive);
			scene = SceneManager.GetSceneByName("Saving");
			Debug.Log("scene.name: " + scene.name);
		}

		yield break;
	}


	public IEnumerator EndSaving()
	{
		Scene scene = SceneManager.GetSceneByName("Saving");
		Debug.Log("scene.name: " + scene.name);
		if (!string.IsNullOrEmpty(scene.name)) {
			bool isUnload = SceneManager.UnloadScene(scene);
			Debug.Log("Loading scene is unload? " + isUnload);
		}

		yield break;
	}

	/// <summary>
	/// Returns true when a scene named Loading is found and false when none is.
	/// </summary>
	public bool IsLoading()
	{
		Scene scene = SceneManager.GetSceneByName("Loading");
		Debug.Log("scene.name: " + scene.name);
		if (string.IsNullOrEmpty(scene.name))
			return false;
		else
			return true;
	}
}
