/*
 * Toggles a UI Text or Image between ActiveColor and the color it had at Awake; when both
 * components are present only the Text is changed.
 */
using UnityEngine;


public class ColorSwap : MonoBehaviour {
    public Color ActiveColor = Color.white;
    /// <summary>
    /// Red stays as the normal color only if the object has neither a Text nor an Image.
    /// </summary>
    Color NormalColor = Color.red;

  // Use this for initialization
  void Awake () {
    UnityEngine.UI.Text TxtFied = GetComponent<UnityEngine.UI.Text>();
    UnityEngine.UI.Image ImgFied = GetComponent<UnityEngine.UI.Image>();
    if (TxtFied != null)
    {
      NormalColor = TxtFied.color;
    }
    else if (ImgFied != null)
    {
      NormalColor = ImgFied.color;  
    }
	}
	public void SetActive (bool isActive)
    {
        UnityEngine.UI.Text TxtFied = GetComponent<UnityEngine.UI.Text>();
        UnityEngine.UI.Image ImgFied = GetComponent<UnityEngine.UI.Image>();

		Color DragetColor = Color.white;
		if(isActive)
        {
			DragetColor = ActiveColor; 
		}else{
			DragetColor = NormalColor;
		}

        if (TxtFied != null)
        {
          TxtFied.color = DragetColor;
        }
        else if (ImgFied != null)
        {
          ImgFied.color = DragetColor;  
        }
  }
}
