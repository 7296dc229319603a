/*
 * Holds a player's saved progress for one level (locked flag, best time, high score and star
 * rating), filled from a hashtable and exposed read-only.
 */
using UnityEngine;
using System;
using System.Collections;


public class UserLvlParams  {
	private double bestTime    = 0;
	private int hiScore        = 0;
	private bool blocked       = true;
	private STAR_STATE starsCount  = STAR_STATE.SS_NONE;

	
	public UserLvlParams(Hashtable prm) {
		AddParams(prm);
	}
	
	public bool BlockedLevel { 
		get	{ return blocked; }
	}
	
	public double BestTime {
		get	{ return bestTime; }
	}

	public int HiScore {
		get	{ return hiScore; }
	}
	
	public STAR_STATE StarsCount {
		get	{ return starsCount; }
	}

	public void AddParams(Hashtable prm) {
		// A missing "blocked" key makes this unboxing cast throw, while the Convert calls below
		// turn a missing entry into zero.
		blocked   = (bool)prm["blocked"];
		bestTime  = Convert.ToDouble(prm["bestTime"]);
		hiScore   = Convert.ToInt32(prm["hiScore"]);
		starsCount = (STAR_STATE)Convert.ToInt32(prm["starsCount"]);
	}
		
	public override string ToString() {
		return string.Format("blocked: {0} bestTime: {1} hiScore: {2} starsCount: {3}", blocked, bestTime, hiScore, starsCount);
	}
}
