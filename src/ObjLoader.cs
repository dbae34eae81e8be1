/*
 * At start, reads an OBJ file from the persistent data folder, picked by cyIndex from a fixed list
 * of names, and shows it through a newly added mesh renderer and filter.
 */
using UnityEngine;

public class ObjLoader : MonoBehaviour {

    public int cyIndex;
    string[] cyArray = {"Cylinder", "Cylinder_00_Nonormal", "Cylinder_01",  
        "Cylinder_No_Smooth", "Cylinder_Smooth1", "Cylinder_03", "Cylinder_04"
    };

    void Start () {
        LoadObjFromPersistentData();
    }
    
    void LoadObjFromPersistentData()
    {

        Mesh mesh  = new Mesh();
        ObjImporter importer = new ObjImporter();
        // For example, cyIndex 2 reads Cylinder_01.obj; an index outside 0 to 6 throws.
        string path = Application.persistentDataPath + "/" + cyArray[cyIndex] + ".obj";
        Debug.Log(path);
        mesh = importer.ImportFile(path);
        MeshRenderer meshRenderer =  gameObject.AddComponent<MeshRenderer>();
        MeshFilter meshFilter = gameObject.AddComponent<MeshFilter>();
        meshFilter.mesh = mesh;
    }
}
