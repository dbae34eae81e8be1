/*
 * Uploads a face photo to the avatar service and downloads the resulting avatar files into
 * persistentDataPath. Renbeto_UploadPhoto stores the photo, gender mode and key, then starts
 * Renbeto_GetAvatar, which first waits on Renbeto_GetURL, which first waits on Renbeto_Post, so
 * the requests run post, URL lookup, then downloads. Stages pass results through fields and
 * failure through bPostError and bURLError; each failure reports a status to onErrorOccurDel, and
 * onDownloadFinishDel fires once the first image is saved.
 */
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
using System.Security.Cryptography;

namespace FaceKit
{
	public class ClientRequest : Singleton<ClientRequest> {

		public delegate void OnErrorOccur(int status);
		public OnErrorOccur onErrorOccurDel;

		public delegate void OnDownloadFinish();
		public OnDownloadFinish onDownloadFinishDel;

		private string avatarID;//avatar_id

		private readonly string URL = "https://api.avatar-service.example/v3/avatar";
		private string location;

		private bool bPostError;

		private List<string> avatarList;

		private bool bURLError;

		private string refInfoURL;
		private string refInfo;

		private string[] fileName = {"_Hd"};
		private bool bCacheMode;

		private string api;
		private Texture2D facePhoto;
		private string mode;

		private string platform;

		private float timeUpload, timeFinish;
		private float timePost, timeGetURL;
		private float timeDiffPost;
		private float timeDiffGetURL;
		private float timeDiffGetAvatar;

		private string photoHash;
		private string hashPath
		{
			get{ return Path.Combine(Application.persistentDataPath, photoHash ); }
		}

		protected ClientRequest() { }

		public bool Renbeto_UploadPhoto(Texture2D photo, string gender)
		{
			if(photo==null)
			{
				print("[Error] Upload Fail: face photo not found.");
				return false;
			}

			// The key text comes from a Resources asset named key and is sent as-is in a header.
			TextAsset keyFile = Resources.Load("key") as TextAsset;
			if(keyFile==null)
			{	
				print("[Error] Authentication Fail: api-key not found.");
				return false;
			}

			timeUpload = Time.time;

			facePhoto = photo;
			mode = gender;
			api = keyFile.text;
			platform = "unity";
			StartCoroutine(Renbeto_GetAvatar());
			return true;
		}

		private IEnumerator Renbeto_Post()
		{
			byte[] bytes = facePhoto.EncodeToJPG();

			print("Photo uploading...");
			WWWForm form = new WWWForm();
			form.AddField("mode", mode);
			form.AddBinaryData("photo", bytes);

			Dictionary<string, string> headers = form.headers;
			headers.Add("dralatra-api-key", api);
			headers.Add("dralatra-platform", platform);

			WWW w = new WWW(URL, form.data, headers);
			yield return w;

			// If parsing yields null, an empty object stands in so the lookups below still have a
			// node.
			JSONNode postResponse = JSON.Parse(w.text) ?? JSON.Parse("{}");
			if(postResponse["error"].Value != null)
			{
				int errorCode = postResponse["error"]["code"].AsInt;
				string errorMessage = postResponse["error"]["message"].Value;
				print (errorCode);
				print (errorMessage);
			}
			string message = postResponse["message"].Value;
			int status = postResponse["status"].AsInt;
			print(message);
			print(status);

			// Only a transport error fails the post; the body's status goes to onErrorOccurDel.
			if (!string.IsNullOrEmpty(w.error))
			{
				print(w.error);
				print(w.text);
				bPostError = true;

				//error happened
				if(onErrorOccurDel != null)
				{
					onErrorOccurDel(status);
				}
			}
			else
			{
				print("Finished Uploading FacePhoto");

				// location and avatarID are kept only when the location value is non-null.
				string locationTemp = postResponse["location"].Value;
				if(locationTemp != null)
				{
					avatarID = postResponse["avatar_id"].Value;
					location = locationTemp;
				}
			}
		}

		private IEnumerator Renbeto_GetURL()
		{
			// Waiting here makes the post finish before its time is taken and location is read.
			yield return StartCoroutine(Renbeto_Post());
			timePost = Time.time;
			timeDiffPost = (timePost - timeUpload);
			print("Post time: " + timeDiffPost);

			//Cache Mode
			if(bCacheMode == true)
			{
				yield break;
			}

			// The flag is cleared and passed on as bURLError so Renbeto_GetAvatar stops too,
			// leaving both flags false for the next upload.
			if(bPostError == true)
			{
				bPostError = false;
				bURLError = true;
				yield break;
			}

			WWWForm form = new WWWForm();

			Dictionary<string, string> headers = form.headers;
			headers.Add("dralatra-api-key", api);
			headers.Add("dralatra-platform", platform);

			// A GET to the location from the post, with the same key and platform headers.
			WWW www = new WWW(location, null, headers);
			yield return www;

			JSONNode getResponse = JSON.Parse(www.text) ?? JSON.Parse("{}");
			string message = getResponse["message"].Value;
			int status = getResponse["status"].AsInt;
			print(message);
			print(status);

			// Failure is a transport error or any body status other than 200.
			if (!string.IsNullOrEmpty(www.error) || status != 200)
			{
				print(www.error);
				print(www.text);
				bURLError = true;
				//error happened
				if(onErrorOccurDel != null)
				{
					onErrorOccurDel(status);
				}
			}
			else
			{
				print("Finished Getting AvatarURL");

				if(status == 200)
				{
					//only need Hd, temporarily.
					refInfoURL = getResponse["data"]["RefInfo"].Value;
					// avatarList holds only the Hd link, matching the single fileName suffix.
					avatarList = new List<string>();
					avatarList.Add(getResponse["data"]["Hd"].Value);
				}
			}
		}

