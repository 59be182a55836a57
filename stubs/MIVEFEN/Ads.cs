// Stand-in for the MIVEFEN.Ads plug-in: an ad service with no network; no interstitial is filled, and no video is ready until the host (a test) makes one.
using System;
using UnityEngine;

namespace MIVEFEN.Ads {
    public class AdManager : MonoBehaviour {
        static AdManager instance;

        public static event Action InterstitialClosedEvent;
        public static event Action<bool> RewardedVideoClosedEvent;

        bool videoReady;

        // Lives on a hidden object that survives scene loads; a clean world starts a new one with nothing ready.
        public static AdManager Instance {
            get {
                if (instance == null) {
                    GameObject go = new GameObject("[AdManager]");
                    DontDestroyOnLoad(go);
                    instance = go.AddComponent<AdManager>();
                }
                return instance;
            }
        }

        // Host side: the network has filled a rewarded video.
        public void SetVideoReady(bool ready) { videoReady = ready; }

        public bool IsVideoReady() => videoReady;

        // Plays the ready video to its end; the reward is earned.
        public bool TryShowVideo() {
            if (!videoReady) return false;
            videoReady = false;
            RewardedVideoClosedEvent?.Invoke(true);
            return true;
        }

        // Back from a game: no interstitial is filled, so none is shown and InterstitialClosedEvent never fires.
        public bool CameBackFromGame() => false;
    }
}
