/*
 * Steps an Animation component through a set of clips, wrapping at both ends, and forwards
 * character setup to AvatarTools. Start gives AvatarTools the child transform named "Target" and
 * takes the clip names from m_AnimationGroup.
 */
using UnityEngine;


namespace BrileRa
{
    public class AvatarTest : MonoBehaviour
    {
        public Animation m_Anim;
        //motion list
        public AnimationClip[] m_AnimationGroup;

        public GameObject[] m_BodyGroup;
        public GameObject[] m_HairGroup;
        public GameObject[] m_AccessoriesGroup;

        private GameObject m_Body;
        private GameObject m_Hair;
        private GameObject m_Accessories;
        private GameObject m_OriginalBody;

        //裝備model
        private GameObject m_ObjBody;
        private GameObject m_ObjHair;
        private GameObject m_ObjAccessories;
        private GameObject m_ObjOriginalBody;

        private Transform m_BodyTarget;
        private Transform m_HairTarget;
        private Transform m_AccessoriesTarget;
        private Transform m_BodyHips;

        private float m_AnimationTime;
        private int m_AnimationNumber;
        private int m_Sex;

        /// <summary>
        /// The motion list's clip names, filled in Start. Both Change methods wrap at the ends of this array.
        /// </summary>
        private string[] m_CurrentAnimation = new string[3];
        private string[] m_NowBodyPartsName = new string[3];

        void Start()
        {
          
            // m_BodyTarget is reached through the AvatarTools type, so the last AvatarTest to
            // start sets it for every caller.
            AvatarTools.m_BodyTarget = transform.FindChild("Target");
            // The array is replaced by one name per clip, so its length follows m_AnimationGroup.
            m_CurrentAnimation = System.Array.ConvertAll(m_AnimationGroup, p_clip => p_clip.name);
        }

        public void OriginalBody(int p_Sex, string p_body, string p_hair, string p_acc, string p_animation)
        {
            AvatarTools.OriginalBody(p_Sex, p_body, p_hair, p_acc, p_animation);
        }
   
        //下一個動作
        public void ChangeMotionRight()
        {
            // With three clips, index 2 steps to 3 and wraps to 0. At least one clip is needed,
            // since index 0 is read even when there are none.
            m_AnimationNumber++;
            if (m_AnimationNumber > m_CurrentAnimation.Length - 1)
            {
                m_AnimationNumber = 0;
            }
            m_Anim.Play(m_CurrentAnimation[m_AnimationNumber]);
        }
        //上一個動作
        public void ChangeMotionLeft()
        {
            // With three clips, index 0 steps to -1 and wraps to 2.
            m_AnimationNumber--;
            if (m_AnimationNumber < 0)
            {
                m_AnimationNumber = m_CurrentAnimation.Length -1;
            }
            m_Anim.Play(m_CurrentAnimation[m_AnimationNumber]);
        }
    }
}