		private IEnumerator Renbeto_GetAvatar()
		{
			yield return StartCoroutine(Renbeto_GetURL());
			timeGetURL = Time.time;
			timeDiffGetURL = (timeGetURL - timePost);
			print("GetURL time: " + timeDiffGetURL);

			//Cache Mode
			if(bCacheMode == true)
			{
				bCacheMode = false;
				yield break;
			}

			if(bURLError == true)
			{
				bURLError = false;
				yield break;
			}

			// The RefInfo text is fetched first and without headers; if it fails, no image is
			// fetched.
			WWW w = new WWW(refInfoURL);
			yield return w;

			if (!string.IsNullOrEmpty(w.error))
			{	
				print(w.error);
				print(w.text);
				JSONNode postResponse = JSON.Parse(w.text) ?? JSON.Parse("{}");
				string message = postResponse["message"].Value;
				int status = postResponse["status"].AsInt;
				print(message);
				print(status);
				//error happened
				if(onErrorOccurDel != null)
				{
					onErrorOccurDel(status);
				}
				yield break;
			}
			else
			{
				print("Finished Getting Avatar: " + avatarID + "_RefInfo.txt");
				refInfo = w.text;
				// This is the path RefInfo.Load reads back for the same avatar id.
				string filePath = Application.persistentDataPath + "/" + avatarID + "_RefInfo.txt";
				if(IsInDataFolder(filePath))
				{
					File.WriteAllText(filePath, refInfo);
				}
				else
				{
					print("[Error] Invalid avatar id: " + avatarID);
				}
			}

			// index advances only on a successful download, so a failed item leaves the next
			// suffix unchanged.
			int index = 0;
			foreach(string item in avatarList)
			{
				WWW www = new WWW(item);
				yield return www;
				if (!string.IsNullOrEmpty(www.error))
				{
					print(www.error);
					print(www.text);
					JSONNode postResponse = JSON.Parse(www.text) ?? JSON.Parse("{}");
					string message = postResponse["message"].Value;
					int status = postResponse["status"].AsInt;
					print(message);
					print(status);
					//error happened
					if(onErrorOccurDel != null)
					{
						onErrorOccurDel(status);
					}
				}
				else
				{
					print(index);
					print("Finished Getting Avatar: " + avatarID + fileName[index] + ".jpg");
					//By iOS,we had better to make it jpg.
					string filePath = Application.persistentDataPath + "/" + avatarID + fileName[index] + ".jpg";
					print(filePath);
					Texture2D newTexture = www.texture;
					bool bInDataFolder = IsInDataFolder(filePath);
					if(bInDataFolder)
					{
						// The downloaded texture is re-encoded as JPG for the file and destroyed
						// afterwards either way.
						byte[] jpgData = newTexture.EncodeToJPG();
						File.WriteAllBytes(filePath, jpgData);
					}
					else
					{
						print("[Error] Invalid avatar id: " + avatarID);
					}
					Destroy(newTexture);

					// Fires only for the first image, only once it exists on disk; total time sums
					// the three stage durations.
					if(index == 0 && bInDataFolder && File.Exists(filePath)==true && onDownloadFinishDel != null)
					{
						timeFinish = Time.time;
						timeDiffGetAvatar = timeFinish - timeGetURL;
						print("GetAvatar time: " + timeDiffGetAvatar);
						float timeTotal = timeDiffPost + timeDiffGetURL + timeDiffGetAvatar;

						print("Post: " + timeDiffPost + " , GetURL: " + timeDiffGetURL + " , GetAvatar: " + timeDiffGetAvatar);
						print("Total time: " + timeTotal);

						onDownloadFinishDel();
					}
					index++;
				}
			}
		}

		/// <summary>
		/// Resolves both paths and checks the file lies under persistentDataPath plus a separator;
		/// any exception returns false. With base /data/app/, avatarID ../x resolves to
		/// /data/x_RefInfo.txt and fails, and the separator keeps /data/app2 from matching.
		/// </summary>
		private static bool IsInDataFolder(string filePath)
		{
			try
			{
				string basePath = Path.GetFullPath(Application.persistentDataPath).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
				string fullPath = Path.GetFullPath(filePath);
				return fullPath.StartsWith(basePath, System.StringComparison.Ordinal);
			}
			catch (System.Exception)
			{
				return false;
			}
		}

		/// <summary>
		/// Returns the MD5 of input as lowercase hex, two characters per byte, 32 in all.
		/// </summary>
		static string GetMd5Hash(MD5 md5Hash, byte[] input)
		{
			// Compute the hash of the input bytes.
			byte[] data = md5Hash.ComputeHash(input);

			// Create a new Stringbuilder to collect the bytes
			// and create a string.
			System.Text.StringBuilder sBuilder = new System.Text.StringBuilder();

			// Loop through each byte of the hashed data 
			// and format each one as a hexadecimal string.
			for (int i = 0; i < data.Length; i++)
			{
				sBuilder.Append(data[i].ToString("x2"));
			}

			// Return the hexadecimal string.
			return sBuilder.ToString();
		}

		public string Renbeto_GetID()
		{
			// Null until a successful post sets it; afterwards the latest such value.
			if(avatarID != null)
			{
				return avatarID;
			}
			else
			{
				return null;
			}
		}

	}
}
