/*
 * Tracks a named version and code string against a saved baseline. set_code flags a change when
 * the code differs from the baseline, change commits the current values as the new baseline, and
 * cancel restores the baseline. log holds a display line that marks unsaved changes.
 */
using UnityEngine;

[System.Serializable]
public class Version  {
	public float old_ver;
	public string old_code;
	public int[] edit_id;

	public string Name;
	public eChangeCollation changed;
	public float ver;
	public string code;
	public string log;
	
	public Version () {
		Name = string.Empty;
		changed = eChangeCollation.none;
		ver = 1;
		code = string.Empty;
		log = "Null";
	}
	
	
	/// <summary>
	/// 更新log(log不可存在save檔中)
	/// </summary>
	public void fix_log ()
	{
		// For a changed entry named "Body" at version 2, this gives "*Body - Ver:2".
		log = (changed == eChangeCollation.none ? " " : "*") + Name + " - Ver:" + ver;
	}
	
	public void set_code ( string in_code)
	{
		code = in_code;
		// Once a change is flagged, any state other than none is kept; setting the code back to
		// the baseline clears it.
		changed = in_code == old_code ? eChangeCollation.none : (changed == eChangeCollation.none ? eChangeCollation.update : changed);
		fix_log ();
	}
	
	public void change ()
	{
		old_ver = ver;
		old_code = code;
		changed = eChangeCollation.none;
		log = " " + Name + " - Ver:" + ver;
	}
	public void cancel ()
	{
		ver = old_ver;
		code = old_code;
		changed = eChangeCollation.none;
		log = " " + Name + " - Ver:" + ver;
	}
}
