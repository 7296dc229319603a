/*
 * Runs the booster refill and gift popups for the whole game: one surviving instance subscribes in
 * Awake to three requests from UniversalPopupEventsPull and answers each by calling back at once,
 * showing a message, or starting a purchase. Each refill request stores its callback, booster
 * index and a default SDR_ERROR result in fields, and the popup's show, close and button events
 * route back into this object, which moves between steps by closing or reshowing the popup with a
 * STEP_TYPE. Only the ST_FINISH close destroys the popup, unfreezes touch and delivers the stored
 * result, so any popup path that should report back has to end there.
 */
using UnityEngine;

public class UniversalPopupControllerScript : MonoBehaviour 
{
    public GameObject universalPopupHubPref;
    /// <summary>
    /// The popup on screen, if any; every new popup destroys the previous one first, so at most one
    /// exists.
    /// </summary>
    private GameObject universalPopupHub;
    /// <summary>
    /// Static, so any instance created after the first, for example when a scene loads again, finds
    /// it set and destroys itself.
    /// </summary>
    private static bool isCreated = false;
    /// <summary>
    /// Booster index of the latest request; the purchase callbacks read it when they complete, not
    /// when the request was made.
    /// </summary>
    private int globalIndex;
    /// <summary>
    /// Reset to SDR_ERROR by each refill request and reported on ST_FINISH, so a flow that never
    /// sets it reports an error.
    /// </summary>
    private SYNC_DATA_RESULT globalResult = SYNC_DATA_RESULT.SDR_ERROR;
    /// <summary>
    /// Callback of the latest request; a newer request or a gift replaces it.
    /// </summary>
    private System.Action<SYNC_DATA_RESULT> globalResultDelegate;
	
	void Awake() 
    {
        if (isCreated) {
            Destroy(gameObject);
            return;
        }
        isCreated = true;
        
        DontDestroyOnLoad(transform.gameObject);
        
        UniversalPopupEventsPull.Instance.SubscibeRefillBombBoosters(OnNeedToRefillBombBoosters);
        UniversalPopupEventsPull.Instance.SubscibeRefillSlowerBoosters(OnNeedToRefillSlowerBoosters);
        UniversalPopupEventsPull.Instance.SubscibeGetGift(OnNeedToGetGift);
	}

    /// <summary>
    /// Freezes touch and shows a localized text popup with the given buttons. Unlike the refill
    /// popups it also wires OnButtonClick, and its step ST_PURCHASE_ENERGY matches the branch of
    /// OnShowUniversalPopupHub that only unfreezes touch, so the buttons can be used.
    /// </summary>
    void ShowSimpleMessage(string message, UP_BUTTON_TYPE[] buttons)
    {
        if (universalPopupHub != null) Destroy(universalPopupHub);
        CameraParams.TouchFreeze = true;
        
        universalPopupHub = Instantiate(universalPopupHubPref);
        universalPopupHub.name = "universalPopupHub";
        if (universalPopupHub != null) 
        {
            universalPopupHub.GetComponent<UniversalPopupController>().OnShowContext += OnShowUniversalPopupHub;
            universalPopupHub.GetComponent<UniversalPopupController>().OnCloseContext += OnCloseUniversalPopupHub;
            universalPopupHub.GetComponent<UniversalPopupController>().OnButtonClick += OnButtonClick;
            universalPopupHub.SetActive(true);
            universalPopupHub.GetComponent<UniversalPopupController>().ShowButtons(buttons);
            universalPopupHub.GetComponent<UniversalPopupController>().ShowPopup(POPUP_CONTENT_TYPE.PCT_TEXT, ELNETROLocalizationManager.sharedManager.localizedStringForKey(message), STEP_TYPE.ST_PURCHASE_ENERGY);
        }
    }

