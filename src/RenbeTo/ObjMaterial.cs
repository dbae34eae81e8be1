using UnityEngine;

namespace RenbeTo
{
	/// <summary>
	/// A material as the OBJ export writes it to the .mtl file: its valid name and its texture, if
	/// any.
	/// </summary>
	public class ObjMaterial
	{
		public string name;
		public Texture texture;
	}

	public partial class ObjExporter
	{
		/// <summary>
		/// Kept inside ObjExporter, since Util elsewhere names Android.Util for the files that import
		/// both RenbeTo and Android.
		/// </summary>
		private static class Util
		{
			/// <summary>
			/// A name usable as one OBJ/MTL token and as a file name: white space and the
			/// characters file systems refuse become '_', so "Skin (Instance)" gives
			/// "Skin_(Instance)".
			/// </summary>
			public static string MakeValid(string name)
			{
				char[] chars = name.Trim().ToCharArray();
				for (int i = 0; i < chars.Length; i++)
				{
					if (char.IsWhiteSpace(chars[i]) || "/\\:*?\"<>|".IndexOf(chars[i]) >= 0)
						chars[i] = '_';
				}
				return new string(chars);
			}
		}
	}
}
