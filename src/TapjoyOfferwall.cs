/*
 * Requests and shows Tapjoy placements and records each callback's outcome in the public output
 * string. ShowOfferwall creates the placement named offerwall and requests content, and the
 * request-success callback then shows it. A placement named by samplePlacementName only raises
 * contentIsReadyForPlacement, which any dismissal clears. Purchase and reward requests are
 * completed at once, and currency callbacks overwrite output with the latest balance or amount.
 * Handlers are attached in OnEnable and detached in OnDisable.
 */
using TapjoyUnity;
using UnityEngine;

public class TapjoyOfferwall : MonoBehaviour
{
    public TJPlacement directPlayPlacement;
    public TJPlacement offerwallPlacement;

    public TJPlacement samplePlacement;

    /// <summary>
    /// Set when the sample placement reports available content, and reset when any placement is
    /// dismissed.
    /// </summary>
    public bool contentIsReadyForPlacement;

    public string samplePlacementName = "video_unit";

    public bool shouldPreload;

    /// <summary>
    /// Status text for the latest callback. Each handler replaces it rather than appending, so only
    /// the last event is kept.
    /// </summary>
    public string output = string.Empty;

    /// <summary>
    /// This method subscribes and OnDisable unsubscribes the same set, so the static TJPlacement
    /// and Tapjoy events stop calling into a disabled or destroyed component. Any handler added to
    /// one list must be added to the other.
    /// </summary>
    private void OnEnable()
    {
        TJPlacement.OnRequestSuccess += HandlePlacementRequestSuccess;
        TJPlacement.OnRequestFailure += HandlePlacementRequestFailure;
        TJPlacement.OnContentReady += HandlePlacementContentReady;
        TJPlacement.OnContentShow += HandlePlacementContentShow;
        TJPlacement.OnContentDismiss += HandlePlacementContentDismiss;
        TJPlacement.OnPurchaseRequest += HandleOnPurchaseRequest;
        TJPlacement.OnRewardRequest += HandleOnRewardRequest;
        TJPlacement.OnVideoStart += HandleVideoStart;
        TJPlacement.OnVideoError += HandleVideoError;
        TJPlacement.OnVideoComplete += HandleVideoComplete;

        Tapjoy.OnAwardCurrencyResponse += HandleAwardCurrencyResponse;
        Tapjoy.OnAwardCurrencyResponseFailure += HandleAwardCurrencyResponseFailure;
        Tapjoy.OnSpendCurrencyResponse += HandleSpendCurrencyResponse;
        Tapjoy.OnSpendCurrencyResponseFailure += HandleSpendCurrencyResponseFailure;
        Tapjoy.OnGetCurrencyBalanceResponse += HandleGetCurrencyBalanceResponse;
        Tapjoy.OnGetCurrencyBalanceResponseFailure += HandleGetCurrencyBalanceResponseFailure;
        Tapjoy.OnEarnedCurrency += HandleEarnedCurrency;
    }

    private void OnDisable()
    {
        TJPlacement.OnRequestSuccess -= HandlePlacementRequestSuccess;
        TJPlacement.OnRequestFailure -= HandlePlacementRequestFailure;
        TJPlacement.OnContentReady -= HandlePlacementContentReady;
        TJPlacement.OnContentShow -= HandlePlacementContentShow;
        TJPlacement.OnContentDismiss -= HandlePlacementContentDismiss;
        TJPlacement.OnPurchaseRequest -= HandleOnPurchaseRequest;
        TJPlacement.OnRewardRequest -= HandleOnRewardRequest;
        TJPlacement.OnVideoStart -= HandleVideoStart;
        TJPlacement.OnVideoError -= HandleVideoError;
        TJPlacement.OnVideoComplete -= HandleVideoComplete;

        Tapjoy.OnAwardCurrencyResponse -= HandleAwardCurrencyResponse;
        Tapjoy.OnAwardCurrencyResponseFailure -= HandleAwardCurrencyResponseFailure;
        Tapjoy.OnSpendCurrencyResponse -= HandleSpendCurrencyResponse;
        Tapjoy.OnSpendCurrencyResponseFailure -= HandleSpendCurrencyResponseFailure;
        Tapjoy.OnGetCurrencyBalanceResponse -= HandleGetCurrencyBalanceResponse;
        Tapjoy.OnGetCurrencyBalanceResponseFailure -= HandleGetCurrencyBalanceResponseFailure;
        Tapjoy.OnEarnedCurrency -= HandleEarnedCurrency;
    }

