/*
 * Keeps each avatar's look as asset id strings plus an RGBA byte array, and saves a list of them
 * to one file under persistentDataPath with BinaryFormatter. CharacterSystem holds the shared
 * state: MainCharacter, which both CreateCharacter and Character.init overwrite, and CharList,
 * which Save writes whole and Load replaces. Character.init sets gender defaults and maps a hair
 * id, then passes the fields to AvatarTools to build the body. setFace and setFaceTexture read
 * head data from a folder named by tDFileId.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using UnityEngine;
using AssetBundles;

namespace DralaTra
{
    [Serializable]
    public class Character
    {
        public Gender gender;
        public string face;
        public string FacialExpression;
        public string animation;
        public string background;
        public string style;
        /// <summary>
        /// Stored as bytes, with the color property reading and writing slots 0 to 3 as r, g, b, a,
        /// so it must hold at least four entries; the default of four 255s is opaque white.
        /// </summary>
        public byte[] _color;
        public string hair;
        public string accessories;
        public string body;
        public string id;
        public string thumbnailPath;
        public Gender selectedStyleGender;
		public bool isSave;
		public bool isDone;
		public int tDFileId;
		public int genderNum;

        string androidSDCardPath;

        public Character()
        {
            face = String.Empty;
            FacialExpression = "F_1000";
            animation = "M_F_0000";
            background = "K_B_1000";
            style = "default_b_01";
            _color = new byte[] { 255, 255, 255, 255 };
            hair = "H_Q3_F_Hr_5000";
            accessories = "B_Q3_F_Acc_0000";
            body = "A_Q3_F_S_3002";
            id = Guid.NewGuid().ToString();
            androidSDCardPath = "/sdcard/";
        }

        public Color32 color
        {
            get { return new Color32(_color[0], _color[1], _color[2], _color[3]); }

            set
            {
                _color[0] = value.r;
                _color[1] = value.g;
                _color[2] = value.b;
                _color[3] = value.a;
            }
        }

        public Texture2D thumbnail
        {
            get {
                // Each read decodes the file into a new Texture2D; an empty path, including the
                // one a failed save leaves, gives null.
                return (string.IsNullOrEmpty(thumbnailPath)) ? null : LoadFromFile(thumbnailPath);
            }
            set
            {
                thumbnailPath = SaveToFile(value);
            }
        }

		/// <summary>
		/// The gender argument, not the gender field, picks the defaults, and the field is left
		/// unchanged. CheckDefaultMesh runs first, so any earlier body, hair, accessories or
		/// animation is overwritten. The hair is then replaced only when hairID is a key of
		/// galvorioToQyHairID, so the default 0 keeps the gender's default unless 0 is mapped.
		/// </summary>
		public void init(Gender gender, int hairID = 0, int tDFileId = 0)
		{
			this.tDFileId = tDFileId;
			isDone = false;
			CharacterSystem.MainCharacter = this;
			
			CheckDefaultMesh(gender);		

			if (AvatarTools.galvorioToQyHairID.ContainsKey(hairID)) {
				hair = AvatarTools.galvorioToQyHairID[hairID];
			}
			
			AvatarTools.OriginalBody((int)gender, body, hair, accessories, animation, color, FacialExpression, true);
		}

        public void setFaceTexture()
        {
			var filesPath = Android.Util.GetFilesPath ();
			var tdPath = tDFileId.ToString ();
			var tdFolder = Path.Combine (filesPath, tdPath);
			var destination = Application.persistentDataPath + "/read_output/head_06_0.jpg";
			destination = Path.Combine (tdFolder, "seg3DHead/head.jpg");
			// When the head image is missing, the method returns and the head keeps its current
			// texture.
			if (!File.Exists (destination)) {
				return;
			}
			Debug.Log (color);
            Debug.Log(destination);
			GameObject mBody = AvatarTools.Instance.GetMainBody ();
			mBody.transform.FindChild ("Head").GetComponent<Renderer> ().material.mainTexture = FaceTexture.LoadTexure (1024, 1024, destination);
        }

        public void setFace()
        {

			var filesPath = Android.Util.GetFilesPath ();
			var tdPath = tDFileId.ToString ();
			var tdFolder = Path.Combine (filesPath, tdPath);

			GameObject mBody = AvatarTools.Instance.GetMainBody();
			VertexOffset vertex = mBody.GetComponentInChildren<VertexOffset>();
			// Per-vertex head offsets are read from the head_offset file in the same tDFileId
			// folder before the user face is applied.
			vertex.LoadByAndroidSDCard (Path.Combine(tdFolder, "head_offset"));
			GalvorioFace galvorioFace = mBody.GetComponentInChildren<GalvorioFace>();
			galvorioFace.SetUserFace();
        }

        void CheckDefaultMesh(Gender gender)
        {
            if (gender == Gender.Female)
            {
                body = "A_Q3_F_S_3001";
                hair = "H_Q3_F_Hr_7500";
                accessories = "B_Q3_B_Acc_none";
                animation = "M_F_0000";
            }
            else
            {
                body = "A_Q3_M_S_0005";
                hair = "H_Q3_M_Hr_7501";
                accessories = "B_Q3_B_Acc_none";
                animation = "M_M_0000";
            }
        }

        public Character GetCopy()
        {
            // The copy keeps the same id, so setting its thumbnail writes the same PNG file as the
            // original; only _color is cloned, so color changes stay separate.
            Character copy = (Character)MemberwiseClone();
            copy._color = (byte[])_color.Clone();

            return copy;
        }

        string SaveToFile(Texture2D texture)
        {
            var bytes = texture.EncodeToPNG();
            var filePath = Path.Combine(Application.persistentDataPath, id + ".png");
			Debug.Log(filePath);
			try {
				File.WriteAllBytes(filePath, bytes); 
			}
			catch (IOException e)
			{
				Debug.Log(e);
				return string.Empty;
			}
			
            return filePath;
        }

        static Texture2D LoadFromFile(string path)
        {
            byte[] bytes = File.ReadAllBytes(path);

            // The 400 by 800 size is provisional, since LoadImage resizes the texture to the
            // decoded image.
            Texture2D texture = new Texture2D(400, 800);
            texture.LoadImage(bytes);
			Debug.Log(path);
            return texture;
        }
    }

    public static class CharacterSystem
    {
        public static Character MainCharacter;
        public static Character OriginalCharacter;

        /// <summary>
        /// Resolved once, when the class is first used.
        /// </summary>
        public static string SaveFile = Path.Combine(Application.persistentDataPath, "Characters");
        public static List<Character> CharList = new List<Character>();

        public static void Save()
        {
            // Deleting first makes the stream start empty, so a shorter list cannot leave old
            // bytes after the new data.
            File.Delete(SaveFile);
            FileStream fs = new FileStream(SaveFile, FileMode.OpenOrCreate);

            BinaryFormatter bf = new BinaryFormatter();
            bf.Serialize(fs, CharList);
            fs.Close();
        }

        public static void Load()
        {
            // On the first run OpenOrCreate makes an empty file. Deserializing it throws a
            // SerializationException, which is logged, and CharList keeps its current contents.
            FileStream fs = new FileStream(SaveFile, FileMode.OpenOrCreate);
            BinaryFormatter bf = new BinaryFormatter();
            try {
                CharList = (List<Character>)bf.Deserialize(fs);
            } catch (SerializationException e)
            {
                Debug.Log(e);
            }
            fs.Close();
        }

        public static Character CreateCharacter(Gender gender)
        {
            // The new character keeps the constructor's defaults; init is not called, so no body
            // is built.
            var c = new Character();
            c.gender = gender;
            CharacterSystem.MainCharacter = c;
            
            return c;
        }

        public static Character LoadCharacter(int index)
        {
            // Indexes outside 0 to Count-1 return null. For example, with 3 characters, index 3 or
            // -1 gives null.
            if (index >= CharList.Count) return null;
            if (index < 0) return null;

            Character[] characters = CharList.ToArray();
            return characters[index];
        }
    }
}