    /// <summary>
    /// Resolves in four ways: bombs still left report SDR_OK at once; a price above the energy
    /// balance shows the NoEnergy message, which reports the stored SDR_ERROR when it finishes; a
    /// non-empty FB profile shows a Connecting popup whose show event starts a purchase; otherwise
    /// the refill is made locally.
    /// </summary>
    void OnNeedToRefillBombBoosters(int index, System.Action<SYNC_DATA_RESULT> result)
    {
        globalResultDelegate = result;
        globalResult = SYNC_DATA_RESULT.SDR_ERROR;
        globalIndex = index;

        if (ELNETROScenario.Instance.BoosterBombCount > 0) {
            globalResult = SYNC_DATA_RESULT.SDR_OK;
            if (globalResultDelegate != null) globalResultDelegate(globalResult);
            return;
        }
    
        if (ELNETROScenario.Instance.BoosterBombPrice(index) > ELNETROScenario.Instance.EnergyCurrency) {
            ShowSimpleMessage("NoEnergy", new UP_BUTTON_TYPE[]{ UP_BUTTON_TYPE.UP_CLOSE, UP_BUTTON_TYPE.UP_ENERGY });
            return;
        }

        if (!ELNETROScenario.Instance.EmptyFBProfile) 
        {
            if (universalPopupHub != null) Destroy(universalPopupHub);
            CameraParams.TouchFreeze = true;
            
            universalPopupHub = Instantiate(universalPopupHubPref);
            universalPopupHub.name = "universalPopupHub";
            // No button handler is wired here, so this popup moves on only through the purchase
            // answer handled in OnShowUniversalPopupHub.
            if (universalPopupHub != null) 
            {
                universalPopupHub.GetComponent<UniversalPopupController>().OnShowContext += OnShowUniversalPopupHub;
                universalPopupHub.GetComponent<UniversalPopupController>().OnCloseContext += OnCloseUniversalPopupHub;
                universalPopupHub.SetActive(true);
                universalPopupHub.GetComponent<UniversalPopupController>().ShowPopup(
                    POPUP_CONTENT_TYPE.PCT_TEXT, 
                    ELNETROLocalizationManager.sharedManager.localizedStringForKey("Connecting"),
                    STEP_TYPE.ST_REFILL_BOMB_BOOSTERS,
                    2f
                );
            }
            return;
        }
        
        // A local refill can still fail for lack of money, which leaves globalResult at SDR_ERROR
        // for the NoEnergy popup to report.
        SYNC_DATA_RESULT res = ELNETROScenario.Instance.RefillLocalBoosterBombCount(index);
        if (res == SYNC_DATA_RESULT.SDR_NO_MONEY) {
            ShowSimpleMessage("NoEnergy", new UP_BUTTON_TYPE[]{ UP_BUTTON_TYPE.UP_CLOSE, UP_BUTTON_TYPE.UP_ENERGY });
            return;
        }
        
        StatusbarEventsPull.Instance.PublishUpdateContent();
        globalResult = SYNC_DATA_RESULT.SDR_OK;
        if (globalResultDelegate != null) globalResultDelegate(globalResult);
    }

    /// <summary>
    /// Same four outcomes as OnNeedToRefillBombBoosters, using the slower booster count, price and
    /// refill.
    /// </summary>
    void OnNeedToRefillSlowerBoosters(int index, System.Action<SYNC_DATA_RESULT> result)
    {
        globalResultDelegate = result;
        globalResult = SYNC_DATA_RESULT.SDR_ERROR;
        globalIndex = index;

        if (ELNETROScenario.Instance.BoosterSlowerCount > 0) {
            globalResult = SYNC_DATA_RESULT.SDR_OK;
            if (globalResultDelegate != null) globalResultDelegate(globalResult);
            return;
        }

        if (ELNETROScenario.Instance.BoosterSlowerPrice(index) > ELNETROScenario.Instance.EnergyCurrency) {
            ShowSimpleMessage("NoEnergy", new UP_BUTTON_TYPE[]{ UP_BUTTON_TYPE.UP_CLOSE, UP_BUTTON_TYPE.UP_ENERGY });
            return;
        }

        if (!ELNETROScenario.Instance.EmptyFBProfile) 
        {
            if (universalPopupHub != null) Destroy(universalPopupHub);
            CameraParams.TouchFreeze = true;

            universalPopupHub = Instantiate(universalPopupHubPref);
            universalPopupHub.name = "universalPopupHub";
            if (universalPopupHub != null) 
            {
                universalPopupHub.GetComponent<UniversalPopupController>().OnShowContext += OnShowUniversalPopupHub;
                universalPopupHub.GetComponent<UniversalPopupController>().OnCloseContext += OnCloseUniversalPopupHub;
                universalPopupHub.SetActive(true);
                universalPopupHub.GetComponent<UniversalPopupController>().ShowPopup(
                    POPUP_CONTENT_TYPE.PCT_TEXT, 
                    ELNETROLocalizationManager.sharedManager.localizedStringForKey("Connecting"),
                    STEP_TYPE.ST_REFILL_SLOWER_BOOSTERS,
                    2f
                );
            }
            return;
        }

        SYNC_DATA_RESULT res = ELNETROScenario.Instance.RefillLocalBoosterSlowerCount(index);
        if (res == SYNC_DATA_RESULT.SDR_NO_MONEY) {
            ShowSimpleMessage("NoEnergy", new UP_BUTTON_TYPE[]{ UP_BUTTON_TYPE.UP_CLOSE, UP_BUTTON_TYPE.UP_ENERGY });
            return;
        }

        StatusbarEventsPull.Instance.PublishUpdateContent();
        globalResult = SYNC_DATA_RESULT.SDR_OK;
        if (globalResultDelegate != null) globalResultDelegate(globalResult);
    }

