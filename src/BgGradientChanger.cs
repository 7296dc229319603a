/*
 * Tints the background's _TopColor from a gradient picked by background events, sampling it each
 * frame at a position that ping-pongs between 0 and 1.
 */
using UnityEngine;


//A background gradient controller, which animates the top color
//of the level, win or fail gradient
public class BgGradientChanger : MonoBehaviour {
    public Gradient[] gArray = new Gradient[8];
    public Gradient winGradient;
    public Gradient failGradient;

    float timeStart;
    public float duration = 10f;

    Gradient currentGradient;
    float lerp;

    MeshRenderer sRender;

    void Awake() {
        sRender = GetComponent<MeshRenderer>();
        // -1 keeps Update idle until an event picks a gradient.
        timeStart = -1;
        if(sRender != null) {
            EventsPull.Instance.SubscibeChangeBgType(OnChangeBgType);
        }
    }

    void OnChangeBgType(BG_TYPES bgType, int lType = 0) {
        if(bgType == BG_TYPES.BG_LEVEL) {
            // An out-of-range lType keeps the previous gradient.
            if(lType < gArray.Length) {
                currentGradient = gArray[lType];
            }  
        } else if(bgType == BG_TYPES.BG_WIN) {
            GradientColorKey[] colorKey = winGradient.colorKeys;
            // The first key takes the color now shown, so the switch to win starts without a jump.
            colorKey[0].color = currentGradient.Evaluate(lerp);
            winGradient.SetKeys(colorKey, winGradient.alphaKeys);
            currentGradient = winGradient;
        } else if(bgType == BG_TYPES.BG_FAIL) {
            GradientColorKey[] colorKey = failGradient.colorKeys;
            // Same seamless hand-over as the win case.
            colorKey[0].color = currentGradient.Evaluate(lerp);
            failGradient.SetKeys(colorKey, failGradient.alphaKeys);
            currentGradient = failGradient;
        }

        // Every event restarts the cycle from lerp 0, once a gradient is chosen.
        if(currentGradient != null) {
            timeStart = Time.time;
        }
    }

    void Update() {
        if(timeStart != -1) {
            // With duration 10, 13 seconds after the event PingPong gives 7, so lerp is 0.7.
            lerp = Mathf.PingPong(Time.time - timeStart, duration) / duration;
            sRender.material.SetColor("_TopColor", currentGradient.Evaluate(lerp));
        }
    }
}
