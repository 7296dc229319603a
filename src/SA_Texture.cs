using UnityEngine;



//This class assigns a texture for a given supplied gameobject with a meshrenderer
public class SA_Texture : MonoBehaviour {

  // Use this for initialization
  void Awake () {
    // Gives this renderer its own material copy, so setting texture changes only this object.
    this.gameObject.GetComponent<Renderer> ().material = new Material (this.gameObject.GetComponent<Renderer> ().material);
	}


	public Texture texture {
		get {
			return this.gameObject.GetComponent<Renderer>().material.mainTexture;
		} set {
			this.gameObject.GetComponent<Renderer>().material.mainTexture = value;
		}
	}
}
