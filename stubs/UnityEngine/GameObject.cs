// Engine stand-in: GameObject with its components, activation, tags, messages and Find.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal Transform m_Transform;
		internal SceneData scene;
		bool m_Active = true;
		/// <summary>
		/// Any string is accepted as a tag in this stub, whereas Unity throws when a tag that is
		/// not defined in the project is assigned.
		/// </summary>
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, Player.ActiveScene) { }
		public GameObject(string name, params Type[] types) : this(name, Player.ActiveScene)
		{
			foreach (Type t in types) AddComponent(t);
		}
		/// <summary>A GameObject of the given scene; null makes an asset (a prefab), which no scene holds.</summary>
		internal GameObject(string name, SceneData scene)
		{
			this.name = name;
			m_Transform = new Transform();
			m_Transform.go = this;
			components.Add(m_Transform);
			this.scene = scene;
			if (scene != null) scene.roots.Add(this);
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_Active; } }
		public bool activeInHierarchy
		{
			get { return !destroyed && m_Active && scene != null && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (m_Active == value) return;
			bool was = activeInHierarchy;
			m_Active = value;
			bool now = activeInHierarchy;
			if (!was && now) Activate();
			else if (was && !now) Deactivate();
		}

		/// <summary>Awake (once) and OnEnable for every behaviour that has just become active, parents first.</summary>
		internal void Activate()
		{
			foreach (Component c in components.ToArray())
			{
				var b = c as Behaviour;
				if (b != null && !c.destroyed && activeInHierarchy) b.OnActivated();
			}
			foreach (Transform child in transform.children.ToArray())
				if (child.gameObject.m_Active) child.gameObject.Activate();
		}
		internal void Deactivate()
		{
			foreach (Transform child in transform.children.ToArray())
				if (child.gameObject.m_Active) child.gameObject.Deactivate();
			foreach (Component c in components.ToArray())
			{
				var b = c as Behaviour;
				if (b != null) b.OnDeactivated();
			}
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type))
				return type.IsInstanceOfType(m_Transform) ? m_Transform : m_Transform.ReplaceWith(type);
			Component renderer = typeof(Renderer).IsAssignableFrom(type) ? GetComponent(typeof(Renderer)) : null;
			if (renderer != null)
			{
				// An object holds one renderer: Unity refuses a second one.
				Debug.LogError("Can't add component '" + type.Name + "' to " + name + " because it conflicts with the existing '" + renderer.GetType().Name + "' derived component!");
				return null;
			}
			var c = (Component)Activator.CreateInstance(type, true);
			AddComponentInstance(c);
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			if (activeInHierarchy && c is Behaviour) ((Behaviour)c).OnActivated();
			return c;
		}
		internal void AddComponentInstance(Component c)
		{
			c.go = this;
			components.Add(c);
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T[] GetComponents<T>() { return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray(); }
		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var found = new List<T>();
			Collect(found, includeInactive);
			return found.ToArray();
		}
		void Collect<T>(List<T> found, bool includeInactive)
		{
			// An asset (in no scene) counts its own active flag only.
			if (!includeInactive && (!m_Active || scene != null && !activeInHierarchy)) return;
			foreach (Component c in components)
				if (!c.destroyed && c is T) found.Add((T)(object)c);
			foreach (Transform child in transform.children)
				child.gameObject.Collect(found, includeInactive);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null); }
		public void SendMessage(string methodName, object value)
		{
			if (!Deliver(methodName, value))
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null); }
		public void BroadcastMessage(string methodName, object value)
		{
			bool received = false;
			foreach (GameObject go in transform.Descendants(true).Select(t => t.gameObject).ToArray())
				if (go.activeInHierarchy && go.Deliver(methodName, value)) received = true;
			if (!received)
				Debug.LogError("BroadcastMessage " + methodName + " has no receiver!");
		}

		/// <summary>Calls the method on every script of this object; false when none has it.</summary>
		bool Deliver(string methodName, object value)
		{
			bool received = false;
			foreach (Component c in components.ToArray())
			{
				var m = c as MonoBehaviour;
				if (m != null && !m.destroyed && m.Receive(methodName, value)) received = true;
			}
			return received;
		}

		/// <summary>Finds an active object by name, or by path ("a/b", "/a/b" from a root).</summary>
		public static GameObject Find(string name)
		{
			if (name == null) return null;
			bool fromRoot = name.StartsWith("/");
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject go in Player.AllGameObjects())
			{
				if (!go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
				Transform t = go.transform;
				bool match = true;
				for (int i = parts.Length - 2; i >= 0 && match; i--)
				{
					t = t.parent;
					match = t != null && t.name == parts[i];
				}
				if (match && (!fromRoot || t.parent == null)) return go;
			}
			return null;
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		public static GameObject FindGameObjectWithTag(string tag)
		{
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			// A tag that is not defined gives an empty array here, so FindGameObjectWithTag and
			// FindWithTag give null, unlike Unity, which throws for a tag that is not defined.
			return Player.AllGameObjects().Where(go => go.activeInHierarchy && go.tag == tag).ToArray();
		}

		internal void MoveToScene(SceneData target)
		{
			if (scene == target) return;
			if (transform.parent == null && scene != null) scene.roots.Remove(this);
			SetSceneOfTree(target);
			if (transform.parent == null && target != null) target.roots.Add(this);
		}

		/// <summary>Puts this object and all below it in the scene, leaving the scene's root list as it is.</summary>
		internal void SetSceneOfTree(SceneData target)
		{
			foreach (Transform t in transform.Descendants(true)) t.gameObject.scene = target;
		}

		/// <summary>A copy of this hierarchy, not yet in a scene; map pairs every original object with its copy.</summary>
		internal GameObject CloneTree(Dictionary<object, object> map)
		{
			GameObject copy = CopyTree(map);
			// Fields are copied once every object of the tree has its copy, so references remap.
			foreach (var pair in map.ToArray())
				if (pair.Key is Component) Object.CopySerialized(pair.Key, pair.Value, map, typeof(Component));
			return copy;
		}

		/// <summary>The objects, components and hierarchy of the copy, fields not yet copied.</summary>
		GameObject CopyTree(Dictionary<object, object> map)
		{
			var copy = new GameObject(name, (SceneData)null);
			copy.m_Active = m_Active;
			copy.tag = tag;
			copy.layer = layer;
			map[this] = copy;
			if (m_Transform.GetType() != typeof(Transform)) copy.m_Transform.ReplaceWith(m_Transform.GetType());
			map[m_Transform] = copy.m_Transform;
			foreach (Component c in components)
			{
				if (c == m_Transform || c.destroyed) continue;
				var cc = (Component)Activator.CreateInstance(c.GetType(), true);
				copy.AddComponentInstance(cc);
				map[c] = cc;
			}
			foreach (Transform child in transform.children)
			{
				GameObject childCopy = child.gameObject.CopyTree(map);
				childCopy.transform.AttachTo(copy.transform);
			}
			return copy;
		}

		/// <summary>Puts a copy made by CloneTree into the scene of its parent (or the active scene) and wakes it.</summary>
		internal void AttachClone()
		{
			SceneData target = transform.parent != null ? transform.parent.gameObject.scene : Player.ActiveScene;
			SetSceneOfTree(target);
			if (transform.parent == null) target.roots.Add(this);
			if (activeInHierarchy) Activate();
		}

		internal override void DestroyNow()
		{
			if (destroyed) return;
			if (activeInHierarchy) Deactivate();
			foreach (Transform child in transform.children.ToArray()) child.gameObject.DestroyNow();
			foreach (Component c in components.ToArray())
			{
				var b = c as Behaviour;
				if (b != null) b.Destroyed();
				c.destroyed = true;
			}
			if (transform.parent != null) transform.parent.children.Remove(transform);
			else if (scene != null) scene.roots.Remove(this);
			destroyed = true;
		}
	}
}
