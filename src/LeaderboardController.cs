/*
 * Sets the leaderboard table's row count once at start, from the loaded Facebook photos when
 * logged in or the local leaderboard otherwise. Awake caches the Animator that
 * OnFinishStartedAnimation triggers, and BackButtonPressed tells listeners to close the view.
 */
using System;
using System.Collections;
using UnityEngine;

public class LeaderboardController : MonoBehaviour {
	private Animator anim;
	
	public event Action<GameObject, string> OnCloseLeaderboard;
	
	[SerializeField]
	public GameObject tableController;
	
	private void Awake() {
		anim = gameObject.GetComponent<Animator>();
	}
	
	private void Start() {
		if (tableController != null) {
			int recordsCount = 0;
			// A null local leaderboard leaves the count at zero, so the table is built empty.
			if (ELNETROSocial.Instance.IsFBLogged()) {
				recordsCount = ELNETROLoadPhotos.Instance.Count;
			} else {
				ArrayList lb = ELNETROUsersStatistic.sharedManager.Leaderboard;
				if (lb != null) {
					recordsCount = lb.Count;
				}
			}
			(tableController.GetComponent(typeof(Tacticsoft.Examples.SimpleTableViewController)) as Tacticsoft.Examples.SimpleTableViewController).RowCount = recordsCount;
		}
	}
	
	/// <summary>
	/// The ShowTable trigger is skipped when no Animator was found, but the status bar is still
	/// shown.
	/// </summary>
	public void OnFinishStartedAnimation() {
		if (anim != null) {
			anim.SetTrigger("ShowTable");
		}
		
		StatusbarEventsPull.Instance.PublishShowStatusbar(true);
	}
	
	private void BackButtonPressed() {
		SoundsEventsPull.Instance.PublishPlaySound(SOUNDS_LIST.SL_BUTTON_CLICK);
		if (OnCloseLeaderboard != null) {
			// The string argument is always null here, so listeners only learn which GameObject is
			// closing.
			OnCloseLeaderboard(gameObject, null);
		}
	}
}
