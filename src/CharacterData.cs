/*
 * Base fields of a character with starter defaults. ToString writes them as the JSON text that
 * Character's JSON constructor reads back.
 */
using UnityEngine;
 

public class CharacterData  : MonoBehaviour
{
	public static int GENDER_FEMALE = 0;
	public static int GENDER_MALE = 1;

	public bool isSave =false;
	public int gender = GENDER_FEMALE;
	public int emote = 0;
    public string face = "";
    public string action = "M_F_0000";
	public Color32 color = Color.white;
    public string hair = "H_Q3_F_Hr_5000";
    public string accessories = "B_Q3_F_Acc_0000";
    public string body = "A_Q3_F_S_3002";
    
    public Texture2D icon;
    public string iconfile = "";
    public string id = "";
	public GameObject charButton;
	public override string ToString(){
		// emote and gender are written as quoted strings, which the reader parses back into
		// numbers. bcolor is written as an array of four numbers.
		string _CharacterDataString =  "{\"face\":\""+ face+ 
				 "\",\"emote\":\""+ emote+
				 "\",\"action\":\""+ action+
				 "\",\"bcolor\":[" + color.r+","+color.g+","+color.b+","+color.a +"],"+
				 "\"hair\":\""+ hair+
				 "\",\"accessories\":\""+accessories+
				 "\",\"body\":\""+ body+
				 "\",\"iconfile\":\""+iconfile+
				 "\",\"gender\":\""+gender+
				 "\",\"id\":\""+id +
				 "\"}";
		
		print("_CharacterDataString:"+_CharacterDataString);
		return _CharacterDataString;
	}
}
