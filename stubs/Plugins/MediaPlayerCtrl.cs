// Stand-in for the MediaPlayerCtrl video player plugin: plays a stand-in video file (see
// VideoRecorders.cs) by the clock and shows nothing. After Load it is NOT_READY until the file
// exists, then READY; Play and Pause move between PLAYING and PAUSED, and it is at END once the
// video's length has played (Play then starts it again).
using System;
using System.IO;
using UnityEngine;
using UnityEngine.StandIn;

public class MediaPlayerCtrl : MonoBehaviour
{
	public enum MEDIAPLAYER_STATE { NOT_READY, READY, END, PLAYING, PAUSED }

	public string m_strFileName;
	[NonSerialized] MEDIAPLAYER_STATE state;
	[NonSerialized] float position, length;

	/// <summary>Takes a file:// URL or a path.</summary>
	public void Load(string strFileName)
	{
		m_strFileName = strFileName;
		state = MEDIAPLAYER_STATE.NOT_READY;
		position = 0f;
	}

	public MEDIAPLAYER_STATE GetCurrentState()
	{
		string path = m_strFileName == null ? null : Settings.DevicePath(m_strFileName.Replace("file://", ""));
		if (state == MEDIAPLAYER_STATE.NOT_READY && path != null && File.Exists(path))
		{
			length = Video.Seconds(path);
			state = MEDIAPLAYER_STATE.READY;
		}
		return state;
	}

	public void Play()
	{
		if (GetCurrentState() == MEDIAPLAYER_STATE.NOT_READY) return;
		if (state == MEDIAPLAYER_STATE.END) position = 0f;
		state = MEDIAPLAYER_STATE.PLAYING;
	}

	public void Pause()
	{
		if (state == MEDIAPLAYER_STATE.PLAYING) state = MEDIAPLAYER_STATE.PAUSED;
	}

	void Update()
	{
		if (state != MEDIAPLAYER_STATE.PLAYING) return;
		position += Time.deltaTime;
		if (position >= length) state = MEDIAPLAYER_STATE.END;
	}
}
