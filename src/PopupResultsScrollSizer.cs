/*
 * Widens a horizontal layout's RectTransform to fit a given number of fixed-width items.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupResultsScrollSizer : MonoBehaviour
{
	[SerializeField]
	private float itemWidth = 200;

	// Use this for initialization
	void Start()
	{
	}

	// Update is called once per frame
	void Update()
	{
	}

	public void SetScrollWidth( int numItems )
	{
		HorizontalLayoutGroup lg = GetComponent<HorizontalLayoutGroup>();
		// Adds both horizontal paddings to itemWidth per item, so paddings of 10 and 3 items give
		// 10 + 10 + 600 = 620; the current height is kept.
		float width = lg.padding.left + lg.padding.right + itemWidth * numItems;
		GetComponent<RectTransform>().sizeDelta = new Vector2( width, GetComponent<RectTransform>().rect.height );
	}
}
