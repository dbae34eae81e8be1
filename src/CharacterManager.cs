/*
 * Turns a packed 3D file into the main character, and writes an edited character back into such a
 * file. OnNewIntent resolves a path to a TDFile and starts LoadCharacter, which unpacks it into a
 * folder named after the file's id and loads the Dress scene. If the file's source is
 * MODIFIED_AFTER_SCAN, the saved Character is deserialized; if it is INITIAL, a fresh one is built
 * from the file's sex and hair id. SaveCharacter rebuilds that same id folder, exports meshes,
 * serializes MainCharacter and packs the folder with source MODIFIED_AFTER_SCAN, so the next load
 * takes the deserializing branch.
 */
using System.Collections;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using UnityEngine.SceneManagement;
using DralaTra;
using RenbeTo;
using Android;
using FaceKit;

public class CharacterManager : Singleton <CharacterManager>
{
    /// <summary>
    /// Where the character of a 3D file comes from, as the file's source says. Nested here so that
    /// Scene still means UnityEngine.SceneManagement.Scene everywhere else.
    /// </summary>
    public class Scene
    {
        public enum Source { INITIAL, MODIFIED_AFTER_SCAN }
    }

    /// <summary>
    /// A 3D file may come from another app: its character file brings back only the types
    /// SaveCharacter writes into it, a Character and its Gender fields.
    /// </summary>
    sealed class CharacterFileBinder : SerializationBinder
    {
        public override System.Type BindToType(string assemblyName, string typeName)
        {
            // Any other type name makes Deserialize throw, so a character file holding other types
            // fails to load instead of yielding an object.
            if (typeName == typeof(Character).FullName || typeName == typeof(Gender).FullName)
            {
                return typeof(Character).Assembly.GetType(typeName);
            }
            throw new SerializationException("Not a type of a character file: " + typeName);
        }
    }

    protected CharacterManager()
    {
    }

    private void Start()
    {
    }

    public void OnNewIntent(string path)
    {
        // An empty path ends here without starting a load.
        if (path.Length == 0)
        {
            return;
        }

        TDFile tDFile = Android.Galvorio.GetTDFileFrom(path);

        if (tDFile == null)
        {
            return;
        }

        StartCoroutine(LoadCharacter(tDFile));
    }

    public IEnumerator LoadCharacter(TDFile tDFile)
    {
        Debug.Log("tDFile: " + tDFile);
        yield return StartCoroutine(LoadingManager.Instance.StartLoading());

        // This default is always replaced by Unpack's result below before it is read.
        int sex = (int)Gender.Male;

        string filesDir = Util.GetFilesPath();
        string tempDirName = tDFile.GetId().ToString();
        string tempDir = Path.Combine(filesDir, tempDirName);
        // CreateDirectory leaves an existing folder as it is, so loading the same file again
        // unpacks into the folder SaveCharacter writes to.
        Directory.CreateDirectory(tempDir);

        string characterFilePath = Path.Combine(tempDir, "character");

        sex = Galvorio.Unpack(tDFile.GetPath(), tempDir);
        Debug.Log("sex: " + sex);
        Debug.Log("sex from file: " + Galvorio.GetSex(tDFile.GetPath()));
        Debug.Log("source from file: " + Galvorio.GetSource(tDFile.GetPath()));
        Debug.Log("Done unpacking!");

        yield return new WaitForSeconds(0.5f);

        // A source matching neither branch leaves MainCharacter null when genderNum is set below.
        CharacterSystem.MainCharacter = null;

        int source = Galvorio.GetSource(tDFile.GetPath());
        Debug.Log("source: " + source);
        if (source == (int)Scene.Source.MODIFIED_AFTER_SCAN)
        {
            Character tempCharacter;
            using (FileStream readStream = new FileStream(characterFilePath, FileMode.Open))
            {
                BinaryFormatter bFormatter = new BinaryFormatter();
                bFormatter.Binder = new CharacterFileBinder();
                tempCharacter = (Character)bFormatter.Deserialize(readStream);
            }
            CharacterSystem.MainCharacter = tempCharacter;
            CharacterSystem.MainCharacter.tDFileId = tDFile.GetId();
            
            yield return StartCoroutine(AvatarTools.CreateOriginalBodyWithCharacter(tempCharacter));

            Debug.Log("Recreate Modified Character !");
        }
        else if (source == (int)Scene.Source.INITIAL)
        {
            Singleton<AvatarTools>.Instance.DestroyFigma();

            Gender userGender = Gender.Male;

            // Only the exact Female value selects Female; any other sex value gives a Male
            // character.
            if (sex == (int)Gender.Female)
            {
                userGender = Gender.Female;
            }

            CharacterSystem.MainCharacter = CharacterSystem.CreateCharacter(userGender);

            int hairID = Android.Galvorio.GetGalvorioHairId(tDFile.GetPath());
            CharacterSystem.MainCharacter.init(userGender, hairID, tDFile.GetId());
            Debug.Log("Create Character in first time !");
        }

        // Both branches end here: id is set to the file path, which SaveCharacter later hands back
        // to Pack, and OriginalCharacter is a copy taken after loading.
        CharacterSystem.MainCharacter.genderNum = sex;
        CharacterSystem.MainCharacter.id = tDFile.GetPath();
        CharacterSystem.OriginalCharacter = CharacterSystem.MainCharacter.GetCopy();

        yield return new WaitForSeconds(1.0f);

        // Keeps Spawn alive through the non-additive load of Dress.
        DontDestroyOnLoad(GameObject.Find("Spawn"));

        SceneManager.LoadScene("Dress");
    }

