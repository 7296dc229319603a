/*
 * Runs the in-app purchase screen. OnUpdateData fills the energy counts, prices and no-ads state,
 * and the purchase buttons open a popup that walks through a chain of steps. A button sets
 * purchaseType and instantiates the popup with a Connecting message tagged ST_PURCHASE or
 * ST_RESTORE_PURCHASE. The popup's show event calls OnShowUniversalPopupHub, which fetches product
 * data, buys or restores, and closes with a result step. The close event calls
 * OnCloseUniversalPopupHub, which reopens the popup with a message and a next step until ST_FINISH
 * destroys it; purchaseType and purchaseFinishText carry state between these stages.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ELNETROLocalizationSystem;
using ExtraTypeList;

public class PurchaseHubController : MonoBehaviour
{
	/// <summary>
	/// Raised with this object when the hub should close, from the back button or on
	/// ST_FINISH_WITH_CLOSE.
	/// </summary>
	public event Action<GameObject> OnCloseInAppPurchasesHub;
	public GameObject universalPopupHubPref;


	public GameObject noAdsNotPurchased;
	public GameObject noAdsPurchased;

	/// <summary>
	/// The popup created by the latest PurchaseButton_Pressed; every step handler reaches the popup
	/// controller through this field.
	/// </summary>
	private GameObject universalPopupHub;

	// Связи с Unity
	// Текст на prefab - 5 EnergyHub справа
	public Text EnergyCountText1;

	public Text EnergyCountText2;

	public Text EnergyCountText3;

	public Text EnergyCountText4;

	// Цены под кнопками под prefab - 4 EnergyHUB слева
	public Text EnergyPriceText1;

	public Text EnergyPriceText2;

	public Text EnergyPriceText3;

	public Text EnergyPriceText4;

	// цена дизейбла под кнопкой
	public Text DisableAdsPriceText;

	// Локальные переменные
	private PURCHASE_TYPE purchaseType	= PURCHASE_TYPE.PT_EMPTY;

	/// <summary>
	/// Message shown at ST_PURCHASE_FINISH, set by the purchase callback before it closes the
	/// popup; empty for a no-ads product that was already owned.
	/// </summary>
	private string purchaseFinishText = string.Empty;

	/// <summary>
	/// Runs on the update-data event: refreshes the purchase cache, writes the four energy pack
	/// counts and prices plus the no-ads price, then shows whichever no-ads panel matches the
	/// current state.
	/// </summary>
	private void OnUpdateData()
	{
		ELNETROPurchases.Instance.InitializeCache();

		EnergyCountText1.text = ELNETROPurchases.Instance.PurchaseTypeToEnergyCount(PURCHASE_TYPE.PT_ENERGY_1);
		EnergyCountText2.text = ELNETROPurchases.Instance.PurchaseTypeToEnergyCount(PURCHASE_TYPE.PT_ENERGY_2);
		EnergyCountText3.text = ELNETROPurchases.Instance.PurchaseTypeToEnergyCount(PURCHASE_TYPE.PT_ENERGY_3);
		EnergyCountText4.text = ELNETROPurchases.Instance.PurchaseTypeToEnergyCount(PURCHASE_TYPE.PT_ENERGY_4);

		EnergyPriceText1.text = ELNETROPurchases.Instance.PurchaseTypeToEnergyPrice(PURCHASE_TYPE.PT_ENERGY_1);
		EnergyPriceText2.text = ELNETROPurchases.Instance.PurchaseTypeToEnergyPrice(PURCHASE_TYPE.PT_ENERGY_2);
		EnergyPriceText3.text = ELNETROPurchases.Instance.PurchaseTypeToEnergyPrice(PURCHASE_TYPE.PT_ENERGY_3);
		EnergyPriceText4.text = ELNETROPurchases.Instance.PurchaseTypeToEnergyPrice(PURCHASE_TYPE.PT_ENERGY_4);

		DisableAdsPriceText.text = ELNETROPurchases.Instance.PurchaseTypeToEnergyPrice(PURCHASE_TYPE.PT_DISABLE_ADS);

		bool noAds = ELNETROScenario.Instance.NoAds;

		noAdsPurchased.SetActive(noAds);
		noAdsNotPurchased.SetActive(!noAds);
	}

	void Awake()
	{
		PurchaseControllerEventsPull.Instance.SubscibeUpdateData(OnUpdateData);
	}

	/// <summary>
	/// Handles the popup's show event for the current step. ST_PURCHASE and ST_RESTORE_PURCHASE
	/// start store work and close with a result step; ST_ERROR and ST_OK close with ST_FINISH;
	/// ST_RESTORE_FINISH closes with itself.
	/// </summary>
	private void OnShowUniversalPopupHub(STEP_TYPE step)
	{
		if(step == STEP_TYPE.ST_PURCHASE)
		{
			// Product data is fetched before each purchase; a failure here or in the purchase
			// itself closes the popup with ST_ERROR.
			ELNETROPurchases.Instance.GetProductData((bool success) => {
				if(success)
				{
					ELNETROPurchases.Instance.PurchaseProduct(purchaseType, (bool success2, int energyCount, string transactionID) => {
						if(success2)
						{
							print ("1: " + purchaseType + " " + energyCount + " " + transactionID);
							if(purchaseType == PURCHASE_TYPE.PT_DISABLE_ADS)
							{
								STEP_TYPE stepType = STEP_TYPE.ST_PURCHASE_FINISH;
								
								purchaseFinishText = ELNETROLocalizationManager.sharedManager.localizedStringForKey("PurchaseTrue");
								// An energy count of -1 on the no-ads product means it was already
								// owned: the flow moves to ST_ALREADY_PURCHASED with no finish
								// text, and no-ads is still set.
								if(energyCount == -1)
								{
									stepType = STEP_TYPE.ST_ALREADY_PURCHASED;

									purchaseFinishText = string.Empty;
								}

								ELNETROScenario.Instance.SetNoAds();

								PurchaseControllerEventsPull.Instance.PublishUpdateData();

								// With a non-empty social profile the popup closes only inside the
								// sync callback, so the result message waits until the sync
								// completes.
								if(!ELNETROScenario.Instance.EmptyFBProfile)
								{
									SocialEventsPull.Instance.PublishNeedSocialSynchronize((SYNC_DATA_RESULT result) => {
										universalPopupHub.GetComponent<UniversalPopupController>().ClosePopup(stepType);
									});
								}
								else
								{
									universalPopupHub.GetComponent<UniversalPopupController>().ClosePopup(stepType);
								}
							}
							else
							{
								// Energy path: records analytics, builds the finish text by
								// passing energyCount to string.Format on the localized template,
								// then credits the energy.
								ELNETROFlurryAnalitics.Instance.Purchased(transactionID, energyCount);

								purchaseFinishText = string.Format(ELNETROLocalizationManager.sharedManager.localizedStringForKey("PurchaseEnergyTrue"), energyCount);
								print ("2: " + transactionID + "; " + energyCount);
								ELNETROScenario.Instance.PurchaseEnergy(transactionID, energyCount);

								if(!ELNETROScenario.Instance.EmptyFBProfile)
								{
									print ("3: ");									
									SocialEventsPull.Instance.PublishPurchaseEnergy((SYNC_DATA_RESULT result) => {
										universalPopupHub.GetComponent<UniversalPopupController>().ClosePopup(STEP_TYPE.ST_PURCHASE_FINISH);
										
										print ("4: ");

										// The status bar is refreshed after the close so it
										// reflects the credited energy.
										StatusbarEventsPull.Instance.PublishUpdateContent();
									}, 0);
								}
								else
								{
									print ("3a: ");	

									universalPopupHub.GetComponent<UniversalPopupController>().ClosePopup(STEP_TYPE.ST_PURCHASE_FINISH);

									StatusbarEventsPull.Instance.PublishUpdateContent();
								}
							}
						}
						else
						{
							universalPopupHub.GetComponent<UniversalPopupController>().ClosePopup(STEP_TYPE.ST_ERROR);
						}
					});
				}
				else
				{
					universalPopupHub.GetComponent<UniversalPopupController>().ClosePopup(STEP_TYPE.ST_ERROR);
				}
			});
		}
		else if(step == STEP_TYPE.ST_RESTORE_PURCHASE)
		{
			ELNETROPurchases.Instance.GetProductData((bool success) => {
				if(success)
				{
					ELNETROPurchases.Instance.RestorePurchasedProduct((bool success2, bool purchased) => {
						if(success2)
						{
							// A successful restore with nothing owned closes with
							// ST_RESTORE_NOTHING, which shows the RestoreNothing message.
							if(!purchased)
							{
								universalPopupHub.GetComponent<UniversalPopupController>().ClosePopup(STEP_TYPE.ST_RESTORE_NOTHING);
							}
							else
							{
								ELNETROScenario.Instance.SetNoAds();

								PurchaseControllerEventsPull.Instance.PublishUpdateData();

								if(!ELNETROScenario.Instance.EmptyFBProfile)
								{
									SocialEventsPull.Instance.PublishNeedSocialSynchronize((SYNC_DATA_RESULT result) => {
										universalPopupHub.GetComponent<UniversalPopupController>().ClosePopup(STEP_TYPE.ST_RESTORE_FINISH);
									});
								}
								else
								{
									universalPopupHub.GetComponent<UniversalPopupController>().ClosePopup(STEP_TYPE.ST_RESTORE_FINISH);
								}
							}
						}
						else
						{
							universalPopupHub.GetComponent<UniversalPopupController>().ClosePopup(STEP_TYPE.ST_ERROR);
						}
					});
				}
				else
				{
					universalPopupHub.GetComponent<UniversalPopupController>().ClosePopup(STEP_TYPE.ST_ERROR);
				}
			});
		}
		else if(step == STEP_TYPE.ST_ERROR)
		{

			// ST_ERROR and ST_OK arrive after a result message was shown; closing with ST_FINISH
			// makes OnCloseUniversalPopupHub destroy the popup.
			universalPopupHub.GetComponent<UniversalPopupController>().ClosePopup(STEP_TYPE.ST_FINISH);
		}
		else if(step == STEP_TYPE.ST_OK)
		{
			print ("6:");
			universalPopupHub.GetComponent<UniversalPopupController>().ClosePopup(STEP_TYPE.ST_FINISH);
		}
		else if(step == STEP_TYPE.ST_RESTORE_FINISH)
		{
			// Reached after the already-purchased message, whose next step is ST_RESTORE_FINISH,
			// so that case ends by showing the restore-success message.
			universalPopupHub.GetComponent<UniversalPopupController>().ClosePopup(STEP_TYPE.ST_RESTORE_FINISH);
		}
	}

	/// <summary>
	/// Handles the popup's close event. Result steps reopen the popup with a message and a next
	/// step reported after 2 real seconds, while ST_FINISH and ST_FINISH_WITH_CLOSE destroy it.
	/// Example: ST_PURCHASE_FINISH shows purchaseFinishText tagged ST_OK, and ST_OK's show event
	/// then closes with ST_FINISH.
	/// </summary>
	private void OnCloseUniversalPopupHub(STEP_TYPE step)
	{
		if(step == STEP_TYPE.ST_ERROR)
		{
			universalPopupHub.GetComponent<UniversalPopupController>().ShowPopup(POPUP_CONTENT_TYPE.PCT_TEXT, ELNETROLocalizationManager.sharedManager.localizedStringForKey("ErrorConnectPlayMarket"), STEP_TYPE.ST_ERROR, 2f);
		}
		else if(step == STEP_TYPE.ST_ALREADY_PURCHASED)
		{
			universalPopupHub.GetComponent<UniversalPopupController>().ShowPopup(POPUP_CONTENT_TYPE.PCT_TEXT, ELNETROLocalizationManager.sharedManager.localizedStringForKey("AlreadyPurchased"), STEP_TYPE.ST_RESTORE_FINISH, 2f);
		}
		else if(step == STEP_TYPE.ST_PURCHASE_NOTHING)
		{
			universalPopupHub.GetComponent<UniversalPopupController>().ShowPopup(POPUP_CONTENT_TYPE.PCT_TEXT, ELNETROLocalizationManager.sharedManager.localizedStringForKey("PurchaseNothing"), STEP_TYPE.ST_ERROR, 2f);
		}
		else if(step == STEP_TYPE.ST_RESTORE_NOTHING)
		{
			universalPopupHub.GetComponent<UniversalPopupController>().ShowPopup(POPUP_CONTENT_TYPE.PCT_TEXT, ELNETROLocalizationManager.sharedManager.localizedStringForKey("RestoreNothing"), STEP_TYPE.ST_ERROR, 2f);
		}
		else if(step == STEP_TYPE.ST_PURCHASE_FINISH)
		{
			print ("5: ");
			universalPopupHub.GetComponent<UniversalPopupController>().ShowPopup(POPUP_CONTENT_TYPE.PCT_TEXT, purchaseFinishText, STEP_TYPE.ST_OK, 2f);
		}
		else if(step == STEP_TYPE.ST_RESTORE_FINISH)
		{
			universalPopupHub.GetComponent<UniversalPopupController>().ShowPopup(POPUP_CONTENT_TYPE.PCT_TEXT, ELNETROLocalizationManager.sharedManager.localizedStringForKey("RestoreTrue"), STEP_TYPE.ST_OK, 2f);
		}
		else if(step == STEP_TYPE.ST_FINISH)
		{
			// Releases the touch freeze set when the popup was created.
			Destroy(universalPopupHub);

			CameraParams.TouchFreeze = false;
		}
		else if(step == STEP_TYPE.ST_FINISH_WITH_CLOSE)
		{
			Destroy(universalPopupHub);

			if(OnCloseInAppPurchasesHub != null)
			{
				OnCloseInAppPurchasesHub(gameObject);
			}
		}

	}

	/// <summary>
	/// Maps the pressed item's name to a purchase type; an unmatched name leaves PT_EMPTY, and the
	/// restore button keeps PT_EMPTY but switches the first step to ST_RESTORE_PURCHASE.
	/// </summary>
	public void PurchaseButton_Pressed(tk2dUIItem item)
	{
		SoundsEventsPull.Instance.PublishPlaySound(SOUNDS_LIST.SL_BUTTON_CLICK);

		STEP_TYPE stType = STEP_TYPE.ST_PURCHASE;

		purchaseType = PURCHASE_TYPE.PT_EMPTY;
		if(item.name == "buyenergy1")
		{
			purchaseType = PURCHASE_TYPE.PT_ENERGY_1;
		}
		else if(item.name == "buyenergy2")
		{
			purchaseType = PURCHASE_TYPE.PT_ENERGY_2;
		}
		else if(item.name == "buyenergy3")
		{
			purchaseType = PURCHASE_TYPE.PT_ENERGY_3;
		}
		else if(item.name == "buyenergy4")
		{
			purchaseType = PURCHASE_TYPE.PT_ENERGY_4;
		}
		else if(item.name == "disableads")
		{
			purchaseType = PURCHASE_TYPE.PT_DISABLE_ADS;
		} 
		else if(item.name == "disableadsRestore")
		{
			stType = STEP_TYPE.ST_RESTORE_PURCHASE;
		}

		universalPopupHub = Instantiate(universalPopupHubPref);
		universalPopupHub.name = "universalPopupHub";
		if (universalPopupHub != null)
		{		
			CameraParams.TouchFreeze = true;
			
			// Handlers are attached before ShowPopup so the popup's show event reaches
			// OnShowUniversalPopupHub with the first step.
			universalPopupHub.GetComponent<UniversalPopupController>().OnShowContext += OnShowUniversalPopupHub;
			universalPopupHub.GetComponent<UniversalPopupController>().OnCloseContext += OnCloseUniversalPopupHub;
			
			universalPopupHub.SetActive(true);
			
			universalPopupHub.GetComponent<UniversalPopupController>().ShowPopup(POPUP_CONTENT_TYPE.PCT_TEXT, ELNETROLocalizationManager.sharedManager.localizedStringForKey("Connecting"), stType);
		}
	}

	public void BackButton_Pressed()
	{	
		SoundsEventsPull.Instance.PublishPlaySound(SOUNDS_LIST.SL_BUTTON_CLICK);

		if(OnCloseInAppPurchasesHub != null)
		{
			OnCloseInAppPurchasesHub(gameObject);
		}
	}
}
