using System;
using System.Collections;
using Gamedonia.Backend;
using Prime31;

/// <summary>
/// The social service: signs in through Facebook and syncs the profile with the game's server, which answers the
/// friends' results per level and the leaderboard. Rows are {fb_id, num, name, hiScore}, sorted by FBUserComparer.
/// </summary>
public class ELNETROSocial
{
	private static ELNETROSocial _instance = null;

	public static ELNETROSocial Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new ELNETROSocial();
			}
			return _instance;
		}
	}

	public event Action<bool, string, bool> onSocialLogin;

	private bool initialized = false;
	private bool logged = false;
	private string fbName = string.Empty;
	private string fbToken = string.Empty;
	private Hashtable friendsData = null;

	public bool IsConnecting { get; set; }

	public string MyFBId { get; private set; } = string.Empty;

	/// <summary>
	/// The last sync's answer while signed in: ["leaderboard"] and ["levels"] (one row list a level).
	/// </summary>
	public Hashtable LeaderboardData
	{
		get { return logged ? friendsData : null; }
	}

	public bool IsFBLogged()
	{
		return logged;
	}

	/// <summary>
	/// Called by the loader and by SocialController; the first call resumes the session of the stored profile.
	/// </summary>
	public void Initialize()
	{
		if (initialized)
		{
			return;
		}
		initialized = true;
		if (ELNETROScenario.Instance.UserFBID != string.Empty)
		{
			LoginTo(true);
		}
	}

	/// <summary>
	/// A silent login only resumes the account of the stored profile.
	/// </summary>
	public void LoginTo(bool silent)
	{
		FacebookCombo.login((bool ok, string fbId, string name, string token) => {
			string profileId = ELNETROScenario.Instance.UserFBID;
			if (ok && silent && fbId != profileId)
			{
				FacebookCombo.logout();
				ok = false;
			}
			logged = ok;
			MyFBId = ok ? fbId : string.Empty;
			fbName = ok ? name : string.Empty;
			fbToken = ok ? token : string.Empty;
			if (onSocialLogin != null)
			{
				onSocialLogin(ok, MyFBId, ok && profileId != string.Empty && profileId != fbId);
			}
		});
	}

	public void LogOut(Action<bool> callback)
	{
		FacebookCombo.logout();
		logged = false;
		MyFBId = fbName = fbToken = string.Empty;
		friendsData = null;
		if (callback != null)
		{
			callback(true);
		}
	}

	public ArrayList GetFriendsResultByLabelNum(int level)
	{
		ArrayList levels = LeaderboardData != null ? LeaderboardData["levels"] as ArrayList : null;
		if (levels == null || level < 0 || level >= levels.Count)
		{
			return null;
		}
		return levels[level] as ArrayList;
	}

	/// <summary>
	/// Puts a new result of the player into the rows at hand; the next sync sends it to the server.
	/// </summary>
	public void RefreshUsersProgress(int level, int score, int hiScore)
	{
		if (LeaderboardData == null)
		{
			return;
		}
		ArrayList rows = GetFriendsResultByLabelNum(level);
		if (rows != null)
		{
			Hashtable row = MyRow(rows);
			row["hiScore"] = Math.Max(score, Convert.ToInt32(row["hiScore"]));
			Order(rows);
		}
		ArrayList leaderboard = LeaderboardData["leaderboard"] as ArrayList;
		MyRow(leaderboard)["hiScore"] = hiScore;
		Order(leaderboard);
	}

	/// <summary>
	/// Sends the profile (signed with the session, else with the profile's own Facebook keys) less the device's
	/// booster counts; the answer's profile goes to the callback.
	/// </summary>
	public void SynchronizeUserDataWithFriends(Hashtable userData, Action<SYNC_DATA_RESULT, Hashtable> callback, int payment)
	{
		GamedoniaBackend.isInternetConnectionAvailable((bool online) => {
			if (!online)
			{
				callback(SYNC_DATA_RESULT.SDR_NO_INTERNET, null);
				return;
			}
			Hashtable profile = new Hashtable(userData);
			profile.Remove("boosterBombCount");
			profile.Remove("boosterSlowerCount");
			if (logged)
			{
				profile["fbId"] = MyFBId;
				profile["fbName"] = fbName;
				profile["fbToken"] = fbToken;
			}
			Hashtable answer;
			GameServer.SyncResult result = GameServer.Synchronize(profile, payment, out answer);
			if (result == GameServer.SyncResult.Error)
			{
				callback(SYNC_DATA_RESULT.SDR_ERROR, null);
				return;
			}
			Hashtable synced = answer["profile"] as Hashtable;
			answer.Remove("profile");
			Order(answer["leaderboard"] as ArrayList);
			foreach (ArrayList rows in answer["levels"] as ArrayList)
			{
				Order(rows);
			}
			friendsData = answer;
			callback(result == GameServer.SyncResult.Ok ? SYNC_DATA_RESULT.SDR_OK : SYNC_DATA_RESULT.SDR_NO_MONEY, synced);
		});
	}

	public void UnblockLevel(Hashtable userData, int level, int payment, Action<bool, Hashtable, UNLOCK_LEVEL_RESULT> callback)
	{
		ArrayList missions = userData["missions"] as ArrayList;
		if (!logged)
		{
			callback(false, null, UNLOCK_LEVEL_RESULT.ULR_NO_FB_CONNECTED);
		}
		else if (level < 0 || level >= missions.Count)
		{
			callback(false, null, UNLOCK_LEVEL_RESULT.ULR_RANGE_OUTSIDE);
		}
		else if (!Convert.ToBoolean((missions[level] as Hashtable)["blocked"]))
		{
			callback(false, null, UNLOCK_LEVEL_RESULT.ULR_ALREADY_UNBLOCKED);
		}
		else
		{
			Hashtable profile = new Hashtable(userData);
			ArrayList unblocked = new ArrayList(missions);
			Hashtable mission = new Hashtable(missions[level] as Hashtable);
			mission["blocked"] = false;
			unblocked[level] = mission;
			profile["missions"] = unblocked;
			profile["lastOpenedMission"] = Math.Max(level, Convert.ToInt32(userData["lastOpenedMission"]));
			SynchronizeUserDataWithFriends(profile, (SYNC_DATA_RESULT result, Hashtable syncData) => {
				UNLOCK_LEVEL_RESULT res = UNLOCK_LEVEL_RESULT.ULR_ERROR;
				if (result == SYNC_DATA_RESULT.SDR_OK) res = UNLOCK_LEVEL_RESULT.ULR_OK;
				if (result == SYNC_DATA_RESULT.SDR_NO_MONEY) res = UNLOCK_LEVEL_RESULT.ULR_NO_MONEY;
				if (result == SYNC_DATA_RESULT.SDR_NO_INTERNET) res = UNLOCK_LEVEL_RESULT.ULR_NO_INTERNET;
				callback(result == SYNC_DATA_RESULT.SDR_OK, result == SYNC_DATA_RESULT.SDR_OK ? syncData : null, res);
			}, payment);
		}
	}

	// The player's own row, added when the player has none yet.
	private Hashtable MyRow(ArrayList rows)
	{
		foreach (Hashtable row in rows)
		{
			if (Convert.ToString(row["fb_id"]) == MyFBId)
			{
				return row;
			}
		}
		Hashtable mine = new Hashtable();
		mine["fb_id"] = MyFBId;
		mine["name"] = fbName;
		mine["hiScore"] = 0;
		rows.Add(mine);
		return mine;
	}

	private static void Order(ArrayList rows)
	{
		rows.Sort(new FBUserComparer());
		for (int i = 0; i < rows.Count; i++)
		{
			(rows[i] as Hashtable)["num"] = i + 1;
		}
	}
}
