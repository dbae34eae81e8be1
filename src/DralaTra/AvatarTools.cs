/*
 * Builds and dresses a Unity 3D avatar. IE_OriginalBody instantiates a base prefab chosen by
 * gender under a "Spawn" object, then FirstRead loads the suit, hair and accessory prefabs in turn
 * through ChangeItem, from Resources or else from decrypted bundles. RefreshModel rebinds each
 * part's skinned mesh to the base skeleton and re-resolves its shaders. Hair ids found in
 * qyToGalvorioHairID also get a mesh morphed against the character's own head and a texture read
 * from device files. Skin color, body texture, blend-shape expressions and animation clips are
 * then applied to the avatar found as Spawn's first child. State is shared through static fields
 * (the avatar root, the Target_arr attach points, the shader cache) and instance fields (the
 * current part meshes and the last requested asset name).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Text.RegularExpressions;
using System.IO;
using System.Runtime.InteropServices;
using Rennerio;

namespace DralaTra{
	public class AvatarTools : Singleton<AvatarTools>{
		/// <summary>
		/// Child index of the avatar root that ChangeBodyColor colors as the head, on top of the
		/// children whose names end in a digit.
		/// </summary>
		private const int BodyIndex_Head = 0;
		/// <summary>
		/// The gender prefab asset last loaded from Resources; m_ObjOriginalBody is the live copy
		/// instantiated from it.
		/// </summary>
		private static GameObject m_OriginalBody;
		private static GameObject m_ObjBody;
		/// <summary>
		/// The scene object named "Spawn" that IE_OriginalBody finds or creates; it carries the
		/// touch control and collider and becomes the avatar's parent.
		/// </summary>
		private GameObject _spawn;
		/// <summary>
		/// 暫存 原始身體Com物件，主要用來Mush 與 Animation 停駐位置
		/// </summary>
		private static GameObject m_ObjOriginalBody = null;

		/// <summary>
		/// The empty "Body" container built for each new avatar; ChangeItem moves suit parts into
		/// it after rebinding them.
		/// </summary>
		private static GameObject body;
		/// <summary>
		/// Starts as an empty "Hair" object under the root; after a hair change it points to the
		/// current hair mesh object, which GetHair returns.
		/// </summary>
		private static GameObject hair;
		/// <summary>
		/// 設置於BodyTarget 上物件位置
		/// </summary>
		public static Transform m_BodyTarget;

        /// <summary>
        /// Assigned near the end of FirstRead; UpdateFigmaAnimationArrayAndPlayById and
        /// SetAnimationPlay read it, so they need an avatar whose FirstRead got that far.
        /// </summary>
        public static Animation m_Anim;

        //創建 男、女 Base Phfab 路徑
        public static string BodyEvePath = "SUIT/Prefab/A_Q3_F_GalvoRio_Nude_20161223";
        public static string BodyAdamPath = "SUIT/Prefab/A_Q3_M_GalvoRio_Nude_20161223";

        /// <summary>
        /// Indexed directly by p_sex in IE_OriginalBody: 0 loads BodyEvePath, 1 loads BodyAdamPath,
        /// and any other value throws IndexOutOfRangeException.
        /// </summary>
        public static string[] GenderPathType = new string[]{AvatarTools.BodyEvePath, AvatarTools.BodyAdamPath};

        /// <summary>
        /// Holds the same eight values as SkinColor, in the same order, so "skin_003" equals
        /// SkinColor[2]; every entry has alpha 200.
        /// </summary>
        public static readonly Dictionary<string, Color32> colors = new Dictionary<string, Color32>()
        {
            {"skin_001", new Color32(255, 238, 217, 200)},
            {"skin_002", new Color32(255, 224, 185, 200)},
            {"skin_003", new Color32(216, 152, 110, 200)},
            {"skin_004", new Color32(152, 97, 48, 200)},
            {"skin_005", new Color32(75, 58, 34, 200)},
            {"skin_006", new Color32(230, 53, 53, 200)},
            {"skin_007", new Color32(53, 230, 107, 200)},
            {"skin_008", new Color32(53, 132, 230, 200)},
        };

        public static Color32[] SkinColor = {
            new Color32(255, 238, 217, 200), new Color32(255, 224, 185, 200), new Color32(216, 152, 110, 200), new Color32(152, 97, 48, 200), new Color32(75, 58, 34, 200),
			new Color32(230, 53, 53, 200), new Color32(53, 230, 107, 200), new Color32(53, 132, 230, 200)};

		/// <summary>
		/// Name 轉換成 Shader 表單
		/// </summary>
		public static System.Collections.Generic.List<string> Shader_name_list;
		/// <summary>
		/// Parallel cache for fix_shader: Shader_list[i] is the shader found for the name
		/// Shader_name_list[i]. Add_shader is the only code here that appends, and it appends to
		/// both lists together.
		/// </summary>
		public static System.Collections.Generic.List<UnityEngine.Shader> Shader_list;

		/// <summary>
		/// 存放先在Model上，在分開來
		/// </summary>
		private List<Transform> meshSuit = new List<Transform>();

        /// <summary>
        /// Attach transforms indexed by (int)Film_kind. FirstRead sets the Body, Hair and Glass
        /// slots before any part is loaded, and RefreshModel parents each part to its slot.
        /// </summary>
        public static Transform[] Target_arr;
		/// <summary>
		/// The hair and accessory meshes currently worn. ChangeItem replaces them, and the "_none"
		/// ids destroy them.
		/// </summary>
		private Transform meshHair;
		private Transform meshAcc;

        /// <summary>
        /// Root of the numbered hair folders that ReplaceByGalvorioHairMesh reads hair.obj and
        /// hair.jpg from.
        /// </summary>
        private string galvorioHairFolder = "/data/hw_init/product/d3d/model_hair/";

        /// <summary>
        /// For each expression id, maps a blend-shape index to a weight that SetFacialExpression
        /// applies after setting every shape to 0. "F_1002" sets shape 1 to 100. "F_1000" sets
        /// shape 0 to 0, which leaves the face with all weights at 0.
        /// </summary>
        public static readonly Dictionary<string, Dictionary<int, int>> facialExpressionParameters = new Dictionary<string, Dictionary<int, int>>()
        {
            { "F_1000", new Dictionary<int, int>()
                { {0, 0} }
            },
            { "F_1001", new Dictionary<int, int>()
                { {0, 100} }
            },
            { "F_1002", new Dictionary<int, int>()
                { {1, 100} }
            },
            { "F_1003", new Dictionary<int, int>()
                { {2, 100} }
            },
            { "F_1004", new Dictionary<int, int>()
                { {3, 100} }
            }
        };

        /// <summary>
        /// Maps a hair item id to a numbered folder under galvorioHairFolder. galvorioToQyHairID
        /// below must stay its exact inverse, so add or change entries in both.
        /// </summary>
        public static readonly Dictionary<string, int> qyToGalvorioHairID = new Dictionary<string, int>()
        {
            { "H_Q3_F_Hr_7500", 4 },
            { "H_Q3_F_Hr_7501", 5 },
            { "H_Q3_F_Hr_7502", 1 },
            { "H_Q3_F_Hr_7503", 2 },
            { "H_Q3_F_Hr_7504", 3 },
            { "H_Q3_F_Hr_7505", 6 },
            { "H_Q3_F_Hr_7506", 7 },
            { "H_Q3_F_Hr_7507", 8 },
            { "H_Q3_F_Hr_7508", 9 },
            { "H_Q3_F_Hr_7509", 10 },
            { "H_Q3_F_Hr_7510", 13 },
            { "H_Q3_F_Hr_7511", 11 },
            { "H_Q3_F_Hr_7512", 14 },
            { "H_Q3_F_Hr_7513", 18 },
            { "H_Q3_F_Hr_7514", 15 },
            { "H_Q3_F_Hr_7515", 17 },
            { "H_Q3_F_Hr_7516", 12 },
            { "H_Q3_F_Hr_7517", 16 },

            { "H_Q3_M_Hr_7501", 22 },
            { "H_Q3_M_Hr_7502", 19 },
            { "H_Q3_M_Hr_7503", 20 },
            { "H_Q3_M_Hr_7504", 21 },
            { "H_Q3_M_Hr_7505", 23 },
            { "H_Q3_M_Hr_7506", 24 },
            { "H_Q3_M_Hr_7507", 25 },
            { "H_Q3_M_Hr_7508", 26 },
            { "H_Q3_M_Hr_7509", 27 },
            { "H_Q3_M_Hr_7510", 28 },
            { "H_Q3_M_Hr_7511", 29 },
            { "H_Q3_M_Hr_7512", 30 },
        };

        /// <summary>
        /// Inverse of qyToGalvorioHairID; every pair here must also appear there, reversed.
        /// </summary>
        public static readonly Dictionary<int, string> galvorioToQyHairID = new Dictionary<int, string>()
        {
            { 4, "H_Q3_F_Hr_7500" },
            { 5, "H_Q3_F_Hr_7501" },
            { 1, "H_Q3_F_Hr_7502" },
            { 2, "H_Q3_F_Hr_7503" },
            { 3, "H_Q3_F_Hr_7504" },
            { 6, "H_Q3_F_Hr_7505" },
            { 7, "H_Q3_F_Hr_7506" },
            { 8, "H_Q3_F_Hr_7507" },
            { 9, "H_Q3_F_Hr_7508" },
            { 10, "H_Q3_F_Hr_7509" },
            { 13, "H_Q3_F_Hr_7510" },
            { 11, "H_Q3_F_Hr_7511" },
            { 14, "H_Q3_F_Hr_7512" },
            { 18, "H_Q3_F_Hr_7513" },
            { 15, "H_Q3_F_Hr_7514" },
            { 17, "H_Q3_F_Hr_7515" },
            { 12, "H_Q3_F_Hr_7516" },
            { 16, "H_Q3_F_Hr_7517" },

            { 22, "H_Q3_M_Hr_7501" },
            { 19, "H_Q3_M_Hr_7502" },
            { 20, "H_Q3_M_Hr_7503" },
            { 21, "H_Q3_M_Hr_7504" },
            { 23, "H_Q3_M_Hr_7505" },
            { 24, "H_Q3_M_Hr_7506" },
            { 25, "H_Q3_M_Hr_7507" },
            { 26, "H_Q3_M_Hr_7508" },
            { 27, "H_Q3_M_Hr_7509" },
            { 28, "H_Q3_M_Hr_7510" },
            { 29, "H_Q3_M_Hr_7511" },
            { 30, "H_Q3_M_Hr_7512" },
        };

		 /// <summary>
		 /// Calls Awake from the constructor too, so the shader lists and Target_arr exist as soon
		 /// as the instance does. Each later Awake call replaces them with empty ones, which drops
		 /// the cached shaders.
		 /// </summary>
		 protected AvatarTools () {
			Awake ();
		}

		void Awake () {
			Shader_name_list = new List<string > ();
			Shader_list = new List<Shader > ();
			Target_arr = new Transform[4];
		}

		/// <summary>
		/// Resolves a shader name with Shader.Find. On success it appends the name and the shader
		/// at the same index and returns true; on failure nothing is cached, so the next material
		/// with that name searches again.
		/// </summary>
		bool Add_shader (string in_name) {
			Shader shader = Shader.Find (in_name);
			if (shader) {
				Shader_name_list.Add (in_name);
				Shader_list.Add (shader);
				Debug.Log ("Add shader : " + in_name);
				return true;
			} else {
				Debug.Log ("No shader : " + in_name);
				return false;
			}
		}

		/// <summary>
		/// Unity's overloaded == makes the static reference compare equal to null once the
		/// destroyed object is gone, so the next IE_OriginalBody skips its own Destroy.
		/// </summary>
		public void DestroyFigma(){
			if (m_ObjOriginalBody != null)
				Destroy (m_ObjOriginalBody);;
		}

        /// <summary>
        /// Only starts the build coroutine and ends at once, so a caller that yields on this does
        /// not wait for the avatar to be finished. The gender enum is cast to the index into
        /// GenderPathType.
        /// </summary>
        public static IEnumerator CreateOriginalBodyWithCharacter(Character _character) {
            DralaTra.AvatarTools.OriginalBody((int)_character.gender, _character.body, _character.hair, _character.accessories, _character.animation, _character.color, _character.FacialExpression);
            yield break;
        }

        /// <summary>
        /// Reuses the main character's current color and facial expression, with firstCreate left
        /// false.
        /// </summary>
        public static void OriginalBody(int p_sex, string p_body, string p_hair, string p_acc, string p_animation) {
            OriginalBody(p_sex, p_body, p_hair, p_acc, p_animation, CharacterSystem.MainCharacter.color, CharacterSystem.MainCharacter.FacialExpression);
        }

        /// <summary>
		/// 建立原始3d模型包含:動畫 + 男女原始模型
		/// </summary>
        public static void OriginalBody(int p_sex, string p_body, string p_hair, string p_acc,
                                         string p_animation, Color32 p_color, string p_emote, bool firstCreate = false) {
            // Starts the coroutine on the singleton instance, which lets static callers start it
            // without holding a MonoBehaviour.
            Singleton<AvatarTools>.Instance.StartCoroutine(Singleton<AvatarTools>.Instance.IE_OriginalBody(p_sex, p_body, p_hair, p_acc, p_animation, p_color, p_emote, firstCreate));
        }

        /// <summary>
        /// Rebuilds the whole avatar: it destroys the previous root, instantiates the gender prefab
        /// under Spawn, loads the parts in FirstRead and waits for that to finish, and only then
        /// applies color, texture, expression and the face, with end-of-frame waits between the
        /// steps.
        /// </summary>
        public IEnumerator IE_OriginalBody(int p_sex, string p_body, string p_hair, string p_acc, 
                                            string p_animation, Color32 p_color, string p_emote, bool firstCreate) {

            // A first creation clears the current style before anything is loaded.
            if (firstCreate) {
                StyleManager.CurrentStyle = null;
            }

            // Destroy is deferred by Unity until the end of the frame, so the old root still
            // exists while the new one is built below.
            if (m_ObjOriginalBody != null) {
                Destroy(m_ObjOriginalBody);;
            }

            m_OriginalBody = Resources.Load(GenderPathType[p_sex]) as GameObject;
            m_ObjOriginalBody = GameObject.Instantiate(m_OriginalBody);

            // Swaps the prefab's own Body child for an empty container of the same name, which
            // ChangeItem fills with suit parts.
            body = m_ObjOriginalBody.transform.FindChild("Body").gameObject;
            if (body != null)
                Destroy(body);
            
            body = new GameObject("Body");
            body.transform.SetParent(m_ObjOriginalBody.transform);

            hair = new GameObject("Hair");
            hair.transform.SetParent(m_ObjOriginalBody.transform);

            // Reuses an existing Spawn object when the scene has one, so its components and
            // collider survive between rebuilds.
            _spawn = GameObject.Find("Spawn");
            if (_spawn == null) {
                _spawn = new GameObject();
                _spawn.name = "Spawn";
            }

            AvatarTouchControl avatarTouchControl = _spawn.GetComponent<AvatarTouchControl>();
            if (avatarTouchControl == null) {
                avatarTouchControl = _spawn.AddComponent<AvatarTouchControl>();
            }

            // The collider is configured only when it is first added: centered 1 unit up with
            // height 2, so it spans local y from 0 to 2, with radius 0.25.
            CapsuleCollider capsuleCollider = _spawn.GetComponent<CapsuleCollider>();
            if (capsuleCollider == null) {
                capsuleCollider = _spawn.AddComponent<CapsuleCollider>();
                capsuleCollider.center = new Vector3(0f, 1f, 0f);
                capsuleCollider.radius = 0.25f;
                capsuleCollider.height = 2f;
            }

            // From here on GetMainBody reads Spawn's first child, so the avatar root is found
            // through this transform.
            m_BodyTarget = _spawn.transform;

            m_ObjOriginalBody.transform.parent = m_BodyTarget;

            // Resets the root's local scale, position and rotation so it sits exactly at Spawn.
            Locate(m_ObjOriginalBody);
            // Waits for all three parts to load, because the color and expression steps below look
            // up children that the parts provide.
            yield return StartCoroutine(FirstRead(p_body, p_hair, p_acc, p_animation, p_sex, p_emote, firstCreate));

            // Both color coroutines wait for the end of the frame before they act, so they see the
            // parts parented during this frame.
            StartCoroutine(DelayChangeBodyColor(p_color));
            StartCoroutine(DelayChangeBodyColorWithTexture());

            SetFacialExpression(p_emote);

            // The face calls are deferred one frame, and isDone is set one frame after them.
            yield return new WaitForEndOfFrame();
            CharacterSystem.MainCharacter.setFaceTexture();
            CharacterSystem.MainCharacter.setFace();

            yield return new WaitForEndOfFrame();
            CharacterSystem.MainCharacter.isDone = true;

            // Records in PlayerPrefs that an avatar has been built.
            PlayerPrefs.SetInt("IsNewFigma", 1);
		}

        /// <summary>
        /// Loads body, hair and accessory in that order, one at a time, waiting for the end of the
        /// frame before each. It then starts the animation without waiting for it.
        /// </summary>
        private IEnumerator FirstRead(string p_body, string p_hair, string p_acc, string p_animation, int p_sex, string p_emote, bool firstCreate) {
            // Suits attach to the root. Hair and accessories both attach to the same head bone
            // path.
            Target_arr[(int)Film_kind.Body] = m_ObjOriginalBody.transform;
			Target_arr[(int)Film_kind.Hair] = m_ObjOriginalBody.transform.FindChild ("Hips/Spine/Spine1/Spine2/Spine3/Neck/Neck1/Head");
			Target_arr[(int)Film_kind.Glass] = m_ObjOriginalBody.transform.FindChild ("Hips/Spine/Spine1/Spine2/Spine3/Neck/Neck1/Head");

            string[] assetBundleName = { p_body, p_hair, p_acc };
            // On a first creation all three bundle names are replaced with "Resources".
            if (firstCreate) {
                for (int i = 0; i < 3; ++i)
                    assetBundleName[i] = "Resources";
            }
            for (int i = 0; i < 3; ++i)
                Debug.Log("assetBundleName[" + i + "]: " + assetBundleName[i]);

            // The new base body wears none of its parts yet, so the item clicked last loads too.
            ResetPrePressButtonName();

            // 載入此人身體
            yield return new WaitForEndOfFrame();
            // Each ChangeItem can end early on an empty, repeated or unloadable name, and the load
            // sequence goes on with the next part.
            yield return StartCoroutine(ChangeItem(assetBundleName[0], p_body, Film_kind.Body));
            Debug.Log(assetBundleName[0] + " is loaded!");
            
            // 載入此人頭髮
            yield return new WaitForEndOfFrame();
            yield return StartCoroutine(ChangeItem(assetBundleName[1], p_hair, Film_kind.Hair));
            Debug.Log(assetBundleName[1] + " is loaded!");
            
            // 載入眼鏡
            yield return new WaitForEndOfFrame();
            yield return StartCoroutine(ChangeItem(assetBundleName[2], p_acc, Film_kind.Glass));
            Debug.Log(assetBundleName[2] + " is loaded!");       
            // Read after the parts are in place; the Animation component sits on the instantiated
            // root.
            m_Anim = m_ObjOriginalBody.GetComponent<Animation>();

            Debug.Log(CharacterSystem.MainCharacter.gender);
			// Starts without a yield, so FirstRead, and with it IE_OriginalBody, continues before
			// the clip plays.
			StartCoroutine(UpdateFigmaAnimationArrayAndPlayById(p_animation, true));
        }

        /// <summary>
        /// Looks for the clip in Resources under "AnimationClip/" + id. If it is not there, the
        /// clip comes from LoadAssets with id lowercased as the bundle name. The loading screen is
        /// shown only when firstCreate is false.
        /// </summary>
        public IEnumerator UpdateFigmaAnimationArrayAndPlayById(string id, bool firstCreate = false) {
            AnimationClip ac = Resources.Load("AnimationClip/" + id) as AnimationClip;
            if (ac == null) {
                if (firstCreate == false)
                    yield return StartCoroutine(LoadingManager.Instance.StartLoading());

                yield return StartCoroutine(LoadAssets.Instance.DecryptAndLoadAsset(id.ToLower(), id, false, true));
                ac = LoadAssets.Instance.GetDecryptedAsset() as AnimationClip;
            }

            Debug.Log(ac);
            // AddClip registers the clip under ac.name while Play looks it up by id, so the loaded
            // clip's name has to equal id for it to play.
            if (ac != null) {
                m_Anim.AddClip(ac, ac.name);
                Debug.Log(m_Anim.GetClipCount());

                if (m_Anim.GetClipCount() <= 0)
                    yield break;

                // In order to avoid error bug for setting bones too early
                if (firstCreate) {
                    // On a first creation it waits 0.5 s before playing, which gives the rebound
                    // bones time to settle.
                    yield return new WaitForSeconds(0.5f);
                }

				Debug.Log(id);
				m_Anim.Play(id);
                // Only a clip that was played is recorded as the character's animation;
                // SetAnimationPlay reads this name back.
                CharacterSystem.MainCharacter.animation = id;
            }

            if (firstCreate == false)
                yield return StartCoroutine(LoadingManager.Instance.EndLoading());
        }

        /// <summary>
        /// Speed 0 holds the animation on its current frame and 1 resumes it. This needs an
        /// animation state named like MainCharacter.animation.
        /// </summary>
        public void SetAnimationPlay(bool play){
            if(play)
                m_Anim[CharacterSystem.MainCharacter.animation].speed = 1;
            else
                m_Anim[CharacterSystem.MainCharacter.animation].speed = 0;
        }

        /// <summary>
        /// 設定原點為0
        /// </summary>
        /// <param name="p_obj"></param>
        public static void Locate(GameObject p_obj){
            // Resets to the identity relative to the current parent, so the caller must parent the
            // object first.
            p_obj.transform.localScale = new Vector3(1,1,1);
			p_obj.transform.localPosition = new Vector3(0, 0, 0);
			p_obj.transform.localRotation = Quaternion.Euler(0, 0, 0);
		}

		/// <summary>
		/// 列印材質及模型
		/// </summary>
		/// <param name="p_ob"></param>
		private static void PrintModelMaterial(GameObject p_ob){
			// Builds "name:" followed by every material name of every SkinnedMeshRenderer beneath,
			// each name ending in a comma.
			SkinnedMeshRenderer[] _mesh = p_ob.GetComponentsInChildren<SkinnedMeshRenderer>();
			string _text = p_ob.name + ":\n";
			foreach (SkinnedMeshRenderer _m in _mesh){
				foreach (Material _m2 in _m.materials){
					_text += _m2.name + ",";
				}
			}
			ShowLog.Log(_text);
		}

		/// <summary>
		/// Only the object's own renderers are handled, not its children's.
		/// </summary>
		public static void fix_shader(GameObject in_obj){
			SkinnedMeshRenderer in_smr = in_obj.GetComponent<SkinnedMeshRenderer>();
			if (in_smr){
				fix_shader(in_smr);
			}
			MeshRenderer in_mri = in_obj.GetComponent<MeshRenderer>();
			if (in_mri){
				fix_shader(in_mri);
			}
		}

		/// <summary>
		/// Renderer.materials hands back this renderer's own material instances, so each renderer's
		/// shader swap affects only that renderer.
		/// </summary>
		public static void fix_shader(SkinnedMeshRenderer in_skin){
			foreach (Material in_mate in in_skin.materials){
				fix_shader(in_mate);
			}
		}
		public static void fix_shader(MeshRenderer in_mesh){
			foreach (Material in_mate in in_mesh.materials){
				fix_shader(in_mate);
			}
		}
		/// <summary>
		/// 以 Shader 名稱尋找
		/// </summary>
		public static void fix_shader(Material in_mate){
			// Swaps each material's shader for the shader that Shader.Find returns for the same
			// name, keeping one cache entry per name. Example: the first "Standard" material adds
			// an entry at index len and uses it; later ones find it in the loop.
			int i, len;
			bool is_new = true;
			string shaderName = in_mate.shader.name;

			len = Shader_name_list.Count;
			for (i = 0; i < len; i++){// 尋找是否有已紀錄的 Shader
				if (shaderName == Shader_name_list[i]){// 名稱一樣
					is_new = false;
					// A cached entry whose shader has since been destroyed leaves the material as
					// it is.
					if (Shader_list[i]){
						in_mate.shader = Shader_list[i]; // 設定為紀錄的 Shader
					}
					break;
				}
			}
			// Add_shader appends at the old Count, which is why the new shader is read from
			// Shader_list[len].
			if (is_new && Singleton<AvatarTools>.Instance.Add_shader (shaderName)){
				in_mate.shader = Shader_list[len]; // 設定為紀錄的 Shader
			}
		}
		/// <summary>
		/// Includes inactive children and rebinds every skinned mesh below p_body.
		/// </summary>
		public static void fix_skin(GameObject p_body){
			SkinnedMeshRenderer[] _m = p_body.GetComponentsInChildren<SkinnedMeshRenderer>(true);
			foreach (SkinnedMeshRenderer m in _m){
				fix_skin(m);
			}
			Destroy(m_ObjBody);
        }

		/// <summary>
		/// Replaces each bone of in_skin with the first transform of the same name under the live
		/// root's Hips, searched depth-first with Hips itself included.
		/// </summary>
		public static void fix_skin(SkinnedMeshRenderer in_skin){
			List<Transform> list = new List<Transform> ();
			Transform find_hip = m_ObjOriginalBody.transform.FindChild("Hips");
			Transform[] find_bon = find_hip.GetComponentsInChildren< Transform>();
			// Every bone needs a same-named match under Hips. A bone without one is left out, the
			// array gets shorter, and the bones after it move to lower indices.
			foreach (Transform itm1 in in_skin.bones){
				foreach (Transform itm2 in find_bon){
					if (itm2.name == itm1.name){
						list.Add (itm2);
						break;
					}
				}
			}

            // If no transform matches the root bone's name, the old root bone is kept.
            foreach (Transform itm2 in find_bon){
				if (itm2.name == in_skin.rootBone.name){
					in_skin.rootBone = itm2;
					break;
				}
			}

            in_skin.bones = list.ToArray ();
        }

        /// <summary>
        /// Starts ChangeItem without waiting for it.
        /// </summary>
        public void CallChangeItem(string assetBundleName, string assetName, Film_kind kind) {
            StartCoroutine(ChangeItem(assetBundleName, assetName, kind));
        }

        /// <summary>
        /// Sends an id to the matching part slot, using the id as both bundle name and asset name;
        /// ids of any other category are only logged.
        /// </summary>
        public IEnumerator ChangeItemByID(string id) {
            AvatarCategory avatarCategory = StyleManager.GetAvatarCategoryFromID(id);
            if (avatarCategory == AvatarCategory.Hair) {
                yield return StartCoroutine(ChangeItem(id, id, Film_kind.Hair));
            }
            else if (avatarCategory == AvatarCategory.Suit) {
                yield return StartCoroutine(ChangeItem(id, id, Film_kind.Body));
            }
            else if (avatarCategory == AvatarCategory.Acc) {
                yield return StartCoroutine(ChangeItem(id, id, Film_kind.Glass));
            }
            else {
                Debug.Log("This ID is not a changeable avatar category!");
            }
        }

        /// <summary>
        /// The asset name of the last ChangeItem request. It is set before the load, so a failed
        /// load also blocks the same name until ResetPrePressButtonName runs.
        /// </summary>
        string prePressButtonName = string.Empty;

        /// <summary>
        /// 更換部件
        /// </summary>
        /// <param name="id">換的衣服號碼編號，對應主表號碼。</param>
        /// <param name="kind">Film_kind.Body，只換衣服。Film_kind.Hair只換頭髮，Film_kind.Glass只換配飾</param>
        private IEnumerator ChangeItem(string assetBundleName, string assetName, Film_kind kind) {
            // Swaps one part. It loads the prefab "SUIT/Prefab/pref_" + assetName, moves the
            // needed pieces onto the live avatar, records the id on the main character and
            // destroys what is left of the instance.
            if (string.IsNullOrEmpty(assetName) == true) {
                Debug.Log("assetName is null or empty! assetName: " + assetName);
                yield break;
            }

            if (assetName == prePressButtonName) {
                Debug.Log("Click the same asset!");
                yield break;
            } else {
                prePressButtonName = assetName;
            }

            // hairID keeps the requested id, because assetName may be replaced below by a
            // container prefab name.
            string hairID = assetName;

            // The "_none" ids remove the current hair or accessory without loading anything; the
            // character's field changes only if there was a mesh to remove.
            if (assetName == "H_Q3_B_Hr_none") {
                if (meshHair != null) {
                    Debug.Log(meshHair.gameObject.name + " is removed!");
                    Destroy(meshHair.gameObject);
                    CharacterSystem.MainCharacter.hair = assetName;
                }
                yield break;
            }
            else if (assetName == "B_Q3_B_Acc_none") {
                if (meshAcc != null) {
                    Debug.Log(meshAcc.gameObject.name + " is removed!");
                    Destroy(meshAcc.gameObject);
                    CharacterSystem.MainCharacter.accessories = assetName;
                }
                yield break;
            }

            // Every mapped hair id loads the same gender-specific container prefab, whose mesh
            // ReplaceByGalvorioHairMesh then swaps for the morphed one. With any other gender,
            // assetName stays as it is.
            if (qyToGalvorioHairID.ContainsKey(assetName)) {
                Gender gender = CharacterSystem.MainCharacter.gender;
                if (gender == Gender.Male) {
                    assetName = "Bone_Galvorio_M_Low_Hair_Object";
                }
                else if (gender == Gender.Female) {
                    assetName = "Bone_Galvorio_F_Low_Hair_Container";
                }
            }

            Debug.Log(assetBundleName + " , " + assetName + " , " + kind);

            string prefabName = "pref_" + assetName;
            string prefabPath = "SUIT/Prefab/" + prefabName;
            GameObject prefabInstatiated = null;
            // Resources is tried first. Otherwise the bundle named after the lowercased prefab
            // name is decrypted and instantiated by LoadAssets.
            UnityEngine.Object prefab = Resources.Load(prefabPath);
            if (prefab == null) {
                Debug.Log("There is not a " + prefabName + " in Resources/SUIT/Prefab/");
                yield return StartCoroutine(LoadAssets.Instance.DecryptAndLoadAsset(prefabName.ToLower(), prefabName, true, true));
                prefabInstatiated = LoadAssets.Instance.GetInstatiatedPrefab();
            }
            else {
                prefabInstatiated = Instantiate(prefab) as GameObject;
            }

            Debug.Log("prefabInstatiated: " + prefabInstatiated);
            // When nothing could be loaded, the current part stays and nothing is recorded, but
            // prePressButtonName already holds the name.
            if (prefabInstatiated == null) {
                yield break;
            }

            Transform find_head = null;
            switch (kind) {
            case Film_kind.Body:
                // Old suit pieces are removed before the new ones are collected.
                foreach (var suit in meshSuit) {
                    if (suit != null && prefabInstatiated != null)
                        Destroy(suit.gameObject);
                }
                meshSuit.Clear();

                // Keeps the Hips child and every direct child whose name ends in a digit; "Top_01"
                // ends in '1' and is kept, "Armature" is not.
                foreach (Transform find_obj in prefabInstatiated.transform) {
                    if (find_obj.name == "Hips") {
                        meshSuit.Add(find_obj);
                        continue;
                    }
                    int digit;
                    if (int.TryParse(string.Empty + find_obj.name[find_obj.name.Length - 1], out digit)) {
                        meshSuit.Add(find_obj);
                    }
                }

                // RefreshModel rebinds each piece to the root's skeleton, then the piece moves
                // under the Body container.
                foreach (var suit in meshSuit) {
                    RefreshModel(suit, kind);
                    if (body != null)
                        suit.SetParent(body.transform);
                }

                CharacterSystem.MainCharacter.body = assetName;

                // Color and body texture are applied again because the new suit meshes carry their
                // own materials.
                Singleton<AvatarTools>.Instance.StartCoroutine(DelayChangeBodyColor(CharacterSystem.MainCharacter.color));
                Singleton<AvatarTools>.Instance.StartCoroutine(DelayChangeBodyColorWithTexture());

                break;
            case Film_kind.Hair:
                GameObject previousHair = null;
                // The old hair is not destroyed here. ReplaceByGalvorioHairMesh destroys it only
                // after the new mesh is in place, and only for mapped hair ids.
                if (meshHair != null && prefabInstatiated != null) {
                    previousHair = meshHair.gameObject;
                }
                // Hair comes from the first child of the prefab's head bone, and that transform is
                // moved out of the instance.
                find_head = prefabInstatiated.transform.FindChild("Hips/Spine/Spine1/Spine2/Spine3/Neck/Neck1/Head");
                // Non-hair meshes use Locate, while hair uses the gender-specific offsets of
                // GalvorioHairLocate.
                meshHair = find_head.GetChild(0);
                if (meshHair) {
                    RefreshModel(meshHair, kind, true);
                    ReplaceByGalvorioHairMesh(meshHair, hairID, previousHair);
                    CharacterSystem.MainCharacter.hair = hairID;
                    hair = meshHair.gameObject;
                }
                break;
            case Film_kind.Glass:
                if (meshAcc != null && prefabInstatiated != null) {
                    Destroy(meshAcc.gameObject);
                }
                find_head = prefabInstatiated.transform.FindChild("Hips/Spine/Spine1/Spine2/Spine3/Neck/Neck1/Head");
                meshAcc = find_head.GetChild(0);
                if (meshAcc) {
                    RefreshModel(meshAcc, kind);
                    CharacterSystem.MainCharacter.accessories = assetName;
                }
                break;
            }
			// The pieces already moved onto the avatar are no longer children of the instance, so
			// only the leftovers are destroyed.
			Destroy(prefabInstatiated);
        }

        /// <summary>
        /// Moves one part to its attach slot on the live avatar, re-resolves its shaders, rebinds
        /// its bones and resets its local transform.
        /// </summary>
        private void RefreshModel(Transform mesh, Film_kind kind, bool isHairLocate = false) {
            // Detaching first and then reparenting drops the prefab's transform chain before
            // Locate or GalvorioHairLocate resets the local values.
            mesh.parent = null;
			// Puts the part on layer 8.
			mesh.gameObject.layer = 8;// 休閒男 8
			mesh.parent = Target_arr[(int)kind];
			// fix_shader and fix_skin run after reparenting; fix_skin matches bones under the live
			// root, not the prefab.
			fix_shader (mesh.gameObject);
			SkinnedMeshRenderer p_skin = mesh.gameObject.GetComponent<SkinnedMeshRenderer> ();
			if (p_skin){
				fix_skin (p_skin);
			}
            
            if (isHairLocate) {
                GalvorioHairLocate(mesh.gameObject);
            }else{
                Locate(mesh.gameObject);
            }
			// 暫時移除再設定回原有順序
			mesh.gameObject.SetActive(false);
			// Turning the object off and on runs its components' OnDisable and OnEnable after the
			// rebinding.
			mesh.gameObject.SetActive(true);
        }

        /// <summary>
        /// Fixed local offsets relative to the head bone for the container hair; the negative x
        /// scale mirrors the mesh. A gender other than Male or Female leaves the transform as it
        /// came.
        /// </summary>
        public static void GalvorioHairLocate(GameObject p_obj){
            if (CharacterSystem.MainCharacter.gender == Gender.Male) {
                p_obj.transform.localScale = new Vector3(-0.0254f, 0.0254f, 0.0254f);
                p_obj.transform.localPosition = new Vector3(1.587111f, 0f, -0.02f);
                p_obj.transform.localRotation = Quaternion.Euler(0f, 0f, 90f);
            }
            else if (CharacterSystem.MainCharacter.gender == Gender.Female) {
                p_obj.transform.localScale = new Vector3(-0.0233f, 0.0233f, 0.0233f);
                p_obj.transform.localPosition = new Vector3(1.4557f, 0f, 0.01f);
                p_obj.transform.localRotation = Quaternion.Euler(0f, 0f, 90f);
            }
        }

        /// <summary>
        /// Only for mapped ids: it morphs the numbered hair mesh to the character's head, applies
        /// hair.jpg if that file exists, swaps in the morphed mesh and then destroys the previous
        /// hair.
        /// </summary>
        private void ReplaceByGalvorioHairMesh(Transform mesh, string id, GameObject previousHair) {
            if (qyToGalvorioHairID.ContainsKey(id)) {
                // For example, H_Q3_F_Hr_7500 maps to 4, giving galvorioHairFolder + "4/hair.obj"
                // and "4/hair.jpg".
                string objPath = galvorioHairFolder + qyToGalvorioHairID[id] + "/hair.obj";
                Debug.Log("objPath: " + objPath);
                string texPath = galvorioHairFolder + qyToGalvorioHairID[id] + "/hair.jpg";
                Debug.Log("texPath: " + texPath);

				// Each character's files sit in a folder named after its tDFileId inside the app's
				// files path; for an id of 7 the output is 7/segQyHair/qyHair.obj.
				string avatarZipFileFolderFath = Android.Util.GetFilesPath();
				string tdFileId = CharacterSystem.MainCharacter.tDFileId.ToString();
				string dralatraFilePath = Path.Combine(avatarZipFileFolderFath, tdFileId);

				string segQyHairPath = Path.Combine(dralatraFilePath, "segQyHair");

				if (Directory.Exists (segQyHairPath) == false)
					Directory.CreateDirectory (segQyHairPath);

                // The morph output is written to a fixed name, so each hair change overwrites the
                // previous result.
                string hairDest = Path.Combine(segQyHairPath, "qyHair.obj");

                // Do morph
				GalvorioMorphHair(Path.Combine(dralatraFilePath, "seg3DHead/head.obj"), objPath, hairDest);

                Debug.Log("tex is exists? " + File.Exists(texPath));
                // A missing texture keeps the container's texture. A missing morph result below
                // keeps its mesh, and the previous hair is destroyed either way.
                if (File.Exists(texPath)) {
                    MeshRenderer meshRenderer = mesh.GetComponent<MeshRenderer>();
                    meshRenderer.material.mainTexture = FaceTexture.LoadTexure(1024, 1024, texPath);
                }

                Debug.Log("obj is exists? " + File.Exists(hairDest));
                // ObjImporter reads the OBJ written by the morph, and the result replaces the
                // container's mesh.
                if (File.Exists(hairDest)) {
                    Mesh _mesh = new Mesh();
                    ObjImporter importer = new ObjImporter();
                    _mesh = importer.ImportFile(hairDest);

                    MeshFilter mf = mesh.GetComponent<MeshFilter>();
                    mf.mesh = _mesh;
                }

                Destroy(previousHair);
            }
        }

        /// <summary>
        /// Calls the native morph at most twice with the same arguments; the second call's result
        /// is not checked.
        /// </summary>
        private void GalvorioMorphHair(string head, string hairSrc, string hairDest) {
            bool result = Android.Galvorio.MorphHair(head, hairSrc, hairDest,
                                                  "/data/hw_init/product/d3d/config_files_d3d/head.obj",
                                                  "/data/hw_init/product/d3d/config_files_d3d/genernal_head_points.txt");
            if (!result) {
                Android.Galvorio.MorphHair(head, hairSrc, hairDest,
                                            "/data/hw_init/product/d3d/config_files_d3d/head.obj",
                                            "/data/hw_init/product/d3d/config_files_d3d/genernal_head_points.txt");
            }
        }

        /// <summary>
		/// 取得人物端的目標
		/// </summary>
		/// <returns></returns>
		public GameObject GetMainBody(){
			// The avatar root is Spawn's first child, so any other object placed under Spawn
			// before it would be returned instead.
			Transform spawn = m_BodyTarget;
			if (spawn == null) {
				return null;
			}

			if (spawn.childCount == 0) {
				return null;
			}

			return spawn.GetChild (0).gameObject;
		}

		/// <summary>
		/// Uses the main character's stored color.
		/// </summary>
		private static void ChangeRendererColor(GameObject _ob){
			ChangeRendererColor (_ob, CharacterSystem.MainCharacter.color);
		}

		/// <summary>
		/// Colors only the materials whose name contains "I_" anywhere, case-sensitively; "Skin" is
		/// skipped.
		/// </summary>
		private static void ChangeRendererColor(GameObject _ob, Color32 p_color){
			Material[] mats = _ob.GetComponent<Renderer>().materials;
            if (mats == null || mats.Length <= 0) {
                return;
            }

            foreach (Material mat in mats){
                    if(!Regex.IsMatch(mat.name, "I_"))
                        continue;
                    mat.color = p_color; 
			}
		}

        /// <summary>
        /// Same "I_" filter as ChangeRendererColor, but replaces _MainTex instead of the color.
        /// </summary>
        private static void ChangeRendererColorWithTexture(GameObject _ob, Texture2D texture) {
            Debug.Log("_ob.name: " + _ob.name);
            Material[] mats = _ob.GetComponent<Renderer>().materials;
            if (mats == null || mats.Length <= 0) {
                return;
            }

            foreach (Material mat in mats) {
                if (!Regex.IsMatch(mat.name, "I_"))
                    continue;
                mat.SetTexture("_MainTex", texture);
                Debug.Log("_MainTex change !");
            }
        }

        /// <summary>
        /// Waits for the end of the frame so that parts parented or destroyed this frame are
        /// settled before the children are walked.
        /// </summary>
        public static IEnumerator DelayChangeBodyColor(Color32 p_color) {
            yield return new WaitForEndOfFrame();
            ChangeBodyColor(p_color);
        }

        public static IEnumerator DelayChangeBodyColorWithTexture() {
            yield return new WaitForEndOfFrame();
            ChangeBodyColorWithTexture();
        }

        /// <summary>
		/// 變更男女膚色
		/// </summary>
		public static void ChangeBodyColor(){
            ChangeBodyColor(CharacterSystem.MainCharacter.color);
        }

		/// <summary>
		/// Colors the head at child 0 and every direct child of the root whose name ends in a
		/// digit, then stores the color and marks the character as unsaved.
		/// </summary>
		public static void ChangeBodyColor(Color32 p_color){
			GameObject _Body = Singleton<AvatarTools>.Instance.GetMainBody();
            if (_Body == null) {
				return;
			}

			Transform _Root = _Body.transform;

            // A head whose name also ends in a digit is colored a second time in the loop, with
            // the same result.
            Transform _Head = _Root.GetChild(BodyIndex_Head);
            ChangeRendererColor(_Head.gameObject, p_color);
            foreach (Transform _it in _Root) {
                int digit;
                if (int.TryParse(string.Empty + _it.name[_it.name.Length - 1], out digit)) {
                    ChangeRendererColor(_it.gameObject, p_color);
                }
            }

            CharacterSystem.MainCharacter.color = p_color;
            CharacterSystem.MainCharacter.isSave = false;
        }

        /// <summary>
        /// Loads seg3DBody/body_0.jpg as a 1024×1024 texture and puts it on the "I_" materials of
        /// the digit-ending children of the root's third child.
        /// </summary>
        public static void ChangeBodyColorWithTexture() {
            GameObject _Body = Singleton<AvatarTools>.Instance.GetMainBody();
            if (_Body == null) {
                return;
            }

            string avatarZipFileFolderFath = Android.Util.GetFilesPath();
            string tdFileId = CharacterSystem.MainCharacter.tDFileId.ToString();
            string dralatraFilePath = Path.Combine(avatarZipFileFolderFath, tdFileId);
            string textureFullPath = Path.Combine(dralatraFilePath, "seg3DBody/body_0.jpg");
            Debug.Log(textureFullPath);
            Texture2D texture = FaceTexture.LoadTexure(1024, 1024, textureFullPath);
            Transform _Root = _Body.transform;

            // Assumes the body parts sit under the root's child at index 2.
            Transform _BodyCollection = _Root.GetChild(2);
            Debug.Log("bodyCollection.name: " + _BodyCollection.name);

            int digit;
            foreach (Transform _it in _BodyCollection) {
                if (int.TryParse(string.Empty + _it.name[_it.name.Length - 1], out digit)) {
                    ChangeRendererColorWithTexture(_it.gameObject, texture);
                }
            }

            CharacterSystem.MainCharacter.isSave = false;
        }

        /// <summary>
        /// 取得人物Head
        /// </summary>
        /// <returns></returns>
        public GameObject GetMainHead() {
            // Head must be a direct child of the avatar root; a name without '/' is looked up
            // among immediate children only.
            GameObject _Body = GetMainBody();
            if (_Body == null) {
                return null;
            }
            Transform headTransform = _Body.transform.FindChild("Head");
            if (headTransform == null) {
                return null;
            }
            GameObject h = headTransform.gameObject;
            if (h == null) {
                return null;
            }

            return h;
        }

        /// <summary>
        /// Defers the expression to the end of the frame so the head is in place when it is looked
        /// up.
        /// </summary>
        public static IEnumerator DelayChangeEmote(string in_emote){
			yield return new WaitForEndOfFrame ();
			SetFacialExpression (in_emote);
		}

		/// <summary>
		/// Adds an Animator driven by the SkinBlend controller from Resources; if that asset is
		/// missing, the controller is null.
		/// </summary>
		public static Animator add_anim(GameObject in_head){
			Animator amt = in_head.AddComponent<Animator>();
			amt.runtimeAnimatorController = (Resources.Load ("SkinBlend/SkinBlend")as RuntimeAnimatorController);
			return amt;
		}

		/// <summary>
		/// Returns GetMainBody right after init returns, so the result is whatever is Spawn's first
		/// child at that moment.
		/// </summary>
		public GameObject CreateFigma(Gender gender){
			CharacterSystem.CreateCharacter (gender).init(gender, 0, 0);
			return Singleton<AvatarTools>.Instance.GetMainBody ();
		}

		/// <summary>
		/// id must be a key of colors ("skin_001" to "skin_008"), otherwise the lookup throws
		/// KeyNotFoundException.
		/// </summary>
		public static void SetSkinColor(string id){
            ChangeBodyColor(colors[id]);
        }

        /// <summary>
        /// First zeroes every blend shape of the head mesh, then applies the entries for id. An id
        /// that is not in facialExpressionParameters throws KeyNotFoundException after the zeroing.
        /// </summary>
        public static void SetFacialExpression(string id){
            GameObject head = Instance.GetMainHead();
            if (head == null){
                Debug.Log("Headless!?");
                return;
            }

            SkinnedMeshRenderer r = head.GetComponent<SkinnedMeshRenderer>();
            Mesh headMesh = head.GetComponent<SkinnedMeshRenderer>().sharedMesh;

            for (int i = 0; i < headMesh.blendShapeCount; i++){
                r.SetBlendShapeWeight(i, 0);
            }

            foreach(var entry in facialExpressionParameters[id]) {
                r.SetBlendShapeWeight(entry.Key, entry.Value);
            }
            CharacterSystem.MainCharacter.FacialExpression = id;
        }

        /// <summary>
        /// Runs with firstCreate false: there is no 0.5 s delay, and the loading screen is handled
        /// by the coroutine.
        /// </summary>
        public void PlayAnimation(string id) {
            Singleton<AvatarTools>.Instance.StartCoroutine(UpdateFigmaAnimationArrayAndPlayById(id));
        }

		/// <summary>
		/// avatarPartName is a name or a slash-separated path below the avatar root.
		/// </summary>
		public GameObject GetAvatarPart(string avatarPartName){
			return m_ObjOriginalBody.transform.FindChild (avatarPartName).gameObject;
		}

        /// <summary>
        /// The empty "Hair" object right after a rebuild, or the current hair mesh object after a
        /// hair change.
        /// </summary>
        public GameObject GetHair() {
            return hair;
        }

        /// <summary>
        /// Clears the repeat guard so that the next ChangeItem with the same name loads again.
        /// </summary>
        public void ResetPrePressButtonName() {
            prePressButtonName = string.Empty;
        }
    }
}