    /// <summary>
    /// Acts when a popup is shown, keyed by its step. For the two refill steps it starts a purchase
    /// at the booster price for globalIndex and maps the answer to a close step: no internet, no
    /// money and error each get their own step, and any other result sets the booster count to its
    /// maximum, marks SDR_OK and finishes.
    /// </summary>
    void OnShowUniversalPopupHub(STEP_TYPE sType) 
    {
        if (sType == STEP_TYPE.ST_CONNECTING)
        {
            SocialEventsPull.Instance.PublishFacebookLoginButtonClick();
            return;
        }

        if (sType == STEP_TYPE.ST_REFILL_BOMB_BOOSTERS) 
        {
            int price = ELNETROScenario.Instance.BoosterBombPrice(globalIndex);
            print("10: price: " + price);
            SocialEventsPull.Instance.PublishPurchaseEnergy(
                (SYNC_DATA_RESULT result) => {
                    print("11:" + result);
                    if (result == SYNC_DATA_RESULT.SDR_NO_INTERNET) 
                        universalPopupHub.GetComponent<UniversalPopupController>().ClosePopup(STEP_TYPE.ST_NOT_INTERNET);
                    else if (result == SYNC_DATA_RESULT.SDR_NO_MONEY) 
                        universalPopupHub.GetComponent<UniversalPopupController>().ClosePopup(STEP_TYPE.ST_NO_MONEY);
                    else if (result == SYNC_DATA_RESULT.SDR_ERROR) 
                        universalPopupHub.GetComponent<UniversalPopupController>().ClosePopup(STEP_TYPE.ST_ERROR);
                    else 
                    {
                        // Sets the count straight to the maximum for globalIndex as read now,
                        // rather than adding to it.
                        ELNETROScenario.Instance.BoosterBombCount = ELNETROScenario.Instance.MaxBoosterBombCount(globalIndex);
                        globalResult = SYNC_DATA_RESULT.SDR_OK;
                        universalPopupHub.GetComponent<UniversalPopupController>().ClosePopup(STEP_TYPE.ST_FINISH);
                    }
                },
                price
            );
            return;
        }

        if (sType == STEP_TYPE.ST_REFILL_SLOWER_BOOSTERS)
        {
            int price = ELNETROScenario.Instance.BoosterSlowerPrice(globalIndex);
            print("20: price: " + price);
            SocialEventsPull.Instance.PublishPurchaseEnergy(
                (SYNC_DATA_RESULT result) => {
                    print("21:" + result);
                    if (result == SYNC_DATA_RESULT.SDR_NO_INTERNET) 
                        universalPopupHub.GetComponent<UniversalPopupController>().ClosePopup(STEP_TYPE.ST_NOT_INTERNET);
                    else if (result == SYNC_DATA_RESULT.SDR_NO_MONEY) 
                        universalPopupHub.GetComponent<UniversalPopupController>().ClosePopup(STEP_TYPE.ST_NO_MONEY);
                    else if (result == SYNC_DATA_RESULT.SDR_ERROR) 
                        universalPopupHub.GetComponent<UniversalPopupController>().ClosePopup(STEP_TYPE.ST_ERROR);
                    else 
                    {
                        ELNETROScenario.Instance.BoosterSlowerCount = ELNETROScenario.Instance.MaxBoosterSlowerCount(globalIndex);
                        globalResult = SYNC_DATA_RESULT.SDR_OK;
                        universalPopupHub.GetComponent<UniversalPopupController>().ClosePopup(STEP_TYPE.ST_FINISH);
                    }
                },
                price
            );
            return;
        }

        // Message popups stay open for their buttons; only touch is released.
        if (sType == STEP_TYPE.ST_PURCHASE_ENERGY)
        {
            CameraParams.TouchFreeze = false;
            return;
        }

        // Any step without its own branch, such as the ST_ERROR and ST_NOT_INTERNET popups reshown
        // by OnCloseUniversalPopupHub, is closed with ST_FINISH as soon as it shows.
        universalPopupHub.GetComponent<UniversalPopupController>().ClosePopup(STEP_TYPE.ST_FINISH);   
    }

