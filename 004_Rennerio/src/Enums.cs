/// <summary>
/// Change state of a versioned record: none once saved or cancelled, update after an edit.
/// </summary>
public enum eChangeCollation
{
	none,
	update
}
