using UnityEngine;


//A custom scaler, which extends the background horizontally
//proportional to the width of the device
public class BgStretch : MonoBehaviour {

    public float fixedPartWidth;
    void Start() {
        Vector3 v = gameObject.transform.localScale;
        // 720 is the reference width, and only the stretchable part scales. scrWidth 1080 with
        // fixedPartWidth 0.5 gives 2. fixedPartWidth must stay below 1.
        v.x = (PubVars.scrWidth / 720f - fixedPartWidth) / (1f - fixedPartWidth);
        gameObject.transform.localScale = v;
    }
}
