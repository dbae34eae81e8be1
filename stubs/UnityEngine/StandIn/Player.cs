// Stand-in for Unity's player loop: the host example and the tests run frames through it.
// Each frame: scene loads, Start, Update, Invoke, coroutines, LateUpdate, end-of-frame coroutines,
// then the objects destroyed during the frame go.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine.StandIn
{
	/// <summary>A loaded scene: its name and root objects.</summary>
	public class SceneData
	{
		public string name;
		public bool loaded = true;
		internal readonly List<GameObject> roots = new List<GameObject>();
		public SceneData(string name) { this.name = name; }
	}

	public static class Player
	{
		internal static readonly List<SceneData> scenes = new List<SceneData>();
		internal static SceneData ActiveScene;
		internal static SceneData DontDestroyScene = new SceneData("DontDestroyOnLoad");
		static readonly List<KeyValuePair<float, Object>> destroyQueue = new List<KeyValuePair<float, Object>>();
		static readonly List<Action> sceneLoads = new List<Action>();
		static readonly List<Action> posted = new List<Action>();
		static bool inFrame;

		public static int FrameCount { get; private set; }
		/// <summary>Set once the app has asked to quit (Application.Quit).</summary>
		public static bool QuitRequested { get; private set; }

		static Player() { Reset("Main"); }

		/// <summary>Starts the app afresh: the old run quits, every object is destroyed and one empty scene is loaded.</summary>
		public static void Reset(string firstScene = "Main")
		{
			if (scenes.Count > 0 && !QuitRequested) Quit();
			foreach (SceneData s in AllScenes())
			{
				foreach (GameObject root in s.roots.ToArray()) root.DestroyNow();
				s.loaded = false;
			}
			scenes.Clear();
			DontDestroyScene = new SceneData("DontDestroyOnLoad");
			destroyQueue.Clear();
			sceneLoads.Clear();
			lock (posted) posted.Clear();
			AssetBundle.UnloadAll();
			FrameCount = 0;
			Time.Reset();
			Input.Reset();
			Resources.Reset();
			PlayerPrefs.Reload();
			QuitRequested = false;
			ActiveScene = new SceneData(firstScene);
			scenes.Add(ActiveScene);
		}

		/// <summary>What Application.Quit does: OnApplicationQuit to every behaviour, PlayerPrefs saved.</summary>
		internal static void Quit()
		{
			QuitRequested = true;
			foreach (MonoBehaviour b in Behaviours(false)) b.Message("OnApplicationQuit");
			PlayerPrefs.Save();
		}

		/// <summary>The app goes to the background (true) or comes back (false).</summary>
		public static void Pause(bool paused)
		{
			foreach (MonoBehaviour b in Behaviours(true)) b.Receive("OnApplicationPause", paused);
			if (paused) PlayerPrefs.Save();
		}

		public static void Frame()
		{
			if (inFrame) throw new InvalidOperationException("Player.Frame called from inside a frame");
			inFrame = true;
			try
			{
				FrameCount++;
				Time.Step(Settings.FrameSeconds);
				RunSceneLoads();
				Action[] callbacks;
				lock (posted) { callbacks = posted.ToArray(); posted.Clear(); }
				foreach (Action action in callbacks) action();
				List<MonoBehaviour> live = Behaviours(true);
				foreach (MonoBehaviour b in live)
					if (!b.started && b.isActiveAndEnabled && !b.destroyed) { b.started = true; b.Message("Start"); }
				foreach (MonoBehaviour b in live)
					if (b.started && b.isActiveAndEnabled && !b.destroyed) b.Message("Update");
				// Scripts made by an Invoke have no coroutine due this frame, so one list serves both passes.
				List<MonoBehaviour> all = Behaviours(false);
				foreach (MonoBehaviour b in all) b.RunInvokes();
				foreach (MonoBehaviour b in all)
					foreach (Coroutine c in b.coroutines.ToArray()) c.Poll(false);
				foreach (MonoBehaviour b in live)
					if (b.started && b.isActiveAndEnabled && !b.destroyed) b.Message("LateUpdate");
				Camera.PostRenderAll();
				foreach (MonoBehaviour b in Behaviours(false))
					foreach (Coroutine c in b.coroutines.ToArray()) c.Poll(true);
				foreach (var due in destroyQueue.Where(d => d.Key <= Time.time).ToList())
				{
					destroyQueue.Remove(due);
					due.Value.DestroyNow();
				}
				Input.EndFrame();
			}
			finally { inFrame = false; }
		}

		/// <summary>Runs an action at the start of the next frame: a plugin's callback into the game (UnitySendMessage).</summary>
		public static void Post(Action action) { lock (posted) posted.Add(action); }

		public static void Frames(int n) { for (int i = 0; i < n; i++) Frame(); }

		/// <summary>Runs frames until the condition holds or maxFrames have run; returns the condition.</summary>
		public static bool RunUntil(Func<bool> condition, int maxFrames = 3000)
		{
			for (int i = 0; i < maxFrames && !condition(); i++) Frame();
			return condition();
		}

		/// <summary>Every GameObject of the loaded scenes, inactive ones too, parents before children.</summary>
		public static IEnumerable<GameObject> AllGameObjects()
		{
			foreach (SceneData s in AllScenes())
				foreach (GameObject root in s.roots.ToArray())
					foreach (Transform t in root.transform.Descendants(true))
						yield return t.gameObject;
		}

		/// <summary>The loaded scenes and the DontDestroyOnLoad scene, as they are now.</summary>
		static SceneData[] AllScenes() { return scenes.Concat(new[] { DontDestroyScene }).ToArray(); }

		static List<MonoBehaviour> Behaviours(bool activeOnly)
		{
			var list = new List<MonoBehaviour>();
			foreach (GameObject go in AllGameObjects())
			{
				if (activeOnly && !go.activeInHierarchy) continue;
				foreach (Component c in go.components)
					if (c is MonoBehaviour && !c.destroyed) list.Add((MonoBehaviour)c);
			}
			return list;
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			destroyQueue.Add(new KeyValuePair<float, Object>(Time.time + delay, obj));
		}

		internal static SceneData FindScene(string name) { return scenes.FirstOrDefault(s => s.name == name); }

		internal static void QueueSceneLoad(string name, LoadSceneMode mode, AsyncOperation op)
		{
			sceneLoads.Add(() =>
			{
				var scene = new SceneData(name);
				if (mode == LoadSceneMode.Single)
				{
					foreach (SceneData s in scenes.ToArray()) Unload(s);
					ActiveScene = scene;
				}
				scenes.Add(scene);
				op.m_Done = true;
				SceneManager.RaiseLoaded(scene, mode);
			});
		}

		static void RunSceneLoads()
		{
			while (sceneLoads.Count > 0)
			{
				Action load = sceneLoads[0];
				sceneLoads.RemoveAt(0);
				load();
			}
		}

		internal static void Unload(SceneData s)
		{
			foreach (GameObject root in s.roots.ToArray()) root.DestroyNow();
			s.loaded = false;
			scenes.Remove(s);
			if (ActiveScene == s && scenes.Count > 0) ActiveScene = scenes[0];
		}
	}
}
