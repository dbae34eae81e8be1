using System.Collections;
using UnityEngine;

/// <summary>
/// Downloads a url's bytes on its owner's coroutines and gives up after a time limit. GetData holds
/// the bytes of the latest request only, or null when it failed or ran out of time.
/// </summary>
public class Loader
{
	private MonoBehaviour owner;
	private byte[] data;

	public Loader(MonoBehaviour owner)
	{
		this.owner = owner;
	}

	public Coroutine LoadWithTimeout(float seconds, string url)
	{
		return owner.StartCoroutine(Load(seconds, url));
	}

	IEnumerator Load(float seconds, string url)
	{
		data = null;
		WWW www = new WWW(url);
		float end = Time.time + seconds;
		while (!www.isDone && Time.time < end)
			yield return null;
		if (www.isDone && string.IsNullOrEmpty(www.error))
			data = www.bytes;
		www.Dispose();
	}

	public byte[] GetData()
	{
		return data;
	}
}
