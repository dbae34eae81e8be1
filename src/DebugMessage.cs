/*
 * Shows debug text on a TextMesh, the Unity console, or both, as kind selects. Log and error go
 * through the static instance, so Awake must run first. While text is shown, dragging with the
 * left mouse moves it, and holding for about five seconds clears it.
 */
using UnityEngine;

public class DebugMessage : MonoBehaviour
{
	public show_kind kind;
	public bool error_only;
	public TextMesh messageText;
	public Camera mainCamera;
	public static DebugMessage instance;

	public static void Log(string in_msg)
	{
		// error_only silences Log only; error still prints.
		if(instance.error_only)return;
		if(instance.kind >= show_kind.GRAPHIC)instance.messageText.text += "\n" + in_msg;
		if(instance.kind == show_kind.EDITOR_LOG || instance.kind == show_kind.BOTH)Debug.Log(in_msg);
	}

	public static void error(string in_msg)
	{
		if(instance.kind >= show_kind.GRAPHIC)instance.messageText.text += "\n█error█" + in_msg;
		if(instance.kind == show_kind.EDITOR_LOG || instance.kind == show_kind.BOTH) Debug.LogError(in_msg);
	}

	void Awake()
	{
		instance = this;
		messageText.text = string.Empty;
		start_pos = transform.localPosition;
	}

	Vector3 start_pos, pos = new Vector3();
	bool mouse_down = false;
	float clear_time;
	void Update()
	{
		if(kind != show_kind.OFF && messageText.text != string.Empty)
		{
			if(Input.GetMouseButtonDown(0))
			{
				mouse_down = true;
				pos = mainCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));
				// Each new press restarts the five-second hold countdown.
				clear_time = 5;
			}
			if(Input.GetMouseButtonUp(0)) mouse_down = false;

			if(mouse_down)
			{
				Vector3 new_pos = mainCamera.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));

				messageText.gameObject.transform.position += new_pos - pos;
				pos = new_pos;

				int tm = (int)clear_time;
				clear_time -= Time.deltaTime;
				// This fires once as clear_time crosses each whole second from 3 down. For
				// example, 3.01 to 2.99 gives tm 3 and floor 2, logging "clear msg 3"; 0.01 to
				// -0.01 clears the text.
				if(tm <= 3 && tm != Mathf.Floor(clear_time))
				{
					DebugMessage.Log("clear msg " + tm);
					if(tm <= 0)
					{
						messageText.text = string.Empty;
						mouse_down = false;
						transform.localPosition = start_pos; //reset position
					}
				}
			}
		}
	}
}
