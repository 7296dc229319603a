/*
 * Sorts Hashtable records by their "hiScore" value, highest first, and breaks ties with a
 * culture-sensitive string.Compare of their "fb_id" values, so equal scores still get a repeatable
 * order.
 */
using System;
using System.Xml.Serialization;
using UnityEngine;
using System.Collections;

public class FBUserComparer : IComparer
{
	public FBUserComparer()
	{}
	
	int IComparer.Compare(object x, object y)  {
		int xHiScore = Convert.ToInt32((x as Hashtable)["hiScore"]);
		int yHiScore = Convert.ToInt32((y as Hashtable)["hiScore"]);
		
		if (xHiScore > yHiScore)  {
			return -1;
		}
		else if (xHiScore < yHiScore)  {
			return 1;		
		} else {
			string xFbId =  Convert.ToString((x as Hashtable)["fb_id"]);
			string yFbId =  Convert.ToString((y as Hashtable)["fb_id"]);	
			return string.Compare(xFbId, yFbId);
		}
	}
}
