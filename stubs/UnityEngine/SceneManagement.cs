// Engine stand-in: scenes. Scenes are not written, so a scene loads by name as an empty scene;
// a single load destroys every object that is not kept with DontDestroyOnLoad.
using UnityEngine.Events;
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		internal SceneData data;
		internal Scene(SceneData data) { this.data = data; }
		public string name { get { return data != null ? data.name : null; } }
		public bool isLoaded { get { return data != null && data.loaded; } }
		public static bool operator ==(Scene a, Scene b) { return a.data == b.data; }
		public static bool operator !=(Scene a, Scene b) { return a.data != b.data; }
		public override bool Equals(object o) { return o is Scene && (Scene)o == this; }
		public override int GetHashCode() { return data != null ? data.GetHashCode() : 0; }
	}

	public static class SceneManager
	{
		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
		public static void LoadScene(string sceneName, LoadSceneMode mode) { LoadSceneAsync(sceneName, mode); }
		public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			var op = new AsyncOperation();
			Player.QueueSceneLoad(sceneName, mode, op);
			return op;
		}
		public static bool UnloadScene(string sceneName) { return UnloadScene(GetSceneByName(sceneName)); }
		/// <summary>
		/// This stub unloads any loaded scene, even the last one left, whereas Unity refuses to
		/// unload the only loaded scene.
		/// </summary>
		public static bool UnloadScene(Scene scene)
		{
			if (scene.data == null || !scene.data.loaded) return false;
			Player.Unload(scene.data);
			return true;
		}
		public static Scene GetSceneByName(string name) { return new Scene(Player.FindScene(name)); }
		public static Scene GetActiveScene() { return new Scene(Player.ActiveScene); }

		internal static void RaiseLoaded(SceneData s, LoadSceneMode mode)
		{
			if (sceneLoaded != null) sceneLoaded(new Scene(s), mode);
		}
	}
}