    public IEnumerator SaveCharacter()
    {
        // Animation stays paused while meshes are exported and resumes only after EndSaving.
        Singleton<AvatarTools>.Instance.SetAnimationPlay(false);
        yield return StartCoroutine(LoadingManager.Instance.StartSaving());

        yield return new WaitForSeconds(0.5f);

        CharacterSystem.OriginalCharacter = CharacterSystem.MainCharacter.GetCopy();

        // This is the folder LoadCharacter created from the same id, so saving expects a character
        // that came through a load.
        string storagePath = Path.Combine(Util.GetFilesPath(), CharacterSystem.MainCharacter.tDFileId.ToString());
        string characterPath = Path.Combine(storagePath, "character");
        Debug.Log("storagePath: " + storagePath);
        Debug.Log("characterPath: " + characterPath);

        // The hair folder is emptied by delete-and-recreate, while the head folder is only
        // created, so old files in it stay unless the export overwrites them.
        string segQyHair = Path.Combine(storagePath, "segQyHair");
        if (Directory.Exists(segQyHair))
        {
            Directory.Delete(segQyHair, true);
        }
        Directory.CreateDirectory(segQyHair);

        string segQyHead = Path.Combine(storagePath, "segQyHead");
        Directory.CreateDirectory(segQyHead);

        string seg3DBody = Path.Combine(storagePath, "seg3DBody");
        string seg3DBodyTexture = Path.Combine(seg3DBody, "body_0.jpg");
        string storagePathTexture = Path.Combine(storagePath, "body_0.jpg");

        // The texture is moved out, the body folder is wiped and recreated, then the texture is
        // moved back, so body_0.jpg is the only old file to survive; a missing texture makes Move
        // throw and stops the save before any export.
        File.Move(seg3DBodyTexture, storagePathTexture);

        if (Directory.Exists(seg3DBody))
        {
            Directory.Delete(seg3DBody, true);
        }
        Directory.CreateDirectory(seg3DBody);

        File.Move(storagePathTexture, seg3DBodyTexture);

        ObjExporter.exportMesh(Singleton<AvatarTools>.Instance.GetHair(), segQyHair, "qyHair");
        ObjExporter.exportMesh(Singleton<AvatarTools>.Instance.GetAvatarPart("Head"), segQyHead, "qyHead");
        ObjExporter.exportMesh(Singleton<AvatarTools>.Instance.GetAvatarPart("Body"), seg3DBody, "body");

        // Deleting first stops OpenOrCreate from leaving trailing bytes of a longer earlier file.
        File.Delete(characterPath);
        FileStream writeStream = new FileStream(characterPath, FileMode.OpenOrCreate);
        BinaryFormatter formatter = new BinaryFormatter();
        formatter.Serialize(writeStream, CharacterSystem.MainCharacter);
        writeStream.Close();

        Galvorio.Pack(storagePath, CharacterSystem.MainCharacter.genderNum, (int)Scene.Source.MODIFIED_AFTER_SCAN, CharacterSystem.MainCharacter.id);
        Debug.Log("CharacterSystem.MainCharacter.id: " + CharacterSystem.MainCharacter.id);
        Debug.Log("Done Packing!");

        yield return StartCoroutine(LoadingManager.Instance.EndSaving());

        Debug.Log("Done Packing!");
        Singleton<AvatarTools>.Instance.SetAnimationPlay(true);
    }
}
