/*
 * Caches text in PlayerPrefs under a name, with its version stored under the name plus a suffix.
 * Loading returns the text only when the stored version equals the one asked for; otherwise it
 * returns an empty string.
 */
using System;
using UnityEngine;


namespace MiroMex.Utils
{
    public class TxtFileCache
    {

        private const String VER_EXTENSION = "_ver";

        public static string loadFromCache(string name, int ver)
	    {
	        int oldVer = PlayerPrefs.GetInt(name + VER_EXTENSION, 0);

	        if (oldVer == ver) 
	        {
	            return  PlayerPrefs.GetString(name, String.Empty);
	        } 

	        return String.Empty;
	    }

	    public static void saveToCache(string name, string text, int ver)
	    {
	        PlayerPrefs.SetInt(name + VER_EXTENSION, ver);

	        PlayerPrefs.SetString(name, text);

	        PlayerPrefs.Save ();
	    }

    }
}
