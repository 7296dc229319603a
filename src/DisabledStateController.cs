/*
 * Switches a tk2d button between an enabled look and a dimmed one: the sprite's alpha drops to
 * disabledAlpha, the tk2dUIItem is turned off, and an optional pulse object is hidden.
 */
using UnityEngine;


//Dims the sprite color and disables the button's UI item when disabled 
public class DisabledStateController : MonoBehaviour {

    [SerializeField] float disabledAlpha;

    [SerializeField] bool enabledByDefault;

    [SerializeField] tk2dSprite disabledStateSprite;
    Color enabledColor;
    Color disabledColor;

    [SerializeField] GameObject PulseStateSprite;

	void Awake () {

        // Both colors come from the sprite's color at Awake, so enabledColor is whatever the
        // sprite was authored with.
        enabledColor = disabledStateSprite.color;
        disabledColor = disabledStateSprite.color;
        disabledColor.a = disabledAlpha;

        if(!enabledByDefault) { // disable button by default
            disabledStateSprite.color = disabledColor;
            GetComponent<tk2dUIItem>().enabled = false;
            // PulseStateSprite is optional; a missing one is skipped.
            if(PulseStateSprite) {
                PulseStateSprite.SetActive(false);
            }         
        }
	}
	
    public void EnableButton() {
        disabledStateSprite.color = enabledColor;
        GetComponent<tk2dUIItem>().enabled = true;
        if(PulseStateSprite) {
            PulseStateSprite.SetActive(true);
        }
    }

    public void DisableButton() {
        disabledStateSprite.color = disabledColor;
        GetComponent<tk2dUIItem>().enabled = false;
        if(PulseStateSprite) {
            PulseStateSprite.SetActive(false);
        }
    }
}
