/*
 * Bridges Unity code to Android Java code. Static calls on a Java packer class pack and unpack 3D
 * file packages, read their sex, source and hair-id values, and morph a hair mesh onto a head.
 * Instance calls on the current activity list 3D files, resolve files from an intent, the camera
 * or a path, start the camera and album pickers with named callbacks, and check permissions. Java
 * results are read into TDFile objects through parallel id and path arrays and then disposed.
 * TDFile pairs an id with a path and loads its thumbnail through the activity.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Android
{
	public class Galvorio
	{
		public const string HairModelsPath = "/data/hw_init/product/d3d/model_hair/";
		public const string ConfigFilesPath = "/data/hw_init/product/d3d/config_files_d3d/";

		/// <summary>
		/// Each wrapper below creates a fresh class reference and disposes it in a using block, so
		/// no Java reference is kept between calls.
		/// </summary>
		public static AndroidJavaClass GetPacker()
		{
			return new AndroidJavaClass("co.renbeto.paipai_galvorio.FilePacker");
		}

		public static void Pack(string srcDir, int sex, int source, string dest)
		{
			using (AndroidJavaClass cls = GetPacker())
			{
				cls.CallStatic("pack", srcDir, sex, source, dest);
			}
		}

		public static int Unpack(string src, string destDir)
		{
			using (AndroidJavaClass cls = GetPacker())
			{
				// ButtonHandler stores this int as the sex value of the unpacked file.
				return cls.CallStatic<int>("unpack", src, destDir);
			}
		}

		public static int GetSex(string target)
		{
			using (AndroidJavaClass cls = GetPacker())
			{
				return cls.CallStatic<int>("getSex", target);
			}
		}

		public static int GetSource(string target)
		{
			using (AndroidJavaClass cls = GetPacker())
			{
				return cls.CallStatic<int>("getSource", target);
			}
		}

		public static int GetGalvorioHairId(string target)
		{
			using (AndroidJavaClass cls = GetPacker())
			{
				return cls.CallStatic<int>("getGalvorioHairId", target);
			}
		}

		public static void TestHair()
		{
			using (AndroidJavaClass cls = GetPacker())
			{
				cls.CallStatic("hairDeformationTest2");
			}
		}

		/// <summary>
		/// The default paths are ConfigFilesPath joined with head.obj and the marker text file.
		/// </summary>
		public static bool MorphHair(string head, string hairSrc, string hairDest,
			string stdHead = "/data/hw_init/product/d3d/config_files_d3d/head.obj", 
			string markers = "/data/hw_init/product/d3d/config_files_d3d/genernal_head_points.txt")
		{
			using (AndroidJavaClass cls = GetPacker())
			{
				// The Java argument order differs from this method's parameters: hairSrc, stdHead,
				// head, markers, then hairDest.
				return cls.CallStatic<bool>("morphHair", hairSrc, stdHead, head, markers, hairDest);
			}
		}

		public static List<TDFile> GetTDFiles(int limit = 128)
		{
			using (AndroidJavaObject activity = Util.GetCurrentActivity())
			{
				AndroidJavaObject files = activity.Call<AndroidJavaObject>("getTDFiles", limit);
				var result = GetTDFilesFromJavaObject(files);
				// The Java list is disposed here, and the activity is disposed by the using block.
				files.Dispose();
				return result;
			}
		}

		static List<TDFile> GetTDFilesFromJavaObject(AndroidJavaObject files)
		{
			// ids and paths are parallel arrays, and the count follows ids: ids {7, 9} with paths
			// {"/d/a", "/d/b"} give TDFile(7, "/d/a") and TDFile(9, "/d/b").
			int[] ids = files.Call<int[]>("getIds");
			string[] paths = files.Call<string[]>("getPaths");
			var result = new List<TDFile>();
			for (int i = 0; i < ids.Length; i++)
				result.Add(new TDFile(ids[i], paths[i]));
			return result;
		}

		public static TDFile GetTDFileFromIntent()
		{
			using (AndroidJavaObject activity = Util.GetCurrentActivity())
			{
				AndroidJavaObject files = activity.Call<AndroidJavaObject>("getTDFileFromIntent");
				var result = GetFirstTDFileFromJavaObject(files);
				files.Dispose();
				return result;
			}
		}

		public static string GetPathFromIntent()
		{
			using (AndroidJavaObject activity = Util.GetCurrentActivity())
			{
				return activity.Call<string>("getPathFromIntent");
			}
		}

		public static TDFile GetTDFileFromCamera(bool remove)
		{
			using (AndroidJavaObject activity = Util.GetCurrentActivity())
			{
				AndroidJavaObject files = activity.Call<AndroidJavaObject>("getIDAndPathFromCamera", remove);
				var result = GetFirstTDFileFromJavaObject(files);
				files.Dispose();
				return result;
			}
		}

		public static TDFile GetTDFileFrom(string path)
		{
			using (AndroidJavaObject activity = Util.GetCurrentActivity())
			{
				AndroidJavaObject files = activity.Call<AndroidJavaObject>("getIDAndPathFrom", path);
				var result = GetFirstTDFileFromJavaObject(files);
				files.Dispose();
				return result;
			}
		}

		static TDFile GetFirstTDFileFromJavaObject(AndroidJavaObject files)
		{
			var list = GetTDFilesFromJavaObject(files);
			// Returns null when Java returned no entries; any entries after the first are dropped.
			return list.Count == 0 ? null : list[0];
		}

		public static void StartCamera(string receiver, string success, string failure)
		{
			using (AndroidJavaObject activity = Util.GetCurrentActivity())
			{
				// receiver, success and failure are passed to Java as plain strings; ButtonHandler
				// passes its object name and callback method names, so renaming those methods
				// breaks the callback.
				activity.Call("startCamera", receiver, success, failure);
			}
		}
		
		public static void StartAlbum(string receiver, string success, string failure)
		{
			using (AndroidJavaObject activity = Util.GetCurrentActivity())
			{
				activity.Call("startAlbum", receiver, success, failure);
			}
		}

		public static bool HasRequiredPermissions()
		{
			using (AndroidJavaObject activity = Util.GetCurrentActivity())
			{
				return activity.Call<bool>("hasRequiredPermissions");
			}
		}
	}

	public class TDFile
	{
		private int id;
		private string path;

		public TDFile(int id, string path)
		{
			this.id = id;
			this.path = path;
		}

		public int GetId()
		{
			return id;
		}

		public string GetPath()
		{
			return path;
		}

		/// <summary>
		/// For a path such as "/d/f.pkg", this gives "/d", and GetFilename gives "f.pkg".
		/// </summary>
		public string GetDirectory()
		{
			return Path.GetDirectoryName(path);
		}

		public string GetFilename()
		{
			return Path.GetFileName(path);
		}

		public Texture2D GetThumbnail()
		{
			using (AndroidJavaObject activity = Util.GetCurrentActivity())
			{
				AndroidJavaObject thumbnail = activity.Call<AndroidJavaObject>("getThumbnail", id, path);
				// With no bytes, the Java object is disposed and null is returned instead of a
				// texture.
				bool hasBytes = thumbnail.Call<bool>("hasBytes");
				if (!hasBytes)
				{
					thumbnail.Dispose();
					return null;
				}
				byte[] bytes = thumbnail.Call<byte[]>("getBytes");
				thumbnail.Dispose();
				// The 2x2 size is only a starting value: LoadImage replaces it with the decoded
				// image's size.
				Texture2D texture = new Texture2D(2, 2);
				texture.LoadImage(bytes);
				return texture;
			}
		}

		public override string ToString()
		{
			return path;
		}
	}
}
