using System;
using System.Collections;
using System.IO;
using UnityEngine;

/// <summary>
/// Loads face and item textures from image files on the device.
/// </summary>
public static class FaceTexture
{
    /// <summary>
    /// Reads the image file at path into a texture; LoadImage replaces the given size with the image's own.
    /// </summary>
    public static Texture2D LoadTexure(int width, int height, string path)
    {
        Texture2D texture = new Texture2D(width, height);
        texture.LoadImage(File.ReadAllBytes(path));
        return texture;
    }

    /// <summary>
    /// Loads the image at url (a file:// URL) through WWW, then calls onLoaded with the texture, or
    /// onFailed with the error.
    /// </summary>
    public static IEnumerator LoadTextureFromFilePath(string url, Action<Texture2D> onLoaded, Action<string> onFailed)
    {
        WWW www = new WWW(url);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            onLoaded(www.texture);
        }
        else
        {
            onFailed(www.error);
        }
    }
}
