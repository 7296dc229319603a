using UnityEngine;


//This is a class which when attached to a given gameobject, wont let it destroy by loading new scene
public class DontDestroyMe:MonoBehaviour {
	public void Awake ()
	{
		DontDestroyOnLoad (this);

		// A later copy finds the earlier one and destroys itself, leaving one across scene loads.
		if (FindObjectsOfType (GetType ()).Length > 1) {
			Destroy (gameObject);
		}
	}
}
