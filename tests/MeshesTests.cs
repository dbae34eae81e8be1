/*
 * Covers mesh tools on small hand-built meshes: vertex count logging, OBJ export and import,
 * stitching of clothing and hair, submesh combining, facial morphs, blend-shape buttons, bone
 * listing, attaching models to bones, and prop buttons. Triangle and Child build the meshes and
 * hierarchies. Most components do their work in their first frames, so each test sets public
 * fields, runs frames and then reads the result.
 */
using System.IO;
using System.Linq;
using RenbeTo;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// J03, J04, J05, J08, J09, J10: mesh info, OBJ files, stitching, facial morphs, bones and props.
public class MeshesTests : StandInTest
{
	/// <summary>
	/// Normals and uv always match the vertex count, so the exporter writes complete v/vt/vn
	/// corners.
	/// </summary>
	static Mesh Triangle(params Vector3[] v)
	{
		return new Mesh { name = "Tri", vertices = v, normals = new Vector3[3], uv = new Vector2[3], triangles = new[] { 0, 1, 2 } };
	}

	/// <summary>
	/// SetParent with false keeps local values, so under an untransformed parent a later position
	/// is also the world position.
	/// </summary>
	static Transform Child(Transform parent, string name)
	{
		var t = new GameObject(name).transform;
		t.SetParent(parent, false);
		return t;
	}

	[Fact]
	public void MeshInfoLogsTheFilterMeshElseTheSkinnedMesh()
	{
		// Logs holds exactly two lines in creation order: the MeshFilter's 4 vertices, then the
		// SkinnedMeshRenderer's 3.
		var filtered = new GameObject("a");
		filtered.AddComponent<MeshFilter>().sharedMesh = new Mesh { vertices = new Vector3[4] };
		filtered.AddComponent<RenbeToMeshInfo>();
		var skinned = new GameObject("b");
		skinned.AddComponent<SkinnedMeshRenderer>().sharedMesh = new Mesh { vertices = new Vector3[3] };
		skinned.AddComponent<RenbeToMeshInfo>();
		Assert.Equal(new[] { "Log: Vertex count:4", "Log: Vertex count:3" }, Logs);
	}

	[Fact]
	public void ObjExportMirrorsXReversesWindingAndOffsetsTheNextMesh()
	{
		// The material's name contains a space, which comes out as Skin_Tone in usemtl, newmtl and
		// the texture file name.
		var skin = new Material(Shader.Find("Standard")) { name = "Skin Tone", mainTexture = new Texture2D(2, 2) };
		var root = new GameObject("avatar");
		Transform plane = Child(root.transform, "plane");
		// The plane's world offset is applied before mirroring: local x 1 becomes world 2 and is
		// written as -2.
		plane.position = new Vector3(1, 0, 0);
		plane.gameObject.AddComponent<MeshFilter>().sharedMesh = new Mesh
		{
			name = "Quad", vertices = new[] { new Vector3(1, 0, 0), new Vector3(1, 1, 0), new Vector3(2, 1, 0), new Vector3(2, 0, 0) },
			normals = new Vector3[4], uv = new Vector2[4], triangles = new[] { 0, 1, 2, 0, 2, 3 },
		};
		plane.gameObject.AddComponent<MeshRenderer>().sharedMaterials = new[] { skin };
		// A mesh without uv: its corners are v//vn, and the next mesh's vt indices count only the uv written.
		GameObject bare = Child(root.transform, "bare").gameObject;
		bare.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = "Bare", vertices = new[] { new Vector3(1, 0, 0), new Vector3(1, 1, 0), new Vector3(2, 0, 0) }, normals = new Vector3[3], triangles = new[] { 0, 1, 2 } };
		bare.AddComponent<MeshRenderer>().sharedMaterials = new[] { skin };
		var face = Child(root.transform, "face").gameObject.AddComponent<SkinnedMeshRenderer>();
		face.sharedMesh = Triangle(new Vector3(1, 0, 0), new Vector3(1, 1, 0), new Vector3(2, 0, 0));
		// At weight 50 on a frame of weight 100, half the (0,2,0) delta is baked in, so face
		// vertex 0 moves from (1,0,0) to (1,1,0) and is written as "v -1 1 0".
		face.sharedMesh.AddBlendShapeFrame("smile", 100, new[] { new Vector3(0, 2, 0), Vector3.zero, Vector3.zero }, new Vector3[3], null);
		face.SetBlendShapeWeight(0, 50);
		face.sharedMaterials = new[] { skin };

