// Stand-in for the game's server: keeps each user's profile as a file under persistentDataPath, takes payments from
// the currency, and answers every other user as a friend.
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Json;
using UnityEngine;

public static class GameServer
{
	public enum SyncResult { Ok, NoMoney, Error }

	private static string Folder
	{
		get { return Path.Combine(Application.persistentDataPath, "server"); }
	}

	// Stores the profile less the payment and answers {"profile", "leaderboard": rows {fb_id, name, hiScore},
	// "levels": per level the rows of the users who opened it}; when short of money it stores nothing.
	public static SyncResult Synchronize(Hashtable profile, int payment, out Hashtable answer)
	{
		answer = null;
		string fbId = Convert.ToString(profile["fbId"]);
		if (fbId == string.Empty || Convert.ToString(profile["fbToken"]) == string.Empty)
		{
			Debug.Log("Game server: sync refused, the profile has no account");
			return SyncResult.Error;
		}
		Debug.Log("Game server: sync of " + fbId + " with payment " + payment);
		Hashtable saved = Parse(Write(profile));
		int currency = Convert.ToInt32(saved["currency"]);
		SyncResult result = payment > currency ? SyncResult.NoMoney : SyncResult.Ok;
		if (result == SyncResult.Ok)
		{
			saved["currency"] = currency - payment;
			Directory.CreateDirectory(Folder);
			File.WriteAllText(FileOf(fbId), Write(saved));
		}

		ArrayList leaderboard = new ArrayList();
		ArrayList levels = new ArrayList();
		foreach (string file in Directory.Exists(Folder) ? Directory.GetFiles(Folder, "*.json") : new string[0])
		{
			Hashtable user = Parse(File.ReadAllText(file));
			leaderboard.Add(Row(user, user["hiScore"]));
			ArrayList missions = user["missions"] as ArrayList;
			for (int i = 0; missions != null && i < missions.Count; i++)
			{
				Hashtable mission = missions[i] as Hashtable;
				while (levels.Count <= i)
				{
					levels.Add(new ArrayList());
				}
				if (!Convert.ToBoolean(mission["blocked"]))
				{
					(levels[i] as ArrayList).Add(Row(user, mission["hiScore"]));
				}
			}
		}
		answer = new Hashtable();
		answer["profile"] = saved;
		answer["leaderboard"] = leaderboard;
		answer["levels"] = levels;
		return result;
	}

	private static Hashtable Row(Hashtable user, object hiScore)
	{
		Hashtable row = new Hashtable();
		row["fb_id"] = Convert.ToString(user["fbId"]);
		row["name"] = Convert.ToString(user["fbName"]);
		row["hiScore"] = Convert.ToInt32(hiScore);
		return row;
	}

	private static string FileOf(string fbId)
	{
		return Path.Combine(Folder, Uri.EscapeDataString(fbId) + ".json");
	}

	private static string Write(object value)
	{
		StringBuilder sb = new StringBuilder();
		Write(sb, value);
		return sb.ToString();
	}

	private static void Write(StringBuilder sb, object value)
	{
		if (value == null)
		{
			sb.Append("null");
		}
		else if (value is bool)
		{
			sb.Append((bool)value ? "true" : "false");
		}
		else if (value is int || value is long || value is short)
		{
			sb.Append(Convert.ToInt64(value).ToString(CultureInfo.InvariantCulture));
		}
		else if (value is double || value is float)
		{
			// A point marks a real, so it reads back as double.
			string s = Convert.ToDouble(value).ToString("R", CultureInfo.InvariantCulture);
			sb.Append(s.IndexOfAny(new[] { '.', 'E' }) < 0 ? s + ".0" : s);
		}
		else if (value is IDictionary)
		{
			sb.Append('{');
			bool first = true;
			foreach (DictionaryEntry e in (IDictionary)value)
			{
				if (!first) sb.Append(',');
				first = false;
				sb.Append(JsonSerializer.Serialize(Convert.ToString(e.Key))).Append(':');
				Write(sb, e.Value);
			}
			sb.Append('}');
		}
		else if (value is IList)
		{
			sb.Append('[');
			for (int i = 0; i < ((IList)value).Count; i++)
			{
				if (i > 0) sb.Append(',');
				Write(sb, ((IList)value)[i]);
			}
			sb.Append(']');
		}
		else
		{
			sb.Append(JsonSerializer.Serialize(Convert.ToString(value, CultureInfo.InvariantCulture)));
		}
	}

	private static Hashtable Parse(string text)
	{
		using (JsonDocument doc = JsonDocument.Parse(text))
		{
			return Read(doc.RootElement) as Hashtable;
		}
	}

	private static object Read(JsonElement e)
	{
		switch (e.ValueKind)
		{
		case JsonValueKind.Object:
			Hashtable h = new Hashtable();
			foreach (JsonProperty p in e.EnumerateObject())
			{
				h[p.Name] = Read(p.Value);
			}
			return h;
		case JsonValueKind.Array:
			ArrayList a = new ArrayList();
			foreach (JsonElement item in e.EnumerateArray())
			{
				a.Add(Read(item));
			}
			return a;
		case JsonValueKind.Number:
			int i;
			if (e.GetRawText().IndexOfAny(new[] { '.', 'E', 'e' }) < 0 && e.TryGetInt32(out i))
			{
				return i;
			}
			return e.GetDouble();
		case JsonValueKind.String:
			return e.GetString();
		case JsonValueKind.True:
			return true;
		case JsonValueKind.False:
			return false;
		}
		return null;
	}
}
