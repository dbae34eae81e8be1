/*
 * Creates a female figure at start and places it half a unit down.
 */
using UnityEngine;
using DralaTra;

public class PeterController : MonoBehaviour
{
	void Start()
	{
		GameObject obj = Singleton<AvatarTools>.Instance.CreateFigma(Gender.Female);
		obj.transform.localPosition = new Vector3 (0, -0.5f, 0);
	}
}