    /// <summary>
    /// Acts when a popup closes, keyed by its close step: error and no internet reshow the popup
    /// with a text, no money replaces it with the NoEnergy message, the energy step opens the store
    /// while leaving the popup in place, and ST_FINISH ends the flow.
    /// </summary>
    void OnCloseUniversalPopupHub(STEP_TYPE sType) 
    {
        if (sType == STEP_TYPE.ST_ERROR) 
        {
            universalPopupHub.GetComponent<UniversalPopupController>().ShowPopup(
                POPUP_CONTENT_TYPE.PCT_TEXT, 
                ELNETROLocalizationManager.sharedManager.localizedStringForKey("ErrorConnect"),
                STEP_TYPE.ST_ERROR,
                2f
            );
            return;
        }

        if (sType == STEP_TYPE.ST_NOT_INTERNET) 
        {
            universalPopupHub.GetComponent<UniversalPopupController>().ShowPopup(
                POPUP_CONTENT_TYPE.PCT_TEXT, 
                ELNETROLocalizationManager.sharedManager.localizedStringForKey("NoInternetConnection"),
                STEP_TYPE.ST_NOT_INTERNET,
                2f
            );
            return;
        }
        
        if (sType == STEP_TYPE.ST_NO_MONEY) 
        {
            ShowSimpleMessage("NoEnergy", new UP_BUTTON_TYPE[]{ UP_BUTTON_TYPE.UP_CLOSE, UP_BUTTON_TYPE.UP_ENERGY });
            return;
        }
    
        if (sType == STEP_TYPE.ST_PURCHASE_ENERGY)
        {
            FBConnectEventsPull.Instance.PublishShowEnergyStore();
            return;
        }
        
        if (sType == STEP_TYPE.ST_FINISH) 
        {
            StatusbarEventsPull.Instance.PublishUpdateContent();
            
            // The callback runs only after the popup is gone and touch is free, with SDR_OK after
            // a successful purchase and otherwise the SDR_ERROR set by the request.
            Destroy(universalPopupHub);
            CameraParams.TouchFreeze = false;
            if (globalResultDelegate != null) globalResultDelegate(globalResult);
        }
    }

    /// <summary>
    /// Close and middle buttons end the flow with ST_FINISH; the energy button closes with
    /// ST_PURCHASE_ENERGY, which opens the store; any other button is ignored.
    /// </summary>
    void OnButtonClick(UP_BUTTON_TYPE buttonType)
    {
        if (buttonType == UP_BUTTON_TYPE.UP_CLOSE || buttonType == UP_BUTTON_TYPE.UP_MID) 
        {
            universalPopupHub.GetComponent<UniversalPopupController>().ClosePopup(STEP_TYPE.ST_FINISH);   
            return;
        }
        
        if (buttonType == UP_BUTTON_TYPE.UP_ENERGY) 
        {
            universalPopupHub.GetComponent<UniversalPopupController>().ClosePopup(STEP_TYPE.ST_PURCHASE_ENERGY);   
            return;
        }
    }

    void OnNeedToGetGift(bool refillBombBuster, bool refillSlowerBuster) 
    {
        // The gift answers no refill request, so closing it calls back none.
        globalResultDelegate = null;
        // The single middle button closes this message with ST_FINISH, which destroys it and
        // unfreezes touch.
        ShowSimpleMessage("GiftRefilledBoosters", new UP_BUTTON_TYPE[]{ UP_BUTTON_TYPE.UP_MID });
    }

}
