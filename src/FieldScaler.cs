using UnityEngine;


//An developer aid gizmo controller to reset the grid object scaling back to make it easier to align blockles
//to the surface grid of the meteor
public class FieldScaler : MonoBehaviour {
    Transform fieldTransform;

    public void NormalScale() {
        // Needs a direct child named "field", otherwise this throws.
        fieldTransform = transform.Find("field").transform;
        fieldTransform.localScale = new Vector3(1f, 1f, 1f); // reset a scale to normal
    }
}
