using System.IO;
using Android;
using UnityEngine.StandIn;
using Xunit;

// The bridge J29 and J44 stand on: Android.Galvorio and Android.Util over the device stand-in.
public class ThreeDFilesTests : StandInTest
{
	[Fact]
	public void APackedFileUnpacksToItsFolderSexAndSource()
	{
		string src = Path.Combine(Util.GetFilesPath(), "src");
		Directory.CreateDirectory(Path.Combine(src, "seg3DHead"));
		File.WriteAllText(Path.Combine(src, "seg3DHead", "head.obj"), "v 0 1 0\n");
		Galvorio.Pack(src, 0, 2, "/sdcard/DCIM/3D/me.3d");

		TDFile found = Galvorio.GetTDFiles()[0];
		Assert.Equal("me.3d", found.GetFilename());
		string dest = Path.Combine(Util.GetFilesPath(), found.GetId().ToString());
		Assert.Equal(0, Galvorio.Unpack(found.GetPath(), dest));
		Assert.Equal("v 0 1 0\n", File.ReadAllText(Path.Combine(dest, "seg3DHead", "head.obj")));
		Assert.Equal(2, Galvorio.GetSource(found.GetPath()));
		Assert.Equal(-1, Galvorio.GetGalvorioHairId(found.GetPath()));
	}
}
