/*
 * Replaces the text of every UI Text under this object, recursively, with the localized string
 * keyed by that Text object's name; keys with no entry (null result) keep their current text.
 */
using UnityEngine;
using UnityEngine.UI;
using ELNETROLocalizationSystem;

public class ChangeLocalizationText : MonoBehaviour 
{
	private void ChangeTextLocalization(GameObject inObj)
	{
		Text uiText = inObj.GetComponent<Text>();
		if(uiText != null)
		{
			string newText = ELNETROLocalizationManager.sharedManager.localizedStringForKey(uiText.name);

			if(newText != null)
			{
				uiText.text = newText;
			}
		}

		int childCount = inObj.transform.childCount;
		for(int i = 0; i < childCount; i++)
		{
			ChangeTextLocalization(inObj.transform.GetChild(i).gameObject);
		}
	}

	void Awake()
	{
		ChangeTextLocalization(gameObject);
	}
}
