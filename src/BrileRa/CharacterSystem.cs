using UnityEngine;
using System.Collections;

using SimpleJSON;
using System.Collections.Generic;
using System.Xml.Serialization;
using System;


namespace BrileRa
{
	//////////////////////////////////////////////////
	/// <summary>
	/// Characters save system. 
	/// *Storing Multiplayer Character configurations
	/// </summary>
	///
	public class CharacterSystem
	{

		public static Character MainCharacter;
		public static string SaveDataPath = Application.persistentDataPath + "/";
		public static string SaveFile = TextIO.SaveFolder() + "CharacterList.txt";
		public static LinkedList<Character> CharList = new LinkedList<Character>();

		public static int CharacterGender = 0;

		static bool OpenDelete = false;

		///<summary>Deserializes the character's JSON values </summary>
		static Character LoadChar(string p_data)
		{
			return new Character (JSON.Parse (p_data));
		}
		
		///<summary>Serializes all character values into a single string</summary>
		static string CharListToString()
		{
			string str = string.Empty;
			foreach (Character chara in CharList)
			{
				str += chara.ToString() + "\n";
			}
			return str;
		}

		///<summary>Saves the character's list.</summary>
		public static bool SaveCharacterList()
		{
			string charlist = CharListToString();
			Debug.Log ("SaveData:\n" + charlist);

			return TextIO.Write (SaveFile, charlist, true);
		}

		///<summary>
		/// Creates the initial character
		/// </summary>
		public static Character CreateCharacter()
		{

			Character a = new GameObject("Character").AddComponent<Character> ();

			MainCharacter = a;

			return a;
		}

		///<summary>
		///Loads the character's list.
		/// </summary>
		public static bool LoadCharacterList()
		{
			// No Save file - Abort!
			if (!TextIO.Exist (SaveFile)) {
			
				return false;
			}

			Debug.Log ("file:"+SaveFile);

			string data = TextIO.Load (SaveFile);
			// Anything shorter than ten characters is treated as having no characters at all.
			if (data == null || data.Length < 10)
				return false;

			// Load Characters List
			string[] lists = data.Split ('\n');
			int len = lists.Length;


			// Walks the lines from last to first, each entry going to the front, so CharList keeps
			// the saved newest-first order, matching SaveAsCharacter adding new entries at the front.
			for (int f = len - 1 ; f >= 0 ; f--)
			{
				string list = lists [f];
				// Skips blank or short lines, including the empty piece after the trailing newline
				// that CharListToString and TextIO.Load both leave.
				if (list.Length < 10)
					continue;
				
				Character a = LoadChar (list);

				// Only entries with an icon are kept, so a saved entry whose photo no longer loads
				// is dropped from the list.
				if (a.icon != null)
					CharList.AddFirst (a);
			}

			// Seeds the photo counter with the number of characters loaded.
			GetCharacterPhoto.m_namenumber = CharList.Count;
			return true;
		
		}
	
		///<summary>
		///Loads the character.
		///</summary>
		public static Character LoadCharacter(int index)
		{
			if (index >= CharList.Count)
				return null;
			if (index < 0)
				return null;

			// LinkedList has no indexer, so the list is copied to an array to pick the entry at
			// the given position.
			Character[] chars = new Character[CharList.Count];
			CharList.CopyTo (chars, 0);
			return chars [index];
		}
	
		///<summary>
		/// Deletes the character.
		/// </summary>
		public static bool DeleteCharacter(Character p_char)
		{
			int len = CharList.Count;
			Character[] chars = new Character[len];
			CharList.CopyTo (chars, 0);
			// Rebuilds the list without every entry that shares the icon file name; that name is
			// the only identity compared, so two entries with the same file are both removed.
			CharList.Clear ();

			for (int f = 0; f < len ; f ++)
			{
				if (chars [f].iconfile == p_char.iconfile)
					continue;
				CharList.AddLast (chars [f]);
			}

			return true;
		}

		//刪除按鈕
		public static void TakeDeleteButton()
		{
			
			// Toggles: each call flips the delete buttons between shown and hidden.
			TakeDeleteButton (!OpenDelete);
		}
		
		///<summary>
		/// Take up or take off all CharacterButton.
		/// </summary>
		public static void TakeDeleteButton(bool p_bool)
		{
			Debug.Log ("CharList Count:" + CharList.Count);
			foreach (Character chara in CharList)
			{
				setDeleteButton (chara , p_bool);
			}
			OpenDelete = p_bool;
		}
		
		///<summary>
		/// Take up or take off specified CharacterButton.
		/// </summary>
		private static void setDeleteButton(Character p_char, bool p_open)
		{
			// Entries loaded from disk may have no button yet; those are skipped.
			GameObject obj = p_char.charButton;
			if (obj == null)
				return;

			CharacterButton chara = obj.GetComponent<CharacterButton>();
			chara.TakeDelete (p_open);
		}
	
		///<summary>
		/// Saves a copy of the main character with a photo as a new entry in the character's list.
		/// </summary>
		public static IEnumerator SaveAsCharacter()
		{
			// At most nine saved characters; the tenth save is refused with a message.
			if (CharList.Count >= 9)
			{
				DieLog.OpenUI (Message.DollQuantity_More_than_Nine);
				yield break;
			}

			UI_Loading.OpenLoadingUI (true);

			// Waits for the end of the frame so the photo captures a fully rendered frame.
			yield return new WaitForEndOfFrame ();
			object[] _data = GetCharacterPhoto.DoGetCharacterPhoto ();
			string _file = (string)_data [0];
			Texture2D _photo = (Texture2D)_data [1];

			yield return new WaitForEndOfFrame ();
			Character newChar = MainCharacter.CopyTo ();
			// New characters go to the front, so the list runs from newest to oldest.
			CharList.AddFirst (newChar);

			CharacterButton buttonAncher = CreateCharacterButton.instance.DoCreateCharacterButton ();
			buttonAncher._thisChar = newChar;
			newChar.charButton = buttonAncher.gameObject;
			newChar.icon = _photo;
			newChar.iconfile = _file;
			newChar.putSprite ();

			yield return new WaitForEndOfFrame ();
			// The whole list is rewritten every time, replacing the previous save file.
			SaveCharacterList ();

			yield return new WaitForEndOfFrame ();
			MainCharacter.isSave = true;
			UI_Loading.CloseLoadingUI ();
			UI_Loading.ClearLoadingUI ();
		}

	}



}
