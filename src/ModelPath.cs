/*
 * Gathers the mesh objects of one avatar part into Model_List when add is called, choosing them by
 * kind, and records the world scale of the first one found.
 */
using UnityEngine;
using System.Collections.Generic;
public class ModelPath : MonoBehaviour {

	public string Name; // 目標の名前
	
	public eItemCollation kind;

	public List<GameObject> Model_List;

	public Vector3 scale;	//元のスケールを保存用
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Rebuilds the list on every call. Suit keeps direct children whose name ends in a digit, so
	/// "Jacket1" is kept and "Jacket" skipped; hair and acc take the first child of the Head bone
	/// on the fixed path. Other kinds leave the list empty.
	/// </summary>
	public void add()
	{
		// 名前取得
		Name = gameObject.name;
		// リストを生成
		Model_List = new List<GameObject>();

		Transform a;

		switch(kind)
		{
		case eItemCollation.suit:
			// 子どものすべてのTransformを回して最後に番号がついてるオブジェクトをリストに格納する
			int i;
			foreach(Transform child in transform){
				// 末尾の文字が数値かどうかチェック
				if (int.TryParse(""+child.name[child.name.Length-1], out i)==false)
					continue;
				
				Model_List.Add(child.gameObject);
			}
		
		break;
		case eItemCollation.hair:

			Transform head = transform.FindChild("Hips/Spine/Spine1/Spine2/Spine3/Neck/Neck1/Head");

			a  = head.GetChild(0);

			if(a) Model_List.Add(a.gameObject);
		
		break;
		case eItemCollation.acc:

			
			Transform h = transform.FindChild("Hips/Spine/Spine1/Spine2/Spine3/Neck/Neck1/Head");
			
			a = h.GetChild(0);
			
			if(a) Model_List.Add(a.gameObject);
		
		break;
		}

		// リストにかくのうした数が０かどうかでエラーを表示する
		if(Model_List.Count <=0)
		{
			Debug.Log("ModelPath No Mesh");
		}else
		{
			// lossyScale is world scale; it is left unchanged when the list is empty.
			scale = Model_List[0].transform.lossyScale;
		}
		
	}
}
