/*
 * Writes status text to a title and matching shadow TextMesh; the static text property finds a bar
 * in the scene.
 */
using UnityEngine;


//This Class acts as information display
public class SA_StatusBar : MonoBehaviour {
		public TextMesh title;
		public TextMesh shadow;

    public void SetText(string text) {
        title.text = text;
        shadow.text = text;
    }

    public static string text {
			get {
				SA_StatusBar bar = FindObjectOfType<SA_StatusBar>();
				// No bar: reads return empty, writes are dropped.
				if (bar == null){
					return string.Empty;
				}

				return bar.title.text;
			}

			set {
				SA_StatusBar bar = FindObjectOfType<SA_StatusBar>();
				if (bar == null){
					return;
				}
				
				bar.SetText(value);
			}
		}
}
