/*
 * Scales the object so its bounds width becomes XMaxSize percent of the screen width, once at
 * Awake and, unless calulateStartOnly is set, every physics step.
 */
using UnityEngine;


public class XScaleModifayer: MonoBehaviour {
  public float XMaxSize = 10f;
  public bool scaleDownOnly;
  public bool calulateStartOnly;

	// Use this for initialization
	void Awake () {
    Calculate();
	}
	
	// Update is called once per frame
	void FixedUpdate () {
    if(!calulateStartOnly) {
      Calculate();
    }
	}


  public void Calculate() {
    Rect objectRect = PreviewScreenUtil.getObjectBounds(gameObject);
    // With a 1080-pixel screen and XMaxSize 10, targetWidth is 108.
    float targetWidth = ((float)Screen.width / 100) * XMaxSize;
    // With scaleDownOnly, an already narrower object is left alone.
    if(objectRect.width < targetWidth && scaleDownOnly) {
      return;
    }

    float scaler = targetWidth / objectRect.width;
    transform.localScale = transform.localScale * scaler;
  }
}
