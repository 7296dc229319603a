using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Tacticsoft.Examples
{
	/// <summary>
	/// The leaderboard table: one row a player (rank, name, score), from the server's leaderboard when signed in,
	/// else the local one.
	/// </summary>
	public class SimpleTableViewController : MonoBehaviour
	{
		public GameObject rowPrefab;
		public Transform content;

		public int RowCount
		{
			set
			{
				foreach (Transform row in content)
					Destroy(row.gameObject);
				ArrayList rows = ELNETROSocial.Instance.IsFBLogged() ? ELNETROSocial.Instance.LeaderboardData["leaderboard"] as ArrayList : ELNETROUsersStatistic.sharedManager.Leaderboard;
				for (int i = 0; rows != null && i < value && i < rows.Count; i++)
				{
					Hashtable data = rows[i] as Hashtable;
					GameObject row = Instantiate(rowPrefab);
					row.name = "Row" + (i + 1);
					row.transform.SetParent(content);
					row.transform.Find("Rank").GetComponent<Text>().text = (i + 1).ToString();
					row.transform.Find("Name").GetComponent<Text>().text = System.Convert.ToString(data["name"]);
					row.transform.Find("Score").GetComponent<Text>().text = System.Convert.ToString(data["hiScore"]);
				}
			}
		}
	}
}
