/*
 * Fills a fixed set of existing child rows with leaderboard entries that arrive through a data
 * event, then hides the unused rows. Each entry is a Hashtable read for "fb_id", "num", "name" and
 * "hiScore", and the player's own row is found by id and highlighted. Once the rows are filled,
 * the content is resized to fit them and the view is scrolled to the player's row.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;

public class FillTableRows : MonoBehaviour {


	private ArrayList imgArr;
	public ScrollRectEnsureVisible _centerScript;
	/// <summary>
	/// Width given to each row when sizing the content. For example, padding of 10 left and 10
	/// right with 5 rows gives 10 + 10 + 200 * 5 = 1020.
	/// </summary>
	float itemWidth = 200;

	void Awake()
	{
		// Registers OnGetData so that each data event refills the table.
		EventsPull.Instance.SubscibeGetData(OnGetData);
	}

	public void SetScrollWidth(int numItems,Transform center)
	{
		HorizontalLayoutGroup _layout=GetComponent<HorizontalLayoutGroup>();

		float width = _layout.padding.left + _layout.padding.right + itemWidth * numItems;
		// Only the width changes, and the current height is kept.
		gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(width, gameObject.GetComponent<RectTransform>().rect.height);

		// No matching row leaves selfRow null, so the scroll position is not changed.
		if(_centerScript!=null && center!=null)
		{
		_centerScript.CenterOnItem(center as RectTransform);
		}
	}


	void OnGetData(ArrayList data, bool gameMode)
	{
		// Null data leaves every row, and the scroll width, as they were.
		if(data!=null)
		{
			int count=0;
			Transform selfRow=null;
			bool isSelfInTable=false;

			// No rows are created, so count is the smaller of entries and children. With 12
			// entries and 10 children, 10 rows are filled and the last 2 entries are dropped.
			if(data.Count<transform.childCount)
				count=data.Count;
			else count=transform.childCount;

			// Fill table and find user position in the table
			for (int i=0;i<count;i++) {
				Hashtable item=data[i] as Hashtable;
				GameObject child = transform.GetChild(i).gameObject;
				child.SetActive(true);
				// Reset per row, so after the loop it reflects only the last row, while selfRow
				// keeps the matched row.
				isSelfInTable=false;

				string fbId =  Convert.ToString(item["fb_id"]);
            
				// When logged in, the own row matches the player's social id. Otherwise the entry
				// with id "0" is taken as the player's, and a placeholder photo is shown for it.
				if(ELNETROSocial.Instance.IsFBLogged())
				{
					if(fbId == ELNETROSocial.Instance.MyFBId)
						{
							selfRow=transform.GetChild(i).transform;
							isSelfInTable=true;
						}
					// Child 2 holds the photo.
					gameObject.transform.GetChild(i).GetChild(2).GetComponent<GetPhotoScript>().StartGetPhoto(fbId);
				}
				else
				{
					 if(fbId == "0")
					 {
						 selfRow=transform.GetChild(i).transform;
						 isSelfInTable=true;
					 }
					gameObject.transform.GetChild(i).GetChild(2).GetComponent<GetPhotoScript>().StartGetPhoto("0");
				}

				// Highlights the number, name and score cells of the own row. Child 2, the photo,
				// is not highlighted.
				gameObject.transform.GetChild(i).GetChild(0).GetComponent<ColorSwap>().SetActive(isSelfInTable);
				gameObject.transform.GetChild(i).GetChild(1).GetComponent<ColorSwap>().SetActive(isSelfInTable);
				gameObject.transform.GetChild(i).GetChild(3).GetComponent<ColorSwap>().SetActive(isSelfInTable);
				gameObject.transform.GetChild(i).GetChild(4).GetComponent<ColorSwap>().SetActive(isSelfInTable);

				gameObject.transform.GetChild(i).GetChild(0).GetComponent<Text>().text = Convert.ToString(item["num"]); 
				gameObject.transform.GetChild(i).GetChild(3).GetComponent<Text>().text = Convert.ToString(item["name"]); 
				gameObject.transform.GetChild(i).GetChild(4).GetComponent<Text>().text = DefineValues.ToTriadString(item["hiScore"]); 
			}

			// Hide unused fields
			for(int i=count;i<transform.childCount;i++)
			{
				GameObject child = transform.GetChild(i).gameObject; 
				child.SetActive(false);
			}


			SetScrollWidth(count,selfRow);

		}




	}



}
