/*
 * Static wrappers that pass a format string and its arguments to Unity's formatted debug, warning
 * and error logging.
 */
using UnityEngine;

public class Logger {
	public static void debug(string text, params object[] args) {
		Debug.LogFormat(text, args);
	}
	public static void warning(string text, params object[] args) {
		Debug.LogWarningFormat(text, args);
	}
	public static void error(string text, params object[] args) {
		Debug.LogErrorFormat(text, args);
	}
}
