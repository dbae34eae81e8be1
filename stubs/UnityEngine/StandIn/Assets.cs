// Stand-in asset reading: files by extension (text, images, prefab placeholders) and the in-memory
// assets a test registers as its input.
//
// A prefab or model placeholder (.prefab) is a plain text file in this stand-in's own format: one
// node a line, its path below the root ("." for the root itself), then ':' and the component
// types on it, for example
//     Hips/Spine/Neck/Head: SkinnedMeshRenderer
// Lines starting with '#' are comments. The art is blank: a MeshFilter or SkinnedMeshRenderer gets
// an empty mesh (or as many vertices at the origin as a number after its type says, e.g.
// "SkinnedMeshRenderer 8072") and a renderer one plain material, each named after its node.
// An entry "tag=Name" among the components tags the node, "active=false" leaves it inactive.
// Words "key=value" after a type set it up as the prefab holds it: "material=Name" names a
// renderer's material, "clip=AnimationClip/Name" gives an Animation its clip (a Resources path),
// "onClick=Type.Method" binds a Button to a method of the component of that type in the prefab.
// An AnimationClip placeholder (.anim) holds its length in seconds.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine.StandIn
{
	public static class Assets
	{
		static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();

		/// <summary>Readers by file extension; each gets the file and the asked type and returns the asset or null.</summary>
		static readonly Dictionary<string, Func<string, Type, Object>> Readers = new Dictionary<string, Func<string, Type, Object>>(StringComparer.OrdinalIgnoreCase)
		{
			{ ".txt", ReadText }, { ".json", ReadText }, { ".bytes", ReadText }, { ".yaml", ReadText }, { ".csv", ReadText }, { ".xml", ReadText },
			{ ".png", ReadImage }, { ".jpg", ReadImage }, { ".jpeg", ReadImage },
			{ ".prefab", ReadPrefab }, { ".manifest", AssetBundleManifest.Read }, { ".anim", AnimationClip.Read },
		};

		/// <summary>Makes an in-memory object the asset at path (a prefab, model, texture, ...): a test's input.</summary>
		public static void Register(string path, Object asset)
		{
			var go = asset as GameObject;
			if (go != null && go.scene != null) go.MoveToScene(null);
			registered[path] = asset;
		}

		internal static IEnumerable<string> Registered(string folder)
		{
			return registered.Keys.Where(k => k.StartsWith(folder.TrimEnd('/') + "/"));
		}

		internal static void Reset() { registered.Clear(); }

		/// <summary>The asset at path (without extension) under root, as the type asked, or null.</summary>
		public static Object Load(string root, string path, Type type)
		{
			Object reg;
			if (string.IsNullOrEmpty(path)) return null;
			if (registered.TryGetValue(path, out reg)) return Fit(reg, type);
			string dir = Path.Combine(root, Path.GetDirectoryName(path) ?? "");
			if (!Directory.Exists(dir)) return null;
			string name = Path.GetFileName(path);
			return Directory.GetFiles(dir).OrderBy(f => f).Where(f => Path.GetFileNameWithoutExtension(f) == name)
				.Select(f => Read(f, type)).FirstOrDefault(a => a != null);
		}

		/// <summary>
		/// A file read by the reader of its extension as the type asked, named after the file; any file
		/// of a known kind reads as a TextAsset when that is asked. Null for an unknown kind or type.
		/// </summary>
		internal static Object Read(string file, Type type)
		{
			Func<string, Type, Object> read;
			if (!Readers.TryGetValue(Path.GetExtension(file), out read)) return null;
			Object asset = type == typeof(TextAsset) ? new TextAsset(File.ReadAllBytes(file)) : read(file, type);
			if (asset != null) asset.name = Path.GetFileNameWithoutExtension(file);
			return asset;
		}

		static Object Fit(Object asset, Type type)
		{
			if (type.IsInstanceOfType(asset)) return asset;
			var tex = asset as Texture2D;
			if (tex != null && type == typeof(Sprite)) return Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f));
			var go = asset as GameObject;
			if (go != null && typeof(Component).IsAssignableFrom(type)) return go.GetComponent(type);
			return null;
		}

		static Object ReadText(string file, Type type)
		{
			return Fit(new TextAsset(File.ReadAllBytes(file)), type);
		}

		static Object ReadImage(string file, Type type)
		{
			var tex = new Texture2D(2, 2);
			tex.LoadImage(File.ReadAllBytes(file));
			tex.name = Path.GetFileNameWithoutExtension(file);
			return Fit(tex, type);
		}

		static Object ReadPrefab(string file, Type type)
		{
			return Fit(Prefab(Path.GetFileNameWithoutExtension(file), File.ReadAllLines(file)), type);
		}

		/// <summary>Builds an asset GameObject (in no scene) from the placeholder format's lines.</summary>
		public static GameObject Prefab(string name, IEnumerable<string> lines)
		{
			var root = new GameObject(name, (SceneData)null);
			var bindings = new List<Action>();
			foreach (string raw in lines)
			{
				string line = raw.Trim();
				if (line.Length == 0 || line.StartsWith("#")) continue;
				int colon = line.IndexOf(':');
				string path = (colon < 0 ? line : line.Substring(0, colon)).Trim();
				Transform node = root.transform;
				if (path != ".")
					foreach (string part in path.Split('/'))
					{
						Transform next = node.Find(part);
						if (next == null)
						{
							next = new GameObject(part, (SceneData)null).transform;
							next.AttachTo(node);
						}
						node = next;
					}
				if (colon < 0) continue;
				foreach (string entry in line.Substring(colon + 1).Split(',').Select(s => s.Trim()).Where(s => s.Length > 0))
				{
					if (entry.StartsWith("tag="))
					{
						node.gameObject.tag = entry.Substring(4);
						continue;
					}
					if (entry == "active=false")
					{
						node.gameObject.SetActive(false);
						continue;
					}
					string[] words = entry.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
					Type t = FindType(words[0]);
					if (t == null) throw new InvalidDataException("Unknown component type " + words[0] + " in prefab " + name);
					Component c = node.gameObject.GetComponent(t);
					if (c == null) Blank(c = node.gameObject.AddComponent(t), words.Skip(1).FirstOrDefault(w => !w.Contains("=")));
					foreach (string[] option in words.Skip(1).Where(w => w.Contains("=")).Select(w => w.Split(new[] { '=' }, 2)))
						bindings.Add(SetUp(root, c, option[0], option[1]));
				}
			}
			foreach (Action bind in bindings) bind();
			return root;
		}

		static void Blank(Component c, string vertexCount)
		{
			var mesh = new Mesh { name = c.name, vertices = new Vector3[vertexCount == null ? 0 : int.Parse(vertexCount)] };
			if (c is MeshFilter) ((MeshFilter)c).sharedMesh = mesh;
			if (c is SkinnedMeshRenderer) ((SkinnedMeshRenderer)c).sharedMesh = mesh;
			if (c is Renderer) ((Renderer)c).sharedMaterial = new Material(Shader.Find("Standard")) { name = c.name };
		}

		/// <summary>A "key=value" word on a component, run once the whole prefab is built.</summary>
		static Action SetUp(GameObject root, Component c, string key, string value)
		{
			switch (key)
			{
				case "material": return () => ((Renderer)c).sharedMaterial.name = value;
				case "clip": return () => ((Animation)c).clip = Resources.Load<AnimationClip>(value);
				case "onClick":
					int dot = value.LastIndexOf('.');
					Type target = FindType(value.Substring(0, dot));
					return () => ((UI.Button)c).onClick.AddPersistentListener(root.GetComponentsInChildren<Component>(true).First(target.IsInstanceOfType), value.Substring(dot + 1));
			}
			throw new InvalidDataException("Unknown setting " + key + " in prefab " + root.name);
		}

		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

		/// <summary>A type by full name, or by short name when only one loaded type has it.</summary>
		public static Type FindType(string name)
		{
			Type found;
			if (types.TryGetValue(name, out found)) return found;
			var named = new List<Type>();
			foreach (var asm in AllAssemblies())
			{
				Type[] all;
				try { all = asm.GetTypes(); } catch (System.Reflection.ReflectionTypeLoadException e) { all = e.Types.Where(t => t != null).ToArray(); }
				foreach (Type t in all)
				{
					if (t.FullName == name) found = t;
					else if (t.Name == name) named.Add(t);
				}
			}
			return types[name] = found ?? (named.Count == 1 ? named[0] : null);
		}

		/// <summary>The loaded assemblies and, loaded now, every assembly they reference.</summary>
		public static IEnumerable<System.Reflection.Assembly> AllAssemblies()
		{
			var seen = new Dictionary<string, System.Reflection.Assembly>();
			var queue = new Queue<System.Reflection.Assembly>(AppDomain.CurrentDomain.GetAssemblies());
			while (queue.Count > 0)
			{
				var asm = queue.Dequeue();
				if (seen.ContainsKey(asm.FullName)) continue;
				seen[asm.FullName] = asm;
				if (asm.GlobalAssemblyCache) continue;
				foreach (var reference in asm.GetReferencedAssemblies())
					if (!seen.ContainsKey(reference.FullName))
						try { queue.Enqueue(System.Reflection.Assembly.Load(reference)); } catch (Exception) { }
			}
			return seen.Values;
		}
	}
}
