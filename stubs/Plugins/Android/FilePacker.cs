// Device stand-in: the 3D file packer (co.renbeto.paipai_galvorio.FilePacker). A 3D file here is a
// zip of a character's folder plus an entry ".3dfile" holding "sex source hairId", so unpack gives
// back the folder, sex and source that pack was given. morphHair fits a hair OBJ to a head by moving
// it as far as the head's centre lies from the standard head's.
using System;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using UnityEngine.StandIn;

namespace co.renbeto.paipai_galvorio
{
	public static class FilePacker
	{
		const string Meta = ".3dfile";

		/// <summary>Packs srcDir into dest; a 3D file packed over keeps its hair id.</summary>
		public static void pack(string srcDir, int sex, int source, string dest)
		{
			StandInPack(srcDir, sex, source, getGalvorioHairId(dest), dest);
		}

		/// <summary>What the device's scanner does: a new 3D file from a folder, with its hair id.</summary>
		public static void StandInPack(string srcDir, int sex, int source, int hairId, string dest)
		{
			srcDir = Settings.DevicePath(srcDir);
			dest = Settings.DevicePath(dest);
			var ms = new MemoryStream();
			using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
			{
				foreach (string file in Directory.GetFiles(srcDir, "*", SearchOption.AllDirectories))
					using (Stream to = zip.CreateEntry(file.Substring(srcDir.TrimEnd('/').Length + 1)).Open())
					using (Stream from = File.OpenRead(file)) from.CopyTo(to);
				byte[] meta = Encoding.ASCII.GetBytes(sex + " " + source + " " + hairId);
				using (Stream to = zip.CreateEntry(Meta).Open()) to.Write(meta, 0, meta.Length);
			}
			Directory.CreateDirectory(Path.GetDirectoryName(dest));
			File.WriteAllBytes(dest, ms.ToArray());
		}

		/// <summary>Unpacks src into destDir and returns its sex, or -1 when src is no 3D file.</summary>
		public static int unpack(string src, string destDir)
		{
			destDir = Settings.DevicePath(destDir);
			return Read(src, zip =>
			{
				foreach (ZipArchiveEntry entry in zip.Entries.Where(e => e.FullName != Meta && e.Name.Length > 0))
				{
					string file = Path.Combine(destDir, entry.FullName);
					Directory.CreateDirectory(Path.GetDirectoryName(file));
					using (Stream from = entry.Open(), to = File.Create(file)) from.CopyTo(to);
				}
				return MetaOf(zip)[0];
			});
		}

		public static int getSex(string target) { return Read(target, zip => MetaOf(zip)[0]); }
		public static int getSource(string target) { return Read(target, zip => MetaOf(zip)[1]); }
		public static int getGalvorioHairId(string target) { return Read(target, zip => MetaOf(zip)[2]); }

		public static void hairDeformationTest2() { Device.Show("hair deformation test"); }

		public static bool morphHair(string hairSrc, string stdHead, string head, string markers, string hairDest)
		{
			string[] inputs = new[] { hairSrc, stdHead, head, markers }.Select(Settings.DevicePath).ToArray();
			if (!inputs.All(File.Exists)) return false;
			double[] from = Centre(inputs[1]), to = Centre(inputs[2]);
			var lines = File.ReadAllLines(inputs[0]).Select(line =>
			{
				double[] v = Vertex(line);
				if (v == null) return line;
				return string.Format(CultureInfo.InvariantCulture, "v {0} {1} {2}", v[0] + to[0] - from[0], v[1] + to[1] - from[1], v[2] + to[2] - from[2]);
			});
			hairDest = Settings.DevicePath(hairDest);
			Directory.CreateDirectory(Path.GetDirectoryName(hairDest));
			File.WriteAllLines(hairDest, lines.ToArray());
			return true;
		}

		/// <summary>The 3D file's preview picture (its entry thumbnail.jpg), or null.</summary>
		internal static byte[] Thumbnail(string path)
		{
			return Read(path, zip =>
			{
				ZipArchiveEntry entry = zip.GetEntry("thumbnail.jpg");
				if (entry == null) return null;
				var ms = new MemoryStream();
				using (Stream s = entry.Open()) s.CopyTo(ms);
				return ms.ToArray();
			}, null);
		}

		static T Read<T>(string path, Func<ZipArchive, T> read, T fallback)
		{
			path = Settings.DevicePath(path);
			if (!File.Exists(path)) return fallback;
			try
			{
				using (var zip = new ZipArchive(File.OpenRead(path), ZipArchiveMode.Read)) return read(zip);
			}
			catch (InvalidDataException) { return fallback; }
		}
		static int Read(string path, Func<ZipArchive, int> read) { return Read(path, read, -1); }

		static int[] MetaOf(ZipArchive zip)
		{
			ZipArchiveEntry entry = zip.GetEntry(Meta);
			if (entry == null) return new[] { -1, -1, -1 };
			using (var reader = new StreamReader(entry.Open())) return reader.ReadToEnd().Split(' ').Select(int.Parse).ToArray();
		}

		static double[] Vertex(string line)
		{
			string[] parts = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length < 4 || parts[0] != "v") return null;
			return parts.Skip(1).Take(3).Select(p => double.Parse(p, CultureInfo.InvariantCulture)).ToArray();
		}

		static double[] Centre(string obj)
		{
			var vs = File.ReadAllLines(obj).Select(Vertex).Where(v => v != null).ToList();
			if (vs.Count == 0) return new double[3];
			return Enumerable.Range(0, 3).Select(i => vs.Average(v => v[i])).ToArray();
		}
	}
}
