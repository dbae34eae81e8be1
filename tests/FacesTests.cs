/*
 * Checks how reference info and face offset files are read and written into a head
 * SkinnedMeshRenderer's mesh. The cases cover RenbeToRefInfoImporter over HTTP,
 * RenbeToRefInfoImport parsing, RefInfo with Face loading from persistentDataPath, and
 * GalvorioFace applying a .delta file from Resources. Each case traces the values from the file to
 * the mesh: x is negated, and the large-valued files are divided by 39.37.
 */
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// J02, J06, J07: facial reference info and face files put into the head mesh.
public class FacesTests : StandInTest
{
	/// <summary>
	/// Three vertices with two expressions. The first three rows hold the first expression
	/// (position, then normal), the three "10 10 10" rows hold the second, and the masks select
	/// vertices 0 and 2. Parsing keeps the first expression, so vertex 1 becomes (-4,5,6) with
	/// normal (0,1,0).
	/// </summary>
	const string RefText = "NumFacialVertices: 3\nNumFacialExpressions: 2\n1 2 3 0 0 1\n4 5 6 0 1 0\n7 8 9 1 0 0\n"
		+ "10 10 10 1 1 1\n10 10 10 1 1 1\n10 10 10 1 1 1\nNumVertexMasks: 2\n0\n2\n";

	/// <summary>
	/// Every vertex starts at Vector3.one, so any vertex that gets replaced stands out.
	/// </summary>
	static SkinnedMeshRenderer Head(int vertexCount)
	{
		var smr = new GameObject("Head").AddComponent<SkinnedMeshRenderer>();
		smr.sharedMesh = new Mesh { vertices = Enumerable.Repeat(Vector3.one, vertexCount).ToArray() };
		smr.sharedMesh.normals = new Vector3[vertexCount];
		return smr;
	}

	[Fact]
	public void RefInfoFromHttpReplacesOnlyTheMaskedVerticesWithXNegated()
	{
		SkinnedMeshRenderer smr = Head(3);
		Mesh shared = smr.sharedMesh;
		// The file is served from a loopback server, and the wait ends once vertex 0 is no longer
		// one.
		using (var server = new LoopbackServer())
		{
			server.Files["/42_RefInfo.txt"] = Encoding.UTF8.GetBytes(RefText);
			var importer = smr.gameObject.AddComponent<RenbeToRefInfoImporter>();
			importer.StartCoroutine(importer.ImportFileFromHTTP("http://" + server.Address + "/42_RefInfo.txt"));
			Assert.True(Player.RunUntil(() => smr.sharedMesh.vertices[0] != Vector3.one, 30));
		}
		// Masked vertices 0 and 2 take their file positions with x negated, while vertex 1 keeps
		// one. The old shared mesh is unchanged, so the importer writes into a different mesh.
		Vector3[] v = smr.sharedMesh.vertices;
		Assert.Equal(new Vector3(-1, 2, 3), v[0]);
		Assert.Equal(Vector3.one, v[1]);
		Assert.Equal(new Vector3(-7, 8, 9), v[2]);
		Assert.Equal(new Vector3(1, 0, 0), smr.sharedMesh.normals[2]);
		Assert.Equal(Vector3.one, shared.vertices[0]);
	}

	[Fact]
	public void RefInfoParseKeepsTheFirstExpressionAndTheMasks()
	{
		var import = new RenbeToRefInfoImport();
		import.ImportRefInfo(RefText);
		RenbeToRefInfoImport.MeshStruct info = import.refInfo;
		Assert.Equal(3, info.numOfFacialVtx);
		Assert.Equal(2, info.numOfFacial);
		Assert.Equal(new[] { 0, 2 }, info.vertexMasks);
		Assert.Equal(new Vector3(-4, 5, 6), info.vertices[1]);
		Assert.Equal(new Vector3(0, 1, 0), info.normals[1]);
	}

	[Fact]
	public void RefInfoFaceZeroBecomesTheHeadMeshScaledFromInches()
	{
		// Six header lines are followed by 16 faces, each a number line and then
		// RefInfo.VertexCount rows of "j f 39.37 0 0 1". Vertex j of face f therefore reads back
		// as (-j/39.37, f/39.37, 1) with normal (0,0,1); for example, face 3 vertex 5 is
		// (-5/39.37, 3/39.37, 1).
		var text = new StringBuilder();
		for (int i = 1; i < 7; i++) text.Append("header\n");
		for (int f = 0; f < 16; f++)
		{
			text.Append(f).Append('\n');
			for (int j = 0; j < RefInfo.VertexCount; j++) text.Append(j + " " + f + " 39.37 0 0 1\n");
		}
		File.WriteAllText(Path.Combine(Application.persistentDataPath, "42_RefInfo.txt"), text.ToString());
		SkinnedMeshRenderer smr = Head(RefInfo.VertexCount);
		RefInfo refInfo = smr.gameObject.AddComponent<RefInfo>();
		refInfo.Load("42");
		// SetUserFace copies face 0 into the head, so vertex 958 becomes (-958/39.37, 0, 1).
		smr.gameObject.AddComponent<Face>().SetUserFace();
		Assert.Equal(new Vector3(-958 / 39.37f, 0, 1), smr.sharedMesh.vertices[958]);
		Assert.Equal(new Vector3(-5 / 39.37f, 3 / 39.37f, 1), refInfo.GetVertex(3)[5]);
		Assert.Equal(new Vector3(0, 0, 1), refInfo.GetNormal(15)[0]);
	}

	[Fact]
	public void GalvorioOffsetsFromTheDeltaFileAreAddedToTheHeadMesh()
	{
		var text = new StringBuilder();
		// Every line is "j 39.37 78.74". On a mesh of ones, vertex 0 ends at (1,-1,2), and vertex
		// 8071's x ends at 1 - 8071/39.37.
		for (int j = 0; j < VertexOffset.VertexCount; j++) text.Append(j + " 39.37 78.74\n");
		Directory.CreateDirectory(Path.Combine(Application.dataPath, "Resources"));
		File.WriteAllText(Path.Combine(Application.dataPath, "Resources/7.delta"), text.ToString());
		SkinnedMeshRenderer smr = Head(VertexOffset.VertexCount);
		smr.gameObject.AddComponent<VertexOffset>();
		smr.gameObject.AddComponent<GalvorioFace>();
		// avatarId 7 matches the Resources/7.delta file, and a frame runs so that the components
		// start before SetUserFace.
		smr.gameObject.AddComponent<ShowOffset>().avatarId = "7";
		Player.Frame();
		smr.GetComponent<GalvorioFace>().SetUserFace();
		Vector3[] v = smr.sharedMesh.vertices;
		Assert.Equal(new Vector3(1, -1, 2), v[0]);
		Assert.Equal(new Vector3(1 - 8071 / 39.37f, -1, 2), v[8071]);
	}
}
