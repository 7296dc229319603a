/*
 * Sends analytics through one lazily created instance: StartSession opens a session with the
 * configured key, and each game event is logged under its name with its values as strings.
 */
using System.Collections.Generic;

/// <summary>
/// Sends the game's events with their values to the analytics service.
/// </summary>
public class ELNETROFlurryAnalitics
{
	private static ELNETROFlurryAnalitics _instance = null;

	public static ELNETROFlurryAnalitics Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new ELNETROFlurryAnalitics();
			}
			return _instance;
		}
	}

	public void StartSession()
	{
		Analytics.StartSession(DefineValues.flurryApiKey);
	}

	public void LevelComplete(int level, int score)
	{
		// Numbers go out as their ToString text, so level 3 with score 1200 logs level "3" and
		// score "1200".
		Analytics.LogEvent("LevelComplete", new Dictionary<string, string> { { "level", level.ToString() }, { "score", score.ToString() } });
	}

	public void BoosterUse(string booster, int level)
	{
		Analytics.LogEvent("BoosterUse", new Dictionary<string, string> { { "booster", booster }, { "level", level.ToString() } });
	}

	public void Purchased(string transactionID, int energy)
	{
		Analytics.LogEvent("Purchased", new Dictionary<string, string> { { "transactionID", transactionID }, { "energy", energy.ToString() } });
	}
}
