using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine;

/// <summary>
/// Reads an .obj file (v, vt, vn and f lines) into a Mesh; each usemtl group becomes a submesh. The
/// file is read as ObjExporter writes it: x is mirrored back and the first two corners of each
/// triangle swap back, so an exported mesh comes back as it was.
/// </summary>
public class ObjImporter {

    public Mesh ImportFile(string filePath) {
        var positions = new List<Vector3>();
        var texCoords = new List<Vector2>();
        var fileNormals = new List<Vector3>();
        var corners = new Dictionary<string, int>();
        var vertices = new List<Vector3>();
        var uv = new List<Vector2>();
        var normals = new List<Vector3>();
        var groups = new List<List<int>> { new List<int>() };

        foreach (string line in File.ReadAllLines(filePath)) {
            string[] f = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (f.Length == 0) continue;
            if (f[0] == "v") positions.Add(new Vector3(-Num(f[1]), Num(f[2]), Num(f[3])));
            else if (f[0] == "vt") texCoords.Add(new Vector2(Num(f[1]), Num(f[2])));
            else if (f[0] == "vn") fileNormals.Add(new Vector3(-Num(f[1]), Num(f[2]), Num(f[3])));
            else if (f[0] == "usemtl" && groups[groups.Count - 1].Count > 0) groups.Add(new List<int>());
            else if (f[0] == "f") {
                // Each distinct v/vt/vn corner becomes one vertex of the mesh.
                var face = new List<int>();
                for (int i = 1; i < f.Length; i++) {
                    int index;
                    if (!corners.TryGetValue(f[i], out index)) {
                        string[] parts = f[i].Split('/');
                        index = vertices.Count;
                        corners[f[i]] = index;
                        vertices.Add(positions[Index(parts[0], positions.Count)]);
                        if (parts.Length > 1 && parts[1].Length > 0) uv.Add(texCoords[Index(parts[1], texCoords.Count)]);
                        if (parts.Length > 2 && parts[2].Length > 0) normals.Add(fileNormals[Index(parts[2], fileNormals.Count)]);
                    }
                    face.Add(index);
                }
                // A polygon is a fan of triangles from its first corner.
                for (int i = 1; i + 1 < face.Count; i++) {
                    groups[groups.Count - 1].Add(face[i]);
                    groups[groups.Count - 1].Add(face[0]);
                    groups[groups.Count - 1].Add(face[i + 1]);
                }
            }
        }

        Mesh mesh = new Mesh();
        mesh.name = Path.GetFileNameWithoutExtension(filePath);
        mesh.vertices = vertices.ToArray();
        // Texture coordinates and normals are kept only when every vertex has them.
        if (uv.Count == vertices.Count) mesh.uv = uv.ToArray();
        if (normals.Count == vertices.Count) mesh.normals = normals.ToArray();
        mesh.subMeshCount = groups.Count;
        for (int i = 0; i < groups.Count; i++) {
            mesh.SetTriangles(groups[i].ToArray(), i);
        }
        return mesh;
    }

    static float Num(string s) {
        return float.Parse(s, CultureInfo.InvariantCulture);
    }

    // OBJ indices count from 1, or back from the end of the list when negative.
    static int Index(string s, int count) {
        int i = int.Parse(s);
        return i < 0 ? count + i : i - 1;
    }
}