    public void ShowOfferwall()
    {
        // A new placement is created on every call and replaces the field. Nothing is shown here;
        // showing happens in HandlePlacementRequestSuccess once the request returns.
        offerwallPlacement = TJPlacement.CreatePlacement( "offerwall" );
        offerwallPlacement.RequestContent();
    }

    public void HandlePlacementRequestSuccess(TJPlacement placement)
    {
        // Placements are told apart by name only. The sample placement just flags readiness, the
        // offerwall is shown at once, and any other name with content is left alone. A
        // missing-content result only writes output.
        if (placement.IsContentAvailable())
        {
            if (placement.GetName() == samplePlacementName)
            {
                output                  = "Content available for " + placement.GetName();
                contentIsReadyForPlacement = true;
            }
            else if (placement.GetName() == "offerwall")
            {
                placement.ShowContent();
            }
        }
        else
        {
            output = "No content available for " + placement.GetName();
        }
    }

    public void HandlePlacementRequestFailure(TJPlacement placement, string error)
    {
        output = "Request for " + placement.GetName() + " has failed because: " + error;
    }

    public void HandlePlacementContentReady(TJPlacement placement)
    {
        output = "HandlePlacementContentReady";

        // Shows any placement whose content is available, whatever its name.
        if (placement.IsContentAvailable())
        {
            // Content is available for this placement
            placement.ShowContent();
        }
        else
        {
        }
    }

    public void HandlePlacementContentShow(TJPlacement placement)
    {
    }

    public void HandlePlacementContentDismiss(TJPlacement placement)
    {
        contentIsReadyForPlacement = false;
        output = "TJPlacement " + placement.GetName() + " has been dismissed";
    }

    /// <summary>
    /// Reports the purchase request as complete at once, without making any purchase here.
    /// </summary>
    private void HandleOnPurchaseRequest(TJPlacement placement, TJActionRequest request, string productId)
    {
        /*
         * You may choose to handle your own in-app purchase and tell Tapjoy when the purchase 
         * has completed via:
         * request.Completed();
         */
        request.Completed();
    }

    /// <summary>
    /// The reward request is marked complete without granting anything in this method. Currency
    /// reaches the player through OnEarnedCurrency, which TapjoyManager handles.
    /// </summary>
    private void HandleOnRewardRequest(TJPlacement placement, TJActionRequest request, string itemId, int quantity)
    {
        // request.Completed() would need to be called to complete this transaction...
        request.Completed();
    }

    // ------------------------------------ For online currencies

    public void HandleAwardCurrencyResponse(string currencyName, int balance)
    {
        output = "Awarded Currency -- " + currencyName + " Balance: " + balance;

        // After the new balance is recorded, Tapjoy's own default earned-currency alert is shown.
        Tapjoy.ShowDefaultEarnedCurrencyAlert();
    }

    public void HandleAwardCurrencyResponseFailure(string error)
    {
    }

    public void HandleGetCurrencyBalanceResponse(string currencyName, int balance)
    {
        output = currencyName + " Balance: " + balance;
    }

    public void HandleGetCurrencyBalanceResponseFailure(string error)
    {
    }

    public void HandleSpendCurrencyResponse(string currencyName, int balance)
    {
        output = currencyName + " Balance: " + balance;
    }

    public void HandleSpendCurrencyResponseFailure(string error)
    {
    }

    public void HandleEarnedCurrency(string currencyName, int amount)
    {
        // Only records the amount. TapjoyManager, subscribed to the same event, credits the
        // currency.
        output = currencyName + " Earned: " + amount;
    }

    public void HandleVideoStart(TJPlacement placement)
    {
    }

    public void HandleVideoError(TJPlacement placement, string message)
    {
    }

    public void HandleVideoComplete(TJPlacement placement)
    {
    }

    private void ResetCurrencyLabel()
    {
        output = "Updating Currency...";
    }

    private string getDummySkuDetails()
    {
        return "{\"title\":\"TITLE\",\"price\":\"$3.33\",\"type\":\"inapp\",\"description\":\"DESC\",\"price_amount_micros\":3330000,\"price_currency_code\":\"USD\",\"productId\":\"3\"}";
    }

    private string getDummyPurchaseData()
    {
        return null;
    }

    private string getDummyDataSignature()
    {
        return null;
    }
}
