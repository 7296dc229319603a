/*
 * Booster purchase panel. UpdateData fills three count and price rows for the bomb or slower
 * booster and shows its info block. The purchase buttons request a refill by row index, and a
 * successful result plays the hide animation. The back button raises OnCloseBooster so the owner
 * can close the panel.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class getBoosterController : MonoBehaviour {
	public GameObject SlowBoosterInfo;
	public GameObject BombBoosterInfo;
	
	public Text BoosterCountText1;
	public Text BoosterCountText2;
	public Text BoosterCountText3;
	
	public Text BoosterPriceText1;
	public Text BoosterPriceText2;
	public Text BoosterPriceText3;
	
	public event Action<GameObject> OnCloseBooster; //заглушка для анимации
	/// <summary>
	/// Set by UpdateData. Purchases publish nothing unless it is bomb or slower.
	/// </summary>
	private BOOSTER_TYPE bType;
	
	private Animator anim;
	
	void Awake() {
		// The purchase callbacks use anim, so Awake must run before any purchase completes.
		anim = gameObject.GetComponent<Animator>();
	}

	public void BackButton_Pressed() {
		SoundsEventsPull.Instance.PublishPlaySound(SOUNDS_LIST.SL_BUTTON_CLICK);
		
		if (OnCloseBooster != null) {
			OnCloseBooster(gameObject);
		}
	}
	
	/// <summary>
	/// Only the matching info object is activated; the other one is not deactivated here.
	/// </summary>
	public void UpdateData(BOOSTER_TYPE type) {
		bType=type;
		
		if (bType == BOOSTER_TYPE.BT_BOMB) {
			BombBoosterInfo.SetActive(true);
			// Rows 0 to 2 map to tiers 0 to 2 of the scenario tables, and the same indices are
			// sent on purchase.
			BoosterCountText1.text=ELNETROScenario.Instance.MaxBoosterBombCount(0).ToString();
			BoosterCountText2.text=ELNETROScenario.Instance.MaxBoosterBombCount(1).ToString();
			BoosterCountText3.text=ELNETROScenario.Instance.MaxBoosterBombCount(2).ToString();
			BoosterPriceText1.text=ELNETROScenario.Instance.BoosterBombPrice(0).ToString();
			BoosterPriceText2.text=ELNETROScenario.Instance.BoosterBombPrice(1).ToString();
			BoosterPriceText3.text=ELNETROScenario.Instance.BoosterBombPrice(2).ToString();
		} else if (bType == BOOSTER_TYPE.BT_SLOWER) {
			SlowBoosterInfo.SetActive(true);
			BoosterCountText1.text=ELNETROScenario.Instance.MaxBoosterSlowerCount(0).ToString();
			BoosterCountText2.text=ELNETROScenario.Instance.MaxBoosterSlowerCount(1).ToString();
			BoosterCountText3.text=ELNETROScenario.Instance.MaxBoosterSlowerCount(2).ToString();
			BoosterPriceText1.text=ELNETROScenario.Instance.BoosterSlowerPrice(0).ToString();
			BoosterPriceText2.text=ELNETROScenario.Instance.BoosterSlowerPrice(1).ToString();
			BoosterPriceText3.text=ELNETROScenario.Instance.BoosterSlowerPrice(2).ToString();
		} 
	}
	
	public void PurchaseButton_Pressed(tk2dUIItem item) {
		SoundsEventsPull.Instance.PublishPlaySound(SOUNDS_LIST.SL_BUTTON_CLICK);
		
		// The index comes from the button name, and any unknown name falls back to tier 2.
		int index=2;
		if (item.name=="BuyBooster0") {
			index=0;
		} else if (item.name=="BuyBooster1") {
			index=1;
		} else if (item.name=="BuyBooster2") {
			index=2;
		}
		if (bType == BOOSTER_TYPE.BT_BOMB)
		{
			// The callback runs when the refill completes. The panel hides only on SDR_OK;
			// otherwise it stays open.
			UniversalPopupEventsPull.Instance.PublishRefillBombBoosters(index,(SYNC_DATA_RESULT result)=>{
				if (result == SYNC_DATA_RESULT.SDR_OK)
				{
					//закрыть
					anim.SetTrigger("HidePurchases");
				}
			});
		} else if (bType == BOOSTER_TYPE.BT_SLOWER)
		{
			UniversalPopupEventsPull.Instance.PublishRefillSlowerBoosters(index,(SYNC_DATA_RESULT result)=>{
				if (result == SYNC_DATA_RESULT.SDR_OK) {
					//закрыть
					anim.SetTrigger("HidePurchases");
				}
			});
		}
	}

}
