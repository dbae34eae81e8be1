using UnityEngine;

/// <summary>
/// The single-scene version's logger: log and error go to the engine's log.
/// </summary>
public static class msg
{
	public static void log(string text)
	{
		Debug.Log(text);
	}

	public static void error(string text)
	{
		Debug.LogError(text);
	}
}
