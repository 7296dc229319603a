/*
 * Replays the boss face animation from its first frame after each random wait between minWaitTime
 * and maxWaitTime seconds, for as long as the coroutine runs.
 */
using UnityEngine;
using System.Collections;


//A class which controls face of the boss meteor
public class BossFaceChanger : MonoBehaviour {
    public tk2dSpriteAnimator bossSpriteAnimator;

    public float minWaitTime = 5;
    public float maxWaitTime = 15;

    void Start() {
        StartCoroutine(BossFaceChange());
    }

    IEnumerator BossFaceChange() {
        while(true) {
            yield return new WaitForSeconds(Random.Range(minWaitTime, maxWaitTime));
            bossSpriteAnimator.PlayFrom(0);
        }  
    }
}
