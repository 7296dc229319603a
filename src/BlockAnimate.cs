using UnityEngine;


//Switches a block's animation to the destroy clip when clicked, then restores it
public class BlockAnimate : MonoBehaviour {
	
    // Componenets
	private  Animator anim;

    public string clipName = "BlockBomb";
    public string nextClipName = "BlockDestroyBomb";

	// Use this for initialization
	void Start () {		
		// Starts on clipName. ChangeAnim and a click swap to nextClipName.
		anim = GetComponent<Animator>();
        anim.Play(clipName);
	}

	public void ChangeAnim() {

		anim.Play(nextClipName);
	} 

    public void RestoreAnim() {

        anim.Play(clipName);
	}
	// Update is called once per frame
	void Update () {


      	
	}

	void OnMouseDown() {
		anim.Play(nextClipName);
        // RestoreAnim is invoked by name two seconds later, so renaming that method stops the
        // restore.
        Invoke("RestoreAnim", 2);
	}
}
