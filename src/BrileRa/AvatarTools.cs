/*
 * Builds and dresses an avatar at runtime. A gender body prefab is instantiated under a target,
 * and clothing, hair and accessory meshes are taken from other prefabs or from items and moved
 * onto it. Their shaders are re-resolved and their skinned meshes rebound to the body's bones.
 * IE_OriginalBody drives the first build through FirstRead and the Lab-style ChangeItem, then sets
 * animation, skin tint and emote; later item changes go through the Item-based ChangeItem. All
 * state is static and shared, and the static entry points start coroutines on Instance, so Awake
 * must have run first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace BrileRa
{
    public class AvatarTools : MonoBehaviour
    {
        #region Declaration

        /// <summary>
        /// Index 0 picks the first child, both of the Target object in GetMainBody and of the main
        /// body in ChangeBodyColor.
        /// </summary>
        private const int BodyIndex_Head = 0;

        private static GameObject m_Body;
        private static GameObject m_Hair;
        private static GameObject m_Accessories;
        private static GameObject m_OriginalBody;//本體Prefab
        private static GameObject m_ObjBody;
        private static GameObject m_ObjHair;
        private static GameObject m_ObjAccessories;
        /// <summary>
        /// Parent that IE_OriginalBody puts the body instance under; nothing in this class assigns
        /// it.
        /// </summary>
        public static Transform m_BodyTarget;
        public static Transform m_HairTarget;
        public static Transform m_AccessoriesTarget;
        /// <summary>
        /// The Animation component AddAnimation adds to the body; FirstRead plays the start clip on
        /// it.
        /// </summary>
        public static Animation m_Anim;

        /// <summary>
        /// The live body instance; IE_OriginalBody destroys it before making a new one, and
        /// fix_skin looks up bones under its Hips child.
        /// </summary>
        private static GameObject m_ObjOriginalBody = null;

        private static string[] m_NowBodyPartsName = new string[3];
        /// <summary>
        /// All clips from AnimationFolder, unfiltered; m_NowCharacterMotion keeps only those
        /// matching the sex letter.
        /// </summary>
        public static List<AnimationClip> m_Animations = new List<AnimationClip>();
        public static List<AnimationClip> m_NowCharacterMotion = new List<AnimationClip>();
        private static int m_NowBodyPartsNumber = 0;
        public static string BodyEvePath = "SUIT/Prefab/pref_Eve";
        public static string BodyAdamPath = "SUIT/Prefab/pref_Adam";
        /// <summary>
        /// Indexed by the sex number: 0 loads the Eve prefab, 1 the Adam prefab.
        /// </summary>
        public static string[] GenderPathType = new string[] { BodyEvePath, BodyAdamPath };
        /// <summary>
        /// Indexed by the same sex number as GenderPathType, so 0 pairs Eve with F and 1 pairs Adam
        /// with M.
        /// </summary>
        private static string[] _sex_char = { "F", "M", "B" };
        public static string AnimationFolder = "AnimationClip";


        private static List<GameObject>[]    wear_obj_list;   //目前在Target內的衣服

        /// <summary>
        /// Id of the item worn in each slot, indexed by (int)Item.kind; CallChangeItem skips an
        /// item whose id already sits in its slot.
        /// </summary>
        public static string[] wear_id_list;

        public RuntimeAnimatorController Anim_ctrl;

        /// <summary>
        /// Parents for worn meshes, indexed by Film_kind; FirstRead points the Body slot at the
        /// body root and both the Hair and Glass slots at the Head bone.
        /// </summary>
        public static Transform[] Target_arr;
        public static string[] obj_name_arr;

        /// <summary>
        /// Parallel cache: the shader at each index of Shader_list was found under the name at the
        /// same index, and is null when Shader.Find failed.
        /// </summary>
        public static List<string> Shader_name_list;
        public static List<Shader> Shader_list;

        public static Color32[] SkinColor = new Color32[] { new Color32(255, 238, 217, 200), new Color32(255, 224, 185, 200), new Color32(216, 152, 110, 200), new Color32(152, 97, 48, 200), new Color32(75, 58, 34, 200), new Color32(230, 53, 53, 200), new Color32(53, 230, 107, 200), new Color32(53, 132, 230, 200) };

        /// <summary>
        /// Paired by index with emote_icon_name, so the value 7 at index 0 goes with the icon name
        /// at index 0.
        /// </summary>
        public static int[] emote_arr = new int[] { 7,9,10,11,12,15 };
        public static string[] emote_icon_name = new string[] { "07_bigSmile", "09_sad", "10_fear", "11_endurar", "12_surprise", "15_mthSidOp" };

        /// <summary>
        /// Sets Instance and allocates the four-slot per-kind arrays that the static methods use.
        /// The Loader object found here supplies asset bundles when a prefab is missing from
        /// Resources.
        /// </summary>
        void Awake()
        {
            obj_name_arr = new string[] { "Unknow Item", "Body", "Hair", "Accessories" };

            Instance = this;

            wear_id_list = new string[4];

            wear_obj_list = new List<GameObject>[4];
            for (int i = 0; i < 4; i++)
            {
                wear_obj_list[i] = new List<GameObject>();
            }

			Shader_name_list = new List<string> ();
			Shader_list = new List<Shader> ();

            Target_arr = new Transform[4];

            loadAssets = GameObject.Find("Loader").GetComponent<DralaTra.LoadAssets>();
            
        }

        #endregion
        #region shader init
		/// <summary>
		/// Appends the name and the Shader.Find result even when the find fails, so both lists grow
		/// together and a missing shader is remembered as null instead of being searched again. The
		/// return value tells whether it was found.
		/// </summary>
		private bool Add_shader(string in_name)
		{
			Shader S = Shader.Find (in_name);
			Shader_name_list.Add (in_name);
			Shader_list.Add (S);

			if (S)
			{
				msg.log("add shader : " + in_name);
				return true;
			}
			else
			{
				msg.log("NO shader : " + in_name);
				return false;
			}
		}
        #endregion
        #region 初始化模型        
        /// <summary>
        /// 初始化角色
        /// </summary>
        public static void OriginalBody(int p_sex, string p_body, string p_hair, string p_acc, string p_animation)
        {
            OriginalBody(p_sex, p_body, p_hair, p_acc, p_animation, CharacterSystem.MainCharacter.color, CharacterSystem.MainCharacter.emote);
        }

        /// <summary>
        /// 初始化角色
        /// </summary>
        public static void OriginalBody(int p_sex, string p_body, string p_hair, string p_acc, string p_animation, Color32 p_color, int p_emote)
        {
            // Runs the build on Instance so static callers can start a coroutine; this returns at
            // once, before the build is done.
            Instance.StartCoroutine(Instance.IE_OriginalBody(p_sex, p_body, p_hair, p_acc, p_animation, p_color, p_emote));    
        }
        /// <summary>
        /// The loading UI stays open for the whole build and closes, with MainCharacter.isDone set,
        /// only after clothing, animation, tint, emote and face are in place.
        /// </summary>
        public IEnumerator IE_OriginalBody(int p_sex, string p_body, string p_hair, string p_acc, string p_animation, Color32 p_color, int p_emote)
        {
            UI_Loading.OpenLoadingUI();
            LoadData.isDone = false;
            LoadData.LoadFilm(p_sex);

            // Only one body exists at a time: the previous instance goes before the new one is
            // made.
            if (m_ObjOriginalBody != null) { GameObject.Destroy(m_ObjOriginalBody); }

            // p_sex must be 0 or 1 here, since GenderPathType has two entries.
            m_OriginalBody = Resources.Load(GenderPathType[p_sex]) as GameObject;

            m_ObjOriginalBody = GameObject.Instantiate(m_OriginalBody);
            //把內設的衣服刪掉
            GameObject.Destroy(m_ObjOriginalBody.transform.FindChild("Body").gameObject);

            // Setting the parent keeps the world pose, so Locate then snaps the body to the
            // target's origin.
            m_ObjOriginalBody.transform.parent = m_BodyTarget;
            Locate(m_ObjOriginalBody);
            // Waits for all three parts and the animation before the delayed tint and emote are
            // queued.
            yield return StartCoroutine(FirstRead(p_body, p_hair, p_acc,p_animation,p_sex, p_emote));
            
            // Fix emote problem, so the delay.
            StartCoroutine(DelayChangeBodyColor(p_color));
            StartCoroutine(DelayChangeEmote(p_emote));
            FaceScan.isCreateModel = false;
            yield return new WaitForEndOfFrame();
            CharacterSystem.MainCharacter.setFaceTexture();
            CharacterSystem.MainCharacter.setFace();
            yield return new WaitForEndOfFrame();
            CharacterSystem.MainCharacter.isDone = true;
            UI_Loading.CloseLoadingUI();
        }

        /// <summary>
        /// Points the part targets at the new body and loads the three parts one after another
        /// through the Lab-style ChangeItem. It then adds the sex-filtered clips, starts the named
        /// clip and sets the emote straight away.
        /// </summary>
        private IEnumerator FirstRead(string p_body, string p_hair, string p_acc, string p_animation, int p_sex, int p_emote)
        {
            Target_arr[(int)Film_kind.Body] = m_ObjOriginalBody.transform;
            Target_arr[(int)Film_kind.Hair] = m_ObjOriginalBody.transform.FindChild("Hips/Spine/Spine1/Spine2/Spine3/Neck/Neck1/Head");
            Target_arr[(int)Film_kind.Glass] = m_ObjOriginalBody.transform.FindChild("Hips/Spine/Spine1/Spine2/Spine3/Neck/Neck1/Head");
            // The new body wears none of its parts yet, so the item pressed last loads too.
            prePressButtonName = null;
            // These calls take the string, string, Film_kind overload, where the first argument is
            // only printed.
            yield return StartCoroutine(ChangeItem("Resources", p_body, Film_kind.Body));
            yield return StartCoroutine(ChangeItem("Resources", p_hair, Film_kind.Hair));
            yield return StartCoroutine(ChangeItem("Resources", p_acc, Film_kind.Glass));
            AddAnimation(m_ObjOriginalBody,p_animation,p_sex);
            m_Anim.Play(p_animation);
            ChangeEmote(p_emote);
        }
        #endregion

        #region 幾個方法
        /// <summary>
        /// Resets the local transform to identity, so after a parent change the object sits at its
        /// parent's origin, unrotated, at the parent's scale.
        /// </summary>
        public static void Locate(GameObject p_obj)
        {
            p_obj.transform.localScale = new Vector3(1, 1, 1);
            p_obj.transform.localPosition = new Vector3(0, 0, 0);
            p_obj.transform.localRotation = Quaternion.Euler(0, 0, 0);
        }
        /// <summary>
        /// Adds a fresh Animation component on each call and registers every clip whose sex letter
        /// matches p_sex or marks both sexes. For example, with p_sex 0 the letter is F, so each
        /// clip whose third character is F or B is added under its own name.
        /// </summary>
        public static void AddAnimation(GameObject p_obj, string p_animtionname, int p_sex)
        {
            m_Anim = p_obj.AddComponent<Animation>();
            m_Animations = LoadAnimation(p_animtionname);
            m_NowCharacterMotion.Clear();
            foreach (AnimationClip _ac in m_Animations)
            {
                // Clip names carry a sex letter at index 2 (F, M or B for both); names shorter than
                // three characters make Substring throw.
                if (_ac.name.Substring(2, 1) == _sex_char[p_sex] || _ac.name.Substring(2, 1) == _sex_char[(int)eGenderType.both])
                {
                    AddAnimationClip(_ac);
                    m_NowCharacterMotion.Add(_ac);
                }
            }
        }
        private static void AddAnimationClip(AnimationClip _ac)
        {
            m_Anim.AddClip(_ac, _ac.name);
        }
        /// <summary>
        /// Loads every asset in AnimationFolder and returns them all; p_animationname does not
        /// filter anything and is only stored as MainCharacter.action.
        /// </summary>
        public static List<AnimationClip> LoadAnimation(string p_animationname)
        {
            Object[] tempObj = Resources.LoadAll(AnimationFolder);
            List<AnimationClip> tempAnimationClip = new List<AnimationClip>();
            foreach (AnimationClip _ac in tempObj)
            {
                tempAnimationClip.Add(_ac);
            }
            CharacterSystem.MainCharacter.action = p_animationname;
            return tempAnimationClip;

        }
        /// <summary>
        /// Logs the object's name, then the names of every material on its skinned meshes, each
        /// followed by a comma; a mesh with materials A and B gives "name:\nA,B,".
        /// </summary>
        private static void PrintModelMaterial(GameObject p_ob)
        {
            SkinnedMeshRenderer[] T_render = p_ob.GetComponentsInChildren<SkinnedMeshRenderer>();
            
            string T_name = p_ob.name + ":\n";

            foreach (SkinnedMeshRenderer skin in T_render)
            {
                foreach(Material T_mat in skin.materials)
                {
                    T_name += T_mat.name + ",";
                }
            }

            ShowLog.Log(T_name);
        }

		/// <summary>
		/// Only the renderers on in_obj itself are handled, not those of its children.
		/// </summary>
		public static void fix_shader(GameObject in_obj)
		{
			SkinnedMeshRenderer skin = in_obj.GetComponent<SkinnedMeshRenderer> ();
			if(skin)
			{
				fix_shader(skin);
			}

			MeshRenderer mesh = in_obj.GetComponent<MeshRenderer> ();
			if(mesh)
			{
				fix_shader(mesh);
			}
		}
		public static void fix_shader(SkinnedMeshRenderer in_skin)
		{
			// Renderer.materials yields this renderer's own material instances, so only this
			// renderer changes.
			foreach (Material T_mat in in_skin.materials)
			{
				fix_shader(T_mat);
			}
		}
		public static void fix_shader(MeshRenderer in_mesh)
		{
			foreach (Material T_mat in in_mesh.materials)
			{
				fix_shader(T_mat);
			}
		}
		/// <summary>
		/// Swaps the material's shader for the one cached under the same shader name, using
		/// Shader.Find on first sight. For example, with two names cached and a new one, Add_shader
		/// appends it at index 2, which equals total, so Shader_list[total] is the shader just
		/// found. A name cached with a null shader leaves the material unchanged.
		/// </summary>
		public static void fix_shader(Material in_mate)
		{
			int index = 0;
			int total = 0;
			bool isNew = true;
			string T_name = in_mate.shader.name;
			total = Shader_name_list.Count;
			for (index = 0; index < total; index++)
			{
				if(T_name == Shader_name_list[index])
				{
					isNew = false;
					if(Shader_list[index])
					{
						in_mate.shader = Shader_list[index];
					}
					break;
				}
			}

			if(isNew)
			{
				if(Instance.Add_shader(T_name))
				{
					in_mate.shader = Shader_list[total];
				}
			}
		}


        /// <summary>
        /// Rebinds every skinned mesh under p_body, inactive ones included, to the main body's
        /// skeleton.
        /// </summary>
        public static void fix_skin(GameObject p_body)
        {
            SkinnedMeshRenderer[] skins = p_body.GetComponentsInChildren<SkinnedMeshRenderer>(true);

            foreach(SkinnedMeshRenderer skin in skins)
            {
                fix_skin(skin);
            }

            Destroy(m_ObjBody);
        }

        /// <summary>
        /// Replaces each bone with the first same-named transform under the main body's Hips,
        /// keeping bone order, and rebinds rootBone the same way. A bone with no match is left out
        /// of the new array, and a rootBone with no match stays as it was.
        /// </summary>
        public static void fix_skin(SkinnedMeshRenderer in_skin)
        {
            List<Transform> T_new = new List<Transform>();

            Transform T_hips = m_ObjOriginalBody.transform.FindChild("Hips");
            // Only active transforms are searched, with Hips itself first.
            Transform[] T_all = T_hips.GetComponentsInChildren<Transform>();

            foreach (Transform T_org in in_skin.bones)
            {
                foreach (Transform T_me in T_all)
                {
                    if (T_me.name == T_org.name)
                    {
                        T_new.Add(T_me);
                        break;
                    }
                }
            }

            foreach (Transform T_me in T_all)
            {
                if (T_me.name == in_skin.rootBone.name)
                {
                    in_skin.rootBone = T_me;
                    break;
                }
            }

            in_skin.bones = T_new.ToArray();
        }

        #endregion

        #region clothing change
        /// <summary>
        /// in_kind defaults to suit, so a bare id is looked up as a suit item.
        /// </summary>
        public void CallChangeItem(string p_id, eItemCollation in_kind = eItemCollation.suit)
        {
            Item T_item = StyleDatabase.GetItemById(p_id, in_kind);
            CallChangeItem(T_item);
        }

        /// <summary>
        /// Does nothing when the item is already worn in its slot or another change holds the busy
        /// flag.
        /// </summary>
        public void CallChangeItem(Item in_item)
        {
            if (wear_id_list[(int)in_item.kind] == in_item.id) return;
            if (UI_Loading.isBusy) return;
            StartCoroutine(ChangeItem(in_item));
        }

        public static IEnumerator ChangeItem(string p_id, eItemCollation in_kind = eItemCollation.suit)
        {
            Item T_item = StyleDatabase.GetItemById(p_id, in_kind);
            CharacterSystem.MainCharacter.isSave = false;
            yield return Instance.StartCoroutine(ChangeItem(T_item));
        }

        /// <summary>
        /// Loads the item's object, clears the slot's old copies, copies each model its ModelPath
        /// lists onto the body, then records the id on MainCharacter. The busy flag blocks
        /// CallChangeItem until this ends, and it is cleared on the early exit too.
        /// </summary>
        public static IEnumerator ChangeItem(Item in_item)
        {
            UI_Loading.OpenLoadingUI();
            UI_Loading.SetBusy();
            yield return Instance.StartCoroutine(in_item.load_obj());

            if (!in_item.obj)
            {
                UI_Loading.RemoveBusy();
                UI_Loading.CloseLoadingUI();
                yield break;
            }

            int T_index = (int)in_item.kind;

            // The id is recorded only when the load produced an object, before the old objects go.
            wear_id_list[T_index] = in_item.id;

            foreach (GameObject f_obj in wear_obj_list[T_index])
            {
                Destroy(f_obj);
            }
            wear_obj_list[T_index].Clear();

            // Matches the loaded object's scale to the body's world scale before ModelPath.add
            // runs.
            in_item.obj.transform.localScale = m_ObjOriginalBody.transform.lossyScale;
            ModelPath model = in_item.obj.GetComponent<ModelPath>();
            model.kind = in_item.kind;
            model.add();

            foreach (GameObject f_obj in model.Model_List)
            {
                GameObject T_obj = GameObject.Instantiate(f_obj);
                // Suit copies keep their prefab names, while hair and accessory copies take the
                // name at their slot's index in obj_name_arr.
                if (in_item.kind != eItemCollation.suit)
                {
                    T_obj.name = obj_name_arr[T_index];
                }
                T_obj.layer = 8;
                // A suit goes under the Body target, hair under Hair, and any other kind under
                // Glass, which is the Head bone once FirstRead has run.
                T_obj.transform.parent = Target_arr[(int)(in_item.kind == eItemCollation.suit ? Film_kind.Body : in_item.kind == eItemCollation.hair ? Film_kind.Hair : Film_kind.Glass)];

				fix_shader (T_obj);

                SkinnedMeshRenderer skin = T_obj.GetComponent<SkinnedMeshRenderer>();

                if (skin)
                {
                    fix_skin(skin);
                }
                // Locate resets the scale to one, so the model's own scale is applied after it.
                Locate(T_obj);
                T_obj.transform.localScale = model.scale;
                wear_obj_list[T_index].Add(T_obj);
            }

            // Only a suit change queues the tint and emote again; hair and accessory changes only
            // record their id.
            switch (in_item.kind)
            {
                case eItemCollation.hair:
                    CharacterSystem.MainCharacter.hair = in_item.id;
                    break;
                case eItemCollation.acc:
                    CharacterSystem.MainCharacter.accessories = in_item.id;
                    break;
                case eItemCollation.suit:
                    CharacterSystem.MainCharacter.body = in_item.id;
                    // Fix emote problem, so the delay.
                    Instance.StartCoroutine(DelayChangeBodyColor(CharacterSystem.MainCharacter.color));
                    Instance.StartCoroutine(DelayChangeEmote(CharacterSystem.MainCharacter.emote));
                    break;
            }

            CharacterSystem.MainCharacter.isSave = false;
            
            UI_Loading.RemoveBusy();
            UI_Loading.CloseLoadingUI();
        }
        #endregion


        #region Small Change
        /// <summary>
        /// Returns the first child of the scene object at "Main Camera/mod/Target", or null when
        /// that object is missing or has no children.
        /// </summary>
        public static GameObject GetMainBody()
        {
            GameObject target_obj = GameObject.Find("Main Camera/mod/Target");
            if (target_obj == null)
            {
                return null;
            }
            Transform tr = target_obj.transform;
            if (tr == null)
            {
                return null;
            }
            if (tr.childCount == 0)
            {
                return null;
            }
            return tr.GetChild(BodyIndex_Head).gameObject;
        }

        #region change color
        private static void ChangeRendererColor(GameObject _ob)
        {
            ChangeRendererColor(_ob, CharacterSystem.MainCharacter.color);
        }

        /// <summary>
        /// Tints only the materials whose name contains "I_" anywhere; for example, "Skin_I_01
        /// (Instance)" matches, and all others keep their colour.
        /// </summary>
        private static void ChangeRendererColor(GameObject _ob, Color32 p_color)
        {
            Material[] T_mat = _ob.GetComponent<Renderer>().materials;

            if (T_mat == null || T_mat.Length == 0)
            {
                return;
            }
            foreach(Material target in T_mat)
            {
                if (!Regex.IsMatch(target.name, "I_"))
                {
                    continue;
                }
                target.color = p_color;
            }
        }

        // Fix emote problem, so the delay.
        public static IEnumerator DelayChangeBodyColor(Color32 p_color)
        {
            yield return new WaitForEndOfFrame();
            ChangeBodyColor(p_color);
        }

        public static void ChangeBodyColor()
        {
            ChangeBodyColor(CharacterSystem.MainCharacter.color);
        }

        /// <summary>
        /// Tints the body's first child and every child whose name ends in a digit, then stores the
        /// colour. For example, "Suit_2" ends in 2 and is tinted, while "Hips" is skipped. With no
        /// main body, nothing changes and the colour is not stored.
        /// </summary>
        public static void ChangeBodyColor(Color32 p_color)
        {
            GameObject target = GetMainBody();
            if (target == null)
            {
                return;
            }

            Transform target_tr = target.transform;

            ChangeRendererColor(target_tr.GetChild(BodyIndex_Head).gameObject, p_color);

            int digit;
            foreach (Transform tr_child in target_tr)
            {
                if (!int.TryParse((string.Empty + tr_child.name[tr_child.name.Length - 1]), out digit))
                {
                    continue;
                }
                ChangeRendererColor(tr_child.gameObject, p_color);
            }
            CharacterSystem.MainCharacter.color = p_color;
            CharacterSystem.MainCharacter.isSave = false;
        }
        #endregion
        #region change emote
        
        /// <summary>
        /// Looks for a direct child named Head of the main body, returning null if either one is
        /// missing.
        /// </summary>
        public static GameObject GetMainHead()
        {
            GameObject target = GetMainBody();
            if (target == null)
            {
                return null;
            }
            Transform head = target.transform.FindChild("Head");
            if (head == null)
            {
                return null;
            }
            return head.gameObject;
        }

        // Fix emote problem, so the delay.
        public static IEnumerator DelayChangeEmote(int in_emote)
        {
            yield return new WaitForEndOfFrame();
            ChangeEmote(in_emote);
        }

        public static void ChangeEmote()
        {
            ChangeEmote(CharacterSystem.MainCharacter.emote);
        }
        /// <summary>
        /// Sets the head Animator's integer parameter "face", adding an Animator with Anim_ctrl the
        /// first time. When no head is found, nothing happens and the emote is not stored.
        /// </summary>
        public static void ChangeEmote(int in_emote)
        {
            GameObject head = GetMainHead();
            if (head == null)
            {
                return;
            }
            Animator animator = head.GetComponent<Animator>();
            if (animator == null)
            {
                animator = add_anim(head);
            }

            animator.SetInteger("face", in_emote);
            CharacterSystem.MainCharacter.emote = in_emote;
            CharacterSystem.MainCharacter.isSave = false;
        }

        /// <summary>
        /// Anim_ctrl is read from the Instance component, so it has to be assigned there.
        /// </summary>
        public static Animator add_anim(GameObject in_head)
        {
            Animator T_anim = in_head.AddComponent<Animator>();
            T_anim.runtimeAnimatorController = Instance.Anim_ctrl;
            return T_anim;
        }
        #endregion
        #endregion

        #region part init

        /// <summary>
        /// Set in Awake; every static coroutine starter and add_anim go through it.
        /// </summary>
        public static AvatarTools Instance = null;

		static DralaTra.LoadAssets loadAssets = null;

        /// <summary>
        /// The hair, accessory and suit meshes the Lab-style ChangeItem moved onto the body, kept
        /// so the next change can destroy them.
        /// </summary>
        Transform meshHair = null;
        Transform meshAcc = null;
        List<Transform> meshSuit = new List<Transform>();

        /// <summary>
        /// The last asset name passed to the Lab-style ChangeItem, shared by all kinds, so a repeat
        /// of it is ignored.
        /// </summary>
        string prePressButtonName;

        /// <summary>
        /// For Lab scene, change Hair, Suit, and Accessories.
        /// </summary>
        public void CallChangeItem(string assetBundleName, string assetName, Film_kind kind)
        {
            StartCoroutine(ChangeItem(assetBundleName, assetName, kind));
        }

        /// <summary>
        /// Loads "SUIT/Prefab/pref_" + assetName from Resources, or, when that is absent, from the
        /// asset bundle named by the lowercased prefab name; assetName X gives the path
        /// SUIT/Prefab/pref_X and the bundle pref_x. The wanted meshes are moved onto the body and
        /// the rest of the instance is destroyed.
        /// </summary>
        IEnumerator ChangeItem(string assetBundleName, string assetName, Film_kind kind)
        {
            // A repeat of the last name stops here; the name is stored even when the call then
            // only clears a part.
            if (assetName == prePressButtonName) yield break;

            this.prePressButtonName = assetName;

            #region For clearing hair & accessories
            // The two none names only destroy the current hair or accessory and load nothing.
            if (assetName == "H_Q3_Hr_none")
            {
                if (meshHair != null)
                {
                    print(meshHair.gameObject.name + " is removed!");
                    Destroy(meshHair.gameObject);
                }
                yield break; // Jump out!!! 
            }
            if (assetName == "B_Q3_Acc_none")
            {
                if (meshAcc != null)
                {
                    print(meshAcc.gameObject.name + " is removed!");
                    Destroy(meshAcc.gameObject);
                }
                yield break; // Jump out!!! 
            }
            #endregion

            print(assetBundleName + " , " + assetName + " , " + kind);

            // load prefab
            string prefabName = "pref_" + assetName;
            string prefabPath = "SUIT/Prefab/" + prefabName;
            GameObject prefabInstatiated = null;

            Object prefab = Resources.Load(prefabPath); // From Resources folder.

            if (prefab == null)
            {
                print("There is not a " + prefabName + " in Resources/SUIT/Prefab/");

                // Waits for the bundle load, then takes the instance loadAssets reports.
                yield return StartCoroutine(loadAssets.InstantiateAssetAsync(prefabName.ToLower(), prefabName));
                prefabInstatiated = loadAssets.GetInstatiatedPrefab();
            }
            else
            {
                prefabInstatiated = Instantiate(prefab) as GameObject; // From Resources folder.
            }

            print(prefabInstatiated);

            Transform find_head = null;
            switch (kind)
            {
                case Film_kind.Body:

                    // Destroy the preStyle.
                    foreach (Transform suit in meshSuit)
                    {
                        if (suit != null)
                        {
                            Destroy(suit.gameObject);
                        }
                    }
                    meshSuit.Clear();

                    // Isolate the styles from the prefab.
                    foreach (Transform find_obj in prefabInstatiated.transform)
                    {
                        int digit;

                        if (int.TryParse((string.Empty + find_obj.name[find_obj.name.Length - 1]), out digit))
                        {
                            meshSuit.Add(find_obj);
                        }
                    }

                    foreach (Transform suit in meshSuit)
                    {
                        RefreshModel(suit, kind);
                    }

                    // Fix emote problem, so the delay.
                    Instance.StartCoroutine(DelayChangeBodyColor(CharacterSystem.MainCharacter.color));
                    Instance.StartCoroutine(DelayChangeEmote(CharacterSystem.MainCharacter.emote));
                    break;

                case Film_kind.Hair:
                    if (meshHair != null)
                    {
                        Destroy(meshHair.gameObject);
                    }
                    // The hair mesh is the first child of the prefab's Head bone, and the
                    // accessory case takes its mesh the same way.
                    find_head = prefabInstatiated.transform.FindChild("Hips/Spine/Spine1/Spine2/Spine3/Neck/Neck1/Head");
                    meshHair = find_head.GetChild(0);

                    if (meshHair)
                    {
                        RefreshModel(meshHair, kind);
                    }

                    break;

                case Film_kind.Glass:
                    if (meshAcc != null)
                    {
                        Destroy(meshAcc.gameObject);
                    }
                    find_head = prefabInstatiated.transform.FindChild("Hips/Spine/Spine1/Spine2/Spine3/Neck/Neck1/Head");
                    meshAcc = find_head.GetChild(0);
                    if (meshAcc)
                    {
                        RefreshModel(meshAcc, kind);
                    }
                    break;
            }

            // Meshes moved out by RefreshModel survive; the rest of the prefab instance, skeleton
            // included, is destroyed.
            Destroy(prefabInstatiated);
        }

        /// <summary>
        /// Moves a mesh under its part's target, resolves its shaders, rebinds its skinning to the
        /// main body's bones and resets its local transform.
        /// </summary>
        void RefreshModel(Transform mesh, Film_kind kind)
        {
            mesh.parent = null;
            mesh.gameObject.layer = 8;
            mesh.parent = Target_arr[(int)kind];

            fix_shader(mesh.gameObject);

            SkinnedMeshRenderer skin = mesh.gameObject.GetComponent<SkinnedMeshRenderer>();

            if (skin)
            {
                fix_skin(skin);
            }
            Locate(mesh.gameObject);

            // Turning the object off and on runs OnDisable and then OnEnable on its components
            // after the rebinding.
            mesh.gameObject.SetActive(false);
            mesh.gameObject.SetActive(true);
        }
        #endregion
    }
}
