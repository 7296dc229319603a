/*
 * Sets the sprite of an Image from a photo id. An id of "0" shows emptyImage at once. Any other id
 * starts a coroutine that reloads the photo once a second until it is no longer "emptyPhoto",
 * giving up after 11 tries.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class GetPhotoScript : MonoBehaviour {

	public Sprite emptyImage;

	public void StartGetPhoto(string fb_id)
	{
		
		if (fb_id == "0") {
			gameObject.GetComponent<Image> ().sprite = emptyImage;
		} else {
			// Cancels any earlier poll on this component, so an older id can't overwrite the newer
			// photo.
			StopAllCoroutines ();
			StartCoroutine (StartGetPhotoCoroutine (gameObject.GetComponent<Image> (), fb_id));
		} 
	}

	public void StartGetPhoto(Image image,string fb_id)
	{
		if (fb_id == "0") {
			image.sprite = emptyImage;
		} else {
			StopAllCoroutines ();
			StartCoroutine (StartGetPhotoCoroutine (image, fb_id));
		}
	}

	IEnumerator StartGetPhotoCoroutine(Image image,string fb_id)
	{

		bool exit=false;
		int count=0;

		while(!exit)
		{
			image.sprite=ELNETROLoadPhotos.Instance.LoadPNG(fb_id);

			string spriteName=image.sprite.name;
			count++;

			yield return new WaitForSeconds(1.0f);
			// The name was taken before the wait, so the check uses the load just done.
			if(spriteName!="emptyPhoto" ||  count>10) exit=true;
		}
	}
}
