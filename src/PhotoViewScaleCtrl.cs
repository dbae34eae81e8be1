/*
 * Scales this object in x and z from the screen's height-to-width ratio once at start, leaving y
 * at 1.
 */
using UnityEngine;

public class PhotoViewScaleCtrl : MonoBehaviour {

	public float m_NowScreenWidth;
	public float m_NewScreenHeight;
	public Vector3 m_PhotoViewScale;
	public GameObject m_MyGameObject;

	// Use this for initialization
	void Start () {
		m_NowScreenWidth = Screen.width;
		m_NewScreenHeight = Screen.height;
		m_MyGameObject = gameObject;
		float ChangeScale = ChangePhotoVuewScale ();
		m_MyGameObject.transform.localScale = new Vector3(ChangeScale, 1, ChangeScale);
	}



	public float ChangePhotoVuewScale(){
		float ScreenRate = m_NewScreenHeight / m_NowScreenWidth;
		// A 1080x1920 portrait screen gives ratio about 1.78, and 2.25 times that is about 4, so
		// the scale is 50; 1920x1080 gives ratio 0.5625 and about 132.
		float a = 50 + 30 * (4 - 2.25f * ScreenRate);

		print((50 + 30 * (4 - 2.25f * ScreenRate)));
		print (ScreenRate);
		return a;
	}

}
