/*
 * Small file helpers: they build the persistent save folder path, read a file line by line, check
 * whether a file exists, write it with overwrite or append, create a missing parent folder, and
 * convert text to UTF-8 bytes.
 */
using UnityEngine;
using System.IO;
using System.Text;

public class TextIO : MonoBehaviour
{
	public TextIO ()
	{}
		
	public static string SaveFolder ()
	{
		string _TheFile = Application.persistentDataPath + "/";

		print ("Save Folder:" + _TheFile);

		return _TheFile;
	}
	
	public static string Load(string p_fileName)
	{
		string _content = string.Empty;
		StreamReader reader = new StreamReader(p_fileName, System.Text.Encoding.Default);
		using (reader)
		{		
			string _line;
			while ((_line = reader.ReadLine()) != null){
				// Every line, the last included, gets "\n", so content reads back with a trailing
				// newline even if the file had none.
				_content += _line + "\n";
			}
			reader.Close();
			
			if (_content != null)
				return _content;
		}	
		
		return null;
	}
	
	public static bool Exist(string p_fileName)
	{
		if (File.Exists(p_fileName))
		{
		 	return true;
		}
		
		return false;
	}
	
	public static bool Write (string p_fileName, string p_data, bool p_override)
	{
		if (File.Exists(p_fileName))
		{
			if (p_override)
			{
				File.Delete(p_fileName);
			}
			else
			{
				// Append mode reads the old text and rewrites the whole file with the new data
				// after it.
				string _oldData = Load(p_fileName);
				p_data = ( _oldData + p_data);
				File.Delete(p_fileName);
			}
		}
		else
		{
			// The parent folder is created only when the file does not exist yet.
			string _path = haveFolder (p_fileName);
			if (_path != null)
				CreateFolder (_path);
		}

		StreamWriter _writer = File.CreateText(p_fileName);
		// WriteLine adds a line terminator after the data.
		_writer.WriteLine(p_data);
		_writer.Close();
		
		return File.Exists(p_fileName);
	}

	public static bool CreateFolder (string p_path)
	{
		if (p_path.Length < 1)
			return false;

		if (!Directory.Exists (p_path))
			Directory.CreateDirectory (p_path);

		return true;
	}

	public static string haveFolder (string p_fileName)
	{
		string[] strs = p_fileName.Split ('/');
		if (strs.Length < 1)
			return null;

		string path = string.Empty;
		// All segments but the last are kept, so "a/b/c.txt" gives "a/b/", and a name with no
		// slash gives an empty string, which CreateFolder rejects.
		for (int i = 0 ; i < strs.Length - 1 ; i ++) {
			path += strs[i] + "/";
		}


		return path;
	}

	public static byte[] StrinfToByte (string p_name)
	{
		byte[] bytes;

		UTF8Encoding encoding = new UTF8Encoding ();
		bytes = encoding.GetBytes (p_name);

		return bytes;
	}

}
