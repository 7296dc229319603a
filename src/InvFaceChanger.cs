/*
 * Makes the sprite wink: after a random wait of minWaitTime to maxWaitTime seconds it shows
 * spriteActive for faceTime seconds, then returns to spriteNormal, repeating while the coroutine
 * runs.
 */
using UnityEngine;
using System.Collections;


//InvFace controller, which makes the sprite wink at random intervals
public class InvFaceChanger : MonoBehaviour {
    public tk2dSprite tkSprite;

    public float minWaitTime = 5;
    public float maxWaitTime = 15;

    public string spriteNormal = "blk_inv_01";
    public string spriteActive = "blk_inv_01_wink";

    public float faceTime = 0.1f;

    void Start() {
        StartCoroutine(InvFaceChange());
    }

    IEnumerator InvFaceChange() {
        while(true) {
            yield return new WaitForSeconds(Random.Range(minWaitTime, maxWaitTime));
            tkSprite.SetSprite(spriteActive);
            yield return new WaitForSeconds(faceTime);
            tkSprite.SetSprite(spriteNormal);
        }
    }
}
