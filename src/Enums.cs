/// <summary>
/// Change state of a versioned record: none once saved or cancelled, update after an edit.
/// </summary>
public enum eChangeCollation
{
	none,
	update
}

/// <summary>
/// The columns of the style files: index.txt (id, img, price, img_ver, icon_ver, status) and
/// style_&lt;id&gt;.txt (ver, id, name, about, kind, gender, status).
/// </summary>
public enum eStyleCollation
{
	ver,
	id,
	name,
	about,
	kind,
	gender,
	status,
	img,
	price,
	img_ver,
	icon_ver
}

/// <summary>
/// Kind of an item: none, suit, hair and acc index the four kind slots (AvatarTools.obj_name_arr,
/// wear_id_list). sex is the column of Items data that holds the gender.
/// </summary>
public enum eItemCollation
{
	none,
	suit,
	hair,
	acc,
	sex = Items.ItemIndex_Gender
}

/// <summary>
/// Gender of an item or character (the gender numbers of the style files and CharacterData).
/// </summary>
public enum eGenderType
{
	girl,
	boy,
	both
}

/// <summary>
/// The status number of a style or item in the style files; no status is read by name.
/// </summary>
public enum eItemStatusType
{
}

/// <summary>
/// How Pref_RecordButton records the screen: the iVid recorder on its camera, or ReplayKit.
/// </summary>
public enum Record_kind
{
	iVid,
	ReplayKit
}
