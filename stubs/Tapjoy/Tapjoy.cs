// Stand-in for the Tapjoy SDK (TapjoyUnity): offerwall placements that find no content; its events can be raised by the host.
using System;

namespace TapjoyUnity {
    public static class Tapjoy {
        public static Action<string, int> OnEarnedCurrency, OnAwardCurrencyResponse, OnSpendCurrencyResponse, OnGetCurrencyBalanceResponse;
        public static Action<string> OnAwardCurrencyResponseFailure, OnSpendCurrencyResponseFailure, OnGetCurrencyBalanceResponseFailure;
        public static Action OnConnectSuccess, OnConnectFailure;
        public static Action<int> OnViewWillOpen, OnViewDidClose;

        // The SDK's own alert; no screen here.
        public static void ShowDefaultEarnedCurrencyAlert() { }
    }

    // Nothing here raises a purchase or reward request, so none is ever completed.
    public class TJActionRequest {
        public void Completed() { }
    }

    public class TJPlacement {
        public static Action<TJPlacement> OnRequestSuccess, OnContentReady, OnContentShow, OnContentDismiss, OnVideoStart, OnVideoComplete;
        public static Action<TJPlacement, string> OnRequestFailure, OnVideoError;
        public static Action<TJPlacement, TJActionRequest, string> OnPurchaseRequest;
        public static Action<TJPlacement, TJActionRequest, string, int> OnRewardRequest;

        readonly string name;

        TJPlacement(string name) { this.name = name; }

        public static TJPlacement CreatePlacement(string placementName) => new TJPlacement(placementName);

        public string GetName() => name;

        // No ad network is reachable: a request succeeds with no content.
        public void RequestContent() { OnRequestSuccess?.Invoke(this); }
        public bool IsContentAvailable() => false;

        public void ShowContent() { }
    }
}