		string folder = Application.persistentDataPath;
		ObjExporter.exportMesh(root, folder, "avatar");
		string[] obj = File.ReadAllLines(Path.Combine(folder, "avatar.obj"));
		Assert.Equal("mtllib avatar.mtl", obj[0]);
		// The first eight positions are the plane's 4, the bare mesh's 3, and then the face's
		// first vertex with the blend already applied.
		Assert.Equal(new[] { "v -2 0 0", "v -2 1 0", "v -3 1 0", "v -3 0 0", "v -1 0 0", "v -1 1 0", "v -2 0 0", "v -1 1 0" }, obj.Where(l => l.StartsWith("v ")).Take(8));
		// Each face swaps its first two corners, reversing the winding after x is mirrored.
		// Indices are 1-based and continue across meshes, so the bare mesh uses v 5-7 and the face
		// uses v 8-10, while the face's vt starts at 5.
		Assert.Equal(new[] { "f 2/2/2 1/1/1 3/3/3", "f 3/3/3 1/1/1 4/4/4", "f 6//6 5//5 7//7", "f 9/6/9 8/5/8 10/7/10" }, obj.Where(l => l.StartsWith("f ")));
		// Each of the three meshes writes its own usemtl, but the .mtl declares the material once,
		// and its texture is saved as a JPEG that loads.
		Assert.Equal(3, obj.Count(l => l == "usemtl Skin_Tone"));
		string mtl = File.ReadAllText(Path.Combine(folder, "avatar.mtl"));
		Assert.Single(mtl.Split('\n'), l => l == "newmtl Skin_Tone");
		Assert.Contains("map_Kd Skin_Tone.jpg", mtl);
		Assert.True(new Texture2D(1, 1).LoadImage(File.ReadAllBytes(Path.Combine(folder, "Skin_Tone.jpg"))));
	}

	[Fact]
	public void ObjLoaderReadsAnExportedMeshBackAsItWas()
	{
		// The object is named Cylinder_01 and exported under that name for the loader to read
		// back.
		var source = new GameObject("Cylinder_01");
		Mesh original = Triangle(new Vector3(1, 0, 0), new Vector3(1, 1, 0), new Vector3(2, 0, 5));
		original.normals = new[] { Vector3.back, Vector3.back, Vector3.right };
		original.uv = new[] { new Vector2(0, 0), new Vector2(0, 1), new Vector2(1, 0) };
		source.AddComponent<MeshFilter>().sharedMesh = original;
		source.AddComponent<MeshRenderer>().sharedMaterials = new[] { new Material(Shader.Find("Standard")) { name = "m" } };
		ObjExporter.exportMesh(source, Application.persistentDataPath, "Cylinder_01");

		var loader = new GameObject("loader").AddComponent<ObjLoader>();
		loader.cyIndex = 2;
		Player.Frame();
		Mesh mesh = loader.GetComponent<MeshFilter>().sharedMesh;
		Assert.NotNull(loader.GetComponent<MeshRenderer>());
		// Each triangle corner comes back with its position, normal and uv, in the same winding.
		Assert.Equal(original.triangles.Select(i => original.vertices[i]), mesh.triangles.Select(i => mesh.vertices[i]));
		Assert.Equal(original.triangles.Select(i => original.normals[i]), mesh.triangles.Select(i => mesh.normals[i]));
		Assert.Equal(original.triangles.Select(i => original.uv[i]), mesh.triangles.Select(i => mesh.uv[i]));
	}

	[Fact]
	public void CharacterStitchRebindsClothingToTheAvatarBonesAndHangsHairOnTheHead()
	{
		var avatar = new GameObject("avatar");
		Transform hips = Child(avatar.transform, "Hips");
		Transform head = Child(Child(hips, "Spine"), "Head");
		head.position = new Vector3(0, 1.6f, 0);

		// The layout strings give each path and an optional component. The clothing's bones point
		// into its own Hips copy, which the stitch has to replace with the avatar's bones.
		GameObject clothing = Assets.Prefab("clothes", new[] { "A_Q3_F_S_0003_0: SkinnedMeshRenderer", "A_Q3_F_S_0003_0/Trim: SkinnedMeshRenderer", "Hips/Spine" });
		var shirt = clothing.GetComponentInChildren<SkinnedMeshRenderer>(true);
		Transform clothHips = clothing.transform.Find("Hips");
		shirt.bones = new[] { clothHips, clothHips.Find("Spine") };
		shirt.sharedMesh = Triangle(Vector3.zero, Vector3.up, Vector3.right);
		var trim = clothing.transform.Find("A_Q3_F_S_0003_0/Trim").GetComponent<SkinnedMeshRenderer>();
		trim.bones = new[] { clothHips };
		trim.sharedMesh = Triangle(Vector3.zero, Vector3.up, Vector3.left);
		GameObject hair = Assets.Prefab("hair", new[] { "Hips/Spine/Hair: MeshRenderer" });

		var stitch = new GameObject("stitch").AddComponent<CharacterStitch>();
		stitch.clothing = clothing;
		stitch.hair = hair;
		stitch.avatar = avatar;
		stitch.bones = hips;
		Player.Frame();

		var worn = avatar.transform.Find("A_Q3_F_S_0003_0").GetComponent<SkinnedMeshRenderer>();
		// The worn piece keeps the source mesh and maps each bone by name onto the avatar's Hips
		// and Spine.
		Assert.Equal(new[] { hips, hips.Find("Spine") }, worn.bones);
		Assert.Same(shirt.sharedMesh, worn.sharedMesh);
		// A second renderer in the piece is worn too, on its own object.
		var wornTrim = worn.transform.Find("Trim").GetComponent<SkinnedMeshRenderer>();
		Assert.Equal(new[] { hips }, wornTrim.bones);
		Assert.Same(trim.sharedMesh, wornTrim.sharedMesh);
		// No clone of the clothing prefab is left in the scene after stitching.
		Assert.Null(GameObject.Find("clothes(Clone)"));
		Transform hairNode = head.Find("Hair");
		// Although the head sits at y 1.6, the hair ends rotated 180 degrees about z and at the
		// world origin.
		Assert.Equal(180f, hairNode.eulerAngles.z, 3);
		Assert.Equal(Vector3.zero, hairNode.position);
	}

	[Fact]
	public void CharacterCustomizationCombinesEachSourceSubmeshWithItsMaterial()
	{
		var source = new GameObject("source");
		foreach (string part in new[] { "Top", "Shoes" })
		{
			var smr = Child(source.transform, part).gameObject.AddComponent<SkinnedMeshRenderer>();
			smr.sharedMesh = Triangle(Vector3.zero, Vector3.up, Vector3.right);
			smr.sharedMaterials = new[] { new Material(Shader.Find("Standard")) { name = part } };
		}
		// The top has a lining: a second submesh with its own material.
		var top = source.transform.Find("Top").GetComponent<SkinnedMeshRenderer>();
		// Top now has two submeshes over the same three vertices, the second with its winding
		// reversed.
		top.sharedMesh.subMeshCount = 2;
		top.sharedMesh.SetTriangles(new[] { 2, 1, 0 }, 1);
		top.sharedMaterials = new[] { top.sharedMaterial, new Material(Shader.Find("Standard")) { name = "Lining" } };
		var custom = new GameObject("custom").AddComponent<CharacterCustomization>();
		custom.source = source.transform;
		custom.target = new GameObject("target").transform;
		Player.Frame();

		var combined = custom.target.GetComponent<SkinnedMeshRenderer>();
		// Each source submesh gets its own copied vertices: Top twice (0-2 and 3-5) and Shoes once
		// (6-8), giving 9 vertices and 3 submeshes.
		Assert.Equal(9, combined.sharedMesh.vertexCount);
		Assert.Equal(3, combined.sharedMesh.subMeshCount);
		// The lining's reversed 2,1,0 is offset by 3 to 5,4,3; the materials come out as instances
		// in the same order.
		Assert.Equal(new[] { 5, 4, 3 }, combined.sharedMesh.GetTriangles(1));
		Assert.Equal(new[] { 6, 7, 8 }, combined.sharedMesh.GetTriangles(2));
		Assert.Equal(new[] { "Top (Instance)", "Lining (Instance)", "Shoes (Instance)" }, combined.sharedMaterials.Select(m => m.name));
	}

	[Fact]
	public void FacialAnimMorphsTowardTheTargetByTheElapsedTime()
	{
		var face = new GameObject("face");
		Mesh origin = Triangle(Vector3.zero, Vector3.up, Vector3.right);
		face.AddComponent<SkinnedMeshRenderer>().sharedMesh = origin;
		var anim = face.AddComponent<FacialAnim>();
		anim.targetMesh = new GameObject("target").AddComponent<MeshFilter>();
		anim.targetMesh.sharedMesh = Triangle(new Vector3(3, 0, 0), Vector3.up, Vector3.right);
		// After three frames vertex 0 is at x 0.3, a tenth of the way to 3. Unchanged vertices
		// stay where they were, and origin still holds 0, so the morph works on a copy.
		Player.Frames(3);
		Vector3[] v = face.GetComponent<SkinnedMeshRenderer>().sharedMesh.vertices;
		Assert.Equal(new Vector3(0.3f, 0, 0), v[0]);
		Assert.Equal(Vector3.up, v[1]);
		Assert.Equal(Vector3.zero, origin.vertices[0]);
	}

	[Fact]
	public void ChangeFacialMovesTheMaskedVerticesAndChangeMeshSwapsInTheModel()
	{
		var smr = new GameObject("face").AddComponent<SkinnedMeshRenderer>();
		smr.sharedMesh = Triangle(Vector3.zero, Vector3.one, Vector3.right);
		var facial = new GameObject("facial").AddComponent<RenbeToChangeFacial>();
		facial.srcMesh = smr;
		Player.Frame();
		// Four frames after ChangeToSmileFacial, vertex 0 has moved to y 0.1 while vertex 1 stays
		// at one, since only the masked vertices move.
		facial.ChangeToSmileFacial();
		Player.Frames(4);
		Vector3[] v = smr.sharedMesh.vertices;
		Assert.Equal(new Vector3(0, 0.1f, 0), v[0]);
		Assert.Equal(Vector3.one, v[1]);

		// A SkinnedMeshRenderer with no mesh gets the Face_BigSmile mesh in its first frame.
		var head = new GameObject("head");
		head.AddComponent<SkinnedMeshRenderer>();
		head.AddComponent<RenbeToChangeMesh>();
		Player.Frame();
		Assert.Equal("Face_BigSmile", head.GetComponent<SkinnedMeshRenderer>().sharedMesh.name);
	}

	[Fact]
	public void BonesAreListedAndModelsAttachToTheNamedBone()
	{
		var body = new GameObject("body");
		Transform hips = Child(body.transform, "Hips");
		Transform hand = Child(hips, "RightHand");
		hand.position = new Vector3(0.5f, 1, 0);
		var smr = body.AddComponent<SkinnedMeshRenderer>();
		smr.bones = new[] { hips, hand };
		body.AddComponent<GetBoneInfo>();
		var sword = new GameObject("sword").transform;
		sword.rotation = Quaternion.Euler(0, 90, 0);
		var attach = body.AddComponent<RenbeToAttachToNode>();
		attach.attachModel = sword;
		attach.nodeName = "RightHand";
		var missing = body.AddComponent<RenbeToAttachToNode>();
		missing.attachModel = new GameObject("hat").transform;
		missing.nodeName = "Tail";
		Player.Frame();
		// Bones are logged in the renderer's bones order, then the missing Tail is reported; the
		// sword is parented to the hand, moved to its position, and keeps its world y rotation of
		// 90.
		Assert.Equal(new[] { "Log: skin bone name: Hips", "Log: skin bone name: RightHand", "Log: There is no node named: Tail" }, Logs);
		Assert.Same(hand, sword.parent);
		Assert.Equal(hand.position, sword.position);
		Assert.Equal(90f, sword.eulerAngles.y, 3);
	}

	internal static UnityEngine.UI.Button Button(Transform panel, string name)
	{
		return Child(panel, name).gameObject.AddComponent<UnityEngine.UI.Button>();
	}

	[Fact]
	public void FacialButtonsMorphTheirBlendShapeAndClearTheOthers()
	{
		var face = new GameObject("face").AddComponent<SkinnedMeshRenderer>();
		face.sharedMesh = Triangle(Vector3.zero, Vector3.up, Vector3.right);
		var panel = new GameObject("panel").AddComponent<RenbeToChangeFacialByBtn>();
		panel.sourceSMR = face;
		// With loop off, each morph stops at its end, so after 40 frames Fear leaves shape 9 at
		// 100.
		panel.loop = false;
		UnityEngine.UI.Button fear = Button(panel.transform, "Fear"), smile = Button(panel.transform, "Smile");
		Player.Frame();
		fear.onClick.Invoke();
		Player.Frames(40);
		Assert.Equal(100f, face.GetBlendShapeWeight(9), 0);
		// Clicking Smile resets shape 9 to 0 at once, and 15 frames later shape 6 is at 50.
		smile.onClick.Invoke();
		Player.Frames(15);
		Assert.Equal(0f, face.GetBlendShapeWeight(9));
		Assert.Equal(50f, face.GetBlendShapeWeight(6), 0);
	}

	[Fact]
	public void PropButtonsHangTheirPropOnItsBoneAndAnEmptyOneTakesItOff()
	{
		var body = new GameObject("body").AddComponent<SkinnedMeshRenderer>();
		Transform hips = Child(body.transform, "Hips"), head = Child(hips, "Head");
		body.bones = new[] { hips, head };
		var panel = new GameObject("panel").AddComponent<RenbeToChangePropByBtn>();
		panel.ResourceFolder = "props";
		panel.attachModel = body;
		UnityEngine.UI.Button wear = Button(panel.transform, "Hat"), none = Button(panel.transform, "None");
		Player.Frame();
		// Hat instantiates its prop from the props folder under the Head bone as Hat(Clone).
		wear.onClick.Invoke();
		Transform worn = head.GetChild(0);
		Assert.Equal("Hat(Clone)", worn.name);
		Assert.True(worn.gameObject.activeSelf);
		// None deactivates the worn prop, and worn still refers to that same object.
		none.onClick.Invoke();
		Assert.False(worn.gameObject.activeSelf);
	}
}
