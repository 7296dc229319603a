using UnityEngine;


//A material controller
//Used mostly to swap the mesh sections of an object, like the planet mesh / sprite material between boss or normal
public class ChangeMyLook : MonoBehaviour {
    MeshFilter meshf;

    public Material[] myMaterials = new Material[8];
    public Mesh[] myMeshes = new Mesh[2];

    int meshType = 0;

    void Awake() {
        meshf = GetComponent<MeshFilter>();

        // Subscribes only when a MeshFilter is present.
        if (meshf != null)
        {
            EventsPull.Instance.SubscibeChangePlanetType(OnChangePlanetType);
        }
    }

    public void SwapMesh()
    {
        meshType++;
        Debug.Log(meshType);
        // Wraps back to the first mesh after the last one.
        if (meshType > myMeshes.Length - 1)
        {
            meshType = 0;
        }
        MeshFilter meshFilter = GetComponent<MeshFilter>();
        meshFilter.mesh = myMeshes[meshType];
    }

    void OnChangePlanetType(bool boss, int type) {
        if(boss) {
            // Index 1 is the boss mesh and 0 the normal one, so myMeshes needs at least two
            // entries.
            meshf.mesh = myMeshes[1];
        } else {
            meshf.mesh = myMeshes[0];
        }

        // Out-of-range types keep the current material.
        if(type >= 0 && type < myMaterials.Length) {
            GetComponent<Renderer>().material = myMaterials[type];
        }
    }
}
