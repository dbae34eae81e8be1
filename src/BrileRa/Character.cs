/*
 * Holds one saved avatar and moves it between JSON, the scene and disk. The JSON constructor
 * rebuilds a character from the text that CharacterData.ToString writes, and CopyTo uses that
 * round trip to make an independent copy. init makes the character the scene's main one and builds
 * its avatar. setFace and setFaceTexture then dress the head from data stored under the
 * character's id. Delete removes the icon file and the list entry, then saves the list.
 */
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;

namespace BrileRa
{
    public class Character : CharacterData
    {
        /// <summary>
        /// Cleared by init; CharacterButton.WaitForCharacter polls this flag on the main character
        /// before it closes the loading screen.
        /// </summary>
        public bool isDone;
        public Character() { }

        public Character(JSONNode p_nodeData)
        {
            // A null node leaves every field at its CharacterData default.
            if (p_nodeData == null)
                return;

            face = p_nodeData["face"];


            // A missing or non-numeric emote falls back to 0.
            if (!int.TryParse(p_nodeData["emote"], out emote))
                emote = 0;

            action = p_nodeData["action"];
            hair = p_nodeData["hair"];

            body = p_nodeData["body"];
            accessories = p_nodeData["accessories"];
            iconfile = p_nodeData["iconfile"];

            print("in p_nodeData gender:" + p_nodeData["gender"]);
            // int.Parse throws if gender is missing or not a whole number.
            gender = int.Parse(p_nodeData["gender"]);

            id = p_nodeData["id"];
           
            // Only the first three bcolor entries are read, and alpha is always set to 200, so any
            // stored alpha is dropped.
            byte r = byte.Parse(p_nodeData["bcolor"][0]);
            byte g = byte.Parse(p_nodeData["bcolor"][1]);
            byte b = byte.Parse(p_nodeData["bcolor"][2]);
            byte a = 200;
            color = new Color32(r, g, b, a);

            icon = GetCharacterPhoto.LoadPNG(iconfile);

        }

        public Character(Character p_char)
        {
            face = p_char.face;


            emote = p_char.emote;

            action = p_char.action;
            
            color = p_char.color;
            
            hair = p_char.hair;

            accessories = p_char.accessories;

            body = p_char.body;

            icon = p_char.icon;

            id = p_char.id;
        }

        public void init()
        {
            isDone = false;
            CharacterSystem.MainCharacter = this;
            LoadData.Instance.m_thisGender = (eGenderType)gender;

            AvatarTools.OriginalBody(gender, body, hair, accessories, action, color, emote);

        }

        public void putSprite()
        {
            GameObject button = charButton;
            RawImage image = button.GetComponent<RawImage>();
            image.texture = icon;
        }

        public bool Delete()
        {
            System.IO.File.Delete(iconfile);
            CharacterSystem.DeleteCharacter(this);
            CharacterSystem.SaveCharacterList();
            CreateCharacterButton.instance.CheckAddCahraterButton();
            return true;
        }

        /// <summary>
        /// Round-trips through ToString and the JSON constructor, so every serialized field is
        /// carried over, gender and iconfile included, and the icon is reloaded from its file.
        /// </summary>
        public Character CopyTo()
        {
            return new Character(JSON.Parse(ToString()));
        }

        public void setFaceTexture()
        {
            // The face picture is looked up as "<id>_Hd.jpg" in persistent data; without it the
            // head keeps its current texture.
            string FilePath = Application.persistentDataPath + "/" + id + "_Hd.jpg";

            if (!System.IO.File.Exists(FilePath))
                return;

            GameObject body = AvatarTools.GetMainBody();
            body.transform.FindChild("Head").GetComponent<Renderer>().material.mainTexture = FaceTexture.LoadTexure(1024,1024,FilePath);
        }

        public void setFace()
        {
            // An empty id has no face data to load.
            if (id.Length < 1)
                return;

            GameObject body = AvatarTools.GetMainBody();

            // Set Face Data
            RefInfo refInfo = body.GetComponentInChildren<RefInfo>();
            refInfo.Load(id);

            Face face = body.GetComponentInChildren<Face>();
            face.SetUserFace();
         
        }
    }
}
