using System;
using System.Collections;

/// <summary>
/// The results on this device without a social login: the player's own profile as the one row, fb_id "0".
/// </summary>
public class ELNETROUsersStatistic
{
	private static ELNETROUsersStatistic _sharedManager = null;

	public static ELNETROUsersStatistic sharedManager
	{
		get
		{
			if (_sharedManager == null)
			{
				_sharedManager = new ELNETROUsersStatistic();
			}
			return _sharedManager;
		}
	}

	private ArrayList leaderboard = null;

	// Null until Initialize.
	public ArrayList Leaderboard
	{
		get { return leaderboard; }
	}

	public void Initialize()
	{
		leaderboard = OwnRow(ELNETROScenario.Instance.HiScoreInt);
	}

	public ArrayList getUsersStatByCurrentLevel()
	{
		Hashtable level = ELNETROScenario.Instance.GetUserDataLevelParams(ELNETROScenario.Instance.CurrentLevel);
		return level == null ? null : OwnRow(Convert.ToInt32(level["hiScore"]));
	}

	private static ArrayList OwnRow(int hiScore)
	{
		Hashtable row = new Hashtable();
		row["fb_id"] = "0";
		row["num"] = 1;
		row["name"] = ELNETROScenario.Instance.UserFBName;
		row["hiScore"] = hiScore;
		return new ArrayList { row };
	}
}
