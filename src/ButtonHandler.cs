/*
 * Unity behaviour whose public methods serve as button handlers that exercise the Galvorio bridge
 * and the Util helpers. They cover unpacking and packing 3D files through a per-id folder under
 * the app files path, hair morphing, screen recording, OBJ export, sharing, dialogs, shortcuts and
 * asset download. Its shared state is target, the file picked by an unpack or the album, and
 * isRecording. Storage actions first check a permission; if it is missing, they request it and
 * continue in callback methods named by string. An unpack, the round-trip test or an album pick
 * must come before Pack, TestHair or GetGalvorioHairId.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

using RenbeTo;
using Android;

public class ButtonHandler : MonoBehaviour
{
	/// <summary>
	/// Set by DoUnpack, TestPackingUnpacking or OnAlbumSuccess. Pack, TestHair and
	/// GetGalvorioHairId stop with a toast while it is still null.
	/// </summary>
	private TDFile target;
	private bool isRecording;
	/// <summary>
	/// TestPackingUnpacking writes these lines into the unpacked character file and expects to read
	/// them back after repacking and unpacking.
	/// </summary>
	private string[] newCharacterLines = new string[] {
		"well",
		"are you doing your job well?",
		"today is a good day"
	};

	// Use this for initialization
	void Start ()
	{
		Debug.Log("real time since startup: " + Time.realtimeSinceStartup);
		Debug.Log("current: " + Util.GetCurrentTime());

		// Needs a GameObject named RecordButton with a Text child; otherwise Find returns null and
		// this line throws.
		Text recordButtonText = GameObject.Find("RecordButton").GetComponentInChildren<Text>();
		recordButtonText.text = "Start Recording";

		Screen.fullScreen = false;
		Debug.Log(Util.GetScreenshotsPath());
	}
	
	// Update is called once per frame
	void Update()
	{
		// On Android, the back button arrives as KeyCode.Escape, so releasing it quits the app.
		if (Application.platform == RuntimePlatform.Android && Input.GetKeyUp(KeyCode.Escape))
		{
			Application.Quit();
		}
	}

	public void Pack()
	{
		// When the permission is missing, the result arrives later in
		// WritePermissionGrantedForPack or WritePermissionRejectedForPack, found by these string
		// names, so renaming them breaks the flow.
		if (Util.HasPermission(Util.PERMISSION_WRITE_EXTERNAL_STORAGE))
		 	DoPack();
		else
			Util.RequestPermission(Util.PERMISSION_WRITE_EXTERNAL_STORAGE, "ButtonHandler", "WritePermissionGrantedForPack", "WritePermissionRejectedForPack");
	}

	void DoPack()
	{
		if (target == null)
		{
			Util.ShowLongToast("Please Unpack First!");
			return;
		}

		Util.ShowLongToast("Packing to id: " + target.GetId());
		string filesPath = Util.GetFilesPath();
		// The source is <files path>/<id>, the folder DoUnpack fills. The destination is target's
		// directory plus its file name, which is target's own path, so packing writes over the
		// file that was unpacked: id 12 with path /p/a.x reads <files>/12 and writes /p/a.x.
		string destDirForUnpack = target.GetId().ToString();
		string srcDirForPack = Path.Combine(filesPath, destDirForUnpack);
		string dest = target.GetDirectory();
		Util.ShowLongToast("Packing files from: " + srcDirForPack);
		Galvorio.Pack(srcDirForPack, 1, 1, Path.Combine(dest, target.GetFilename()));
		Util.ShowLongToast("Done Packing!");
	}

	void WritePermissionGrantedForPack()
	{
		DoPack();
	}

	void WritePermissionRejectedForPack()
	{
		Util.ShowLongToast("Has no permissoin!");
	}

	public void Unpack()
	{
		if (Util.HasPermission(Util.PERMISSION_READ_EXTERNAL_STORAGE))
			DoUnpack();
		else
			Util.RequestPermission(Util.PERMISSION_READ_EXTERNAL_STORAGE, "ButtonHandler", "ReadPermissionGrantedForUnpack", "ReadPermissionRejectedForUnpack");
	}

	void ReadPermissionGrantedForUnpack()
	{
		DoUnpack();
	}

	void ReadPermissionRejectedForUnpack()
	{
		Util.ShowLongToast("Has no permissoin!");
	}

	void DoUnpack()
	{
		// Only the first file returned is used; the default limit asks for at most 128.
		List<TDFile> files = Galvorio.GetTDFiles();
		if (files.Count == 0)
		{
			Util.ShowLongToast("Can't Find Any 3D Files!");
			return;
		}

		target = files[0];
		
		Util.ShowLongToast("Unpacking " + target.GetFilename());
		string filesPath = Util.GetFilesPath();
		string destDir = target.GetId().ToString();
		string destDirForUnpack = Path.Combine(filesPath, destDir);
		// CreateDirectory does nothing when the folder exists, so unpacking the same id again
		// reuses it.
		Directory.CreateDirectory(destDirForUnpack);
		Util.ShowLongToast("saving to " + destDirForUnpack);
		int sex = Galvorio.Unpack(target.GetPath(), destDirForUnpack);
		Debug.Log("sex: " + sex);
		Debug.Log("sex from file: " + Galvorio.GetSex(target.GetPath()));
		Debug.Log("source from file: " + Galvorio.GetSource(target.GetPath()));
		Util.ShowLongToast("Done unpacking!");
	}

	public void OpenCamera()
	{
		// The result comes back through OnCameraSuccess(path) or OnCameraFailure, looked up by
		// these names.
		Galvorio.StartCamera("ButtonHandler", "OnCameraSuccess", "OnCameraFailure");
	}

	public void OnCameraSuccess(string path)
	{
		Util.ShowLongToast("Got photo at " + path);
	}

	public void OnCameraFailure()
	{
		Util.ShowLongToast("No photo from camera!");
	}

	public void OpenGallery()
	{
		// Logs at most five files, numbered from 0.
		List<TDFile> files = Galvorio.GetTDFiles(5);
		int i = 0;
		foreach (var file in files)
		{
			Debug.Log(i++ + ": " + file.GetId() + " - " + file.GetPath());
		}
	}

	public void ToggleRecording()
	{
		ScreenRecorder recorder = GameObject.Find("Main Camera").GetComponent<ScreenRecorder>();
		Text recordButtonText = GameObject.Find("RecordButton").GetComponentInChildren<Text>();
		// The same path is used to start and to stop recording, so the file registered with the
		// media store is the one just recorded, and each recording reuses that name.
		string path = Path.Combine(Util.GetScreenshotsPath(), "recording.mp4");
		if (isRecording)
		{
			recorder.StopRecording();
			Util.UpdateMediaStore(path);
			Util.ShowLongToast("Check file at " + path);
		}
		else
		{
			recorder.StartRecording(path, 1080, 1920, 30, 3000);
		}

		// The flag flips after acting, so true means the last call started the recorder.
		isRecording = !isRecording;
		recordButtonText.text = isRecording ? "Stop Recording" : "Start Recording";
	}

	public void ExportObj()
	{
		string name = "Person";
		// Needs an object named Person; writes Person.obj, Person.mtl and any textures into
		// persistentDataPath.
		ObjExporter.exportMesh(GameObject.Find(name), Application.persistentDataPath, name);
		Util.ShowLongToast("Done! Check files at " + Application.persistentDataPath);
	}

	public void TestHair()
	{
		if (target == null)
		{
			Util.ShowLongToast("Please Unpack First!");
			return;
		}

		DoTestHair();
	}

	void DoTestHair()
	{
		int hairId = Galvorio.GetGalvorioHairId(target.GetPath());
		// A negative id means no hair id was found, so the morph is skipped.
		if (hairId < 0)
		{
			Util.ShowLongToast("cannot get hair id!");
			return;
		}

		// The head comes from seg3DHead inside the unpacked id folder, so that id must have been
		// unpacked. The output goes into the same folder: id 12 with hair 3 reads
		// files/12/seg3DHead/head.obj and model_hair/3/hair.obj, and writes
		// files/12/hair_out_3.obj.
		bool ok = Galvorio.MorphHair("/data/data/co.renbeto.paipai_galvorio/files/" + target.GetId() + "/seg3DHead/head.obj", 
			"/data/hw_init/product/d3d/model_hair/" + hairId + "/hair.obj", 
			"/data/data/co.renbeto.paipai_galvorio/files/" + target.GetId() + "/hair_out_" + hairId + ".obj",
			"/data/hw_init/product/d3d/config_files_d3d/head.obj",
			"/data/hw_init/product/d3d/config_files_d3d/genernal_head_points.txt");
		if (ok)
			Util.ShowLongToast("Done hair morph!");
		else
			Util.ShowLongToast("hair morph failed!");
	}

	public void GetFilePath()
	{
		TDFile file = Galvorio.GetTDFileFromIntent();
		// GetTDFileFromIntent returns null when the intent held no entry.
		if (file != null)
			Util.ShowLongToast(file.ToString());
		else
			Util.ShowLongToast("Got No File!");
	}

	public void AddShortcut()
	{
		Util.ShowLongToast("Creating shortcut...");
		Util.AddShortcut(Application.productName);
	}

	public void RemoveShortcut()
	{
		Util.RemoveShortcut(Application.productName);
	}

	public void OnApplicationPause(bool isPaused)
	{
		// false means the app is resuming, when the intent may carry a new file; a null result
		// prints as an empty string.
		if (!isPaused)
		{
			Debug.Log("file from intent: " + Galvorio.GetTDFileFromIntent());
		}
	}

	public void DownloadAssets()
	{
		StartCoroutine(Download());
	}

	IEnumerator Download()
	{
		var loader = new Loader(this);
		// Each load is yielded, so the coroutine waits for it before checking the data, and it
		// logs only when GetData is not null.
		yield return loader.LoadWithTimeout(5f, "http://content.example/Android/thumbnail_back+to+school_b_01");
		if (loader.GetData() != null)
		{
			Debug.Log("1. got " + loader.GetData().Length + " bytes!");
		}

		yield return loader.LoadWithTimeout(5f, "http://content.example/Android/thumbnail_office_b_01");
		if (loader.GetData() != null)
		{
			Debug.Log("2. got " + loader.GetData().Length + " bytes!");
		}
	}

	public void ShareImage()
	{
		Util.Share(Path.Combine(Util.GetScreenshotsPath(), "Screenshot_20170110-162738.png"), 
			Util.TYPE_IMAGE_ALL, 
			"Share to...", 
			"from GalvorioPaiPai");
	}

	public void ShareGif()
	{
		Util.Share(Path.Combine(Util.GetScreenshotsPath(), "GifCapture-201701101408412544.gif"), 
			Util.TYPE_IMAGE_ALL, 
			"Share to...", 
			"from GalvorioPaiPai");
	}

	public void ShareVideo()
	{
		Util.Share(Path.Combine(Util.GetScreenshotsPath(), "2017-1-10-14-8-59.mp4"), 
			Util.TYPE_VIDEO_MP4, 
			"Share to...", 
			"from GalvorioPaiPai");
	}

	public void ShowConfirmDialog()
	{
		// Pressing OK calls OKReceived on ButtonHandler by name.
		Util.ShowConfirmDialog("Failed to download assets", 
			"Please check your network connection.", "OK", 
			"ButtonHandler", "OKReceived");
	}

	public void OKReceived()
	{
		Util.ShowLongToast("Okay!");
	}
	
	public void StartAlbum()
	{
		Galvorio.StartAlbum("ButtonHandler", "OnAlbumSuccess", "OnAlbumFailure");
	}
	
	public void OnAlbumSuccess(string path)
	{
		Util.ShowLongToast("Got path: " + path);
		// Replaces target and unpacks into <files path>/<id>, the same layout DoUnpack uses, so
		// Pack and TestHair work afterwards.
		target = Galvorio.GetTDFileFrom(path);
		string filesPath = Util.GetFilesPath();
		string destDirName = target.GetId().ToString();
		string destDir = Path.Combine(filesPath, destDirName);
		Directory.CreateDirectory(destDir);
		int sex = Galvorio.Unpack(path, destDir);
		Debug.Log("done unpacking.");
	}
	
	public void OnAlbumFailure()
	{
		Debug.Log("failed to get photo from album!");
	}

	public void CheckPermission()
	{
		if (Galvorio.HasRequiredPermissions())
			Util.ShowConfirmDialog("Permissions", "Success!", "Got it", string.Empty, string.Empty);
		else
			Util.ShowConfirmDialog("Permissions", "Failed!", "Got it", string.Empty, string.Empty);
	}

	public void GetGalvorioHairId()
	{
		if (target == null)
		{
			Util.ShowLongToast("Please Unpack First!");
			return;
		}

		// Adding string.Empty turns the int id into the toast text.
		Util.ShowLongToast(Galvorio.GetGalvorioHairId(target.GetPath()) + string.Empty);
	}

	public void TestPackingUnpacking()
	{
		// unpack
		Debug.Log("unpack");
		List<TDFile> files = Galvorio.GetTDFiles();
		if (files.Count == 0)
		{
			Util.ShowLongToast("Can't Find Any 3D Files!");
			return;
		}
		
		// Round trip: unpack the first 3D file, rewrite its character file, pack over the
		// original, unpack again into an emptied folder, and compare the lines.
		target = files[0];
		Util.ShowLongToast("Unpacking " + target.GetFilename());
		string filesPath = Util.GetFilesPath();
		string destDir = target.GetId().ToString();
		string destDirForUnpack = Path.Combine(filesPath, destDir);
		Directory.CreateDirectory(destDirForUnpack);
		Util.ShowLongToast("saving to " + destDirForUnpack);
		Debug.Log("unpacking " + target.GetPath());
		int sex = Galvorio.Unpack(target.GetPath(), destDirForUnpack);
		Util.ShowLongToast("Done unpacking!");

		// read
		string character = Path.Combine(destDirForUnpack, "character");
		// Expects a character file with at least one line, because lines[0] is read.
		var lines = File.ReadAllLines(character);
		Debug.Log("read character, first line: " + lines[0]);

		// modify
		Debug.Log("modify character");
		File.WriteAllLines(character, newCharacterLines);

		// pack
		Debug.Log("pack");
		// Packing writes over the original file at target's path.
		Galvorio.Pack(destDirForUnpack, 1, 1, target.GetPath());

		// clear
		Debug.Log("clear temp destDir");
		// The folder is deleted and recreated so that the check below sees only what the repacked
		// file contains.
		Directory.Delete(destDirForUnpack, true);
		Directory.CreateDirectory(destDirForUnpack);

		// unpack
		Debug.Log("unpacking " + target.GetPath());
		Galvorio.Unpack(target.GetPath(), destDirForUnpack);

		// check
		Debug.Log("check character");
		var savedLines = File.ReadAllLines(character);
		bool error = false;
		// Lengths are compared first; line comparison stops at the first mismatch.
		if (savedLines.Length != newCharacterLines.Length)
		{
			error = true;
			Debug.Log("length not compatible: " + savedLines.Length + " <> " + newCharacterLines.Length);
		}
		else
		{
			for (int i = 0; i < savedLines.Length; i++)
			{
				var expected = newCharacterLines[i];
				var actual = savedLines[i];
				if (!actual.Equals(expected))
				{
					error = true;
					Debug.Log("line not compatible: " + actual + " <> " + expected);
					break;
				}
			}
		}

		// clear
		Debug.Log("delete temp destDir");
		// The temporary folder is removed either way; the outcome is only logged.
		Directory.Delete(destDirForUnpack, true);

		if (error)
			Debug.Log("done with err");
		else
			Debug.Log("done");
	}
}
