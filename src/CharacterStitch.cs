/*
 * At start, copies the clothing prefab, stitches selected children of the copy onto the avatar's
 * bones and destroys the copy, then copies the hair and stitches its mesh the same way. Both
 * stitchers are created in Awake, so they exist before Start uses them.
 */
using UnityEngine;

public class CharacterStitch : MonoBehaviour {

	public GameObject hair;
	public GameObject clothing;

	public GameObject avatar;
	public Transform bones;
	
	private GameObject wornClothing;
	
	private Stitcher stitcher;
	private MeshStitcher meshStitcher;
	
	public void Awake()
	{
		stitcher = new Stitcher();
		meshStitcher = new MeshStitcher();
	}
	
	// Use this for initialization
	void Start () {
		// A missing clothing prefab skips only the clothing; the hair is still stitched.
		if(clothing != null) {
			clothing = Instantiate(clothing);
			
			Transform[] transforms = clothing.GetComponentsInChildren<Transform>();

            for (int i = 0; i < transforms.Length; i++)
            {
                GameObject cloth = transforms[i].gameObject;
                
                // Only direct children of the copy are matched; the scan ends at the child named
                // Hips, so later entries are not examined.
                if (cloth.transform.parent == clothing.transform)
                {
					if (cloth.gameObject.name == "A_Q3_F_S_0003_0" || cloth.gameObject.name == "A_Q3_F_S_0003_1" ||
						cloth.gameObject.name == "A_Q3_F_S_0003_2")
						wornClothing = stitcher.Stitch(cloth, avatar, bones);
					
					 if (cloth.gameObject.name == "Hips") break;
                }
             
            }
			// Only the copy is destroyed; the stitched result is kept in wornClothing.
			Destroy(clothing);
		}
		
		if(hair == null) {
			return;
		}
		hair = Instantiate(hair);
		meshStitcher.Stitch(hair, avatar, bones);
	}
}
