/*
 * Runs the race pause menu as five mutually exclusive panels: main, fuel, shop confirmation,
 * restart confirmation and no-video. ShowGroup switches panels, and TryClose steps back one level
 * at a time. Restart requests go through a fuel check that may offer a rewarded video, a premium
 * refill or a tank extension. Event subscriptions made in Start are removed in OnDestroy, and the
 * layout is rechecked whenever the window is enabled.
 */
using DG.Tweening;
using MIVEFEN.Ads;
using UnityEngine;

public class RacePauseWindow : MonoBehaviour
{
   public RaceUI control;
   
   public GameObject mainGroup;

   public Transform quitButton;
   public Transform restartButton;
   public Transform resumeButton;

   [Space(10)]
   public GameObject fuelGroup;
   public GameObject extendButton;
   public GameObject freeFuelbutton;
   public GameObject confirmShopGroup;

   public GameObject confirmRestartGroup;
   
   public GameObject noVidGroup;

   private void Start()
   {
       PlayerData.FuelTankExtendedEvent += FuelTankExtended;
       AdManager.RewardedVideoClosedEvent += VidAdFinished;
   }

   void OnEnable()
   {
      Refresh();
   }

   private void OnDestroy()
   {
       PlayerData.FuelTankExtendedEvent -= FuelTankExtended;
       AdManager.RewardedVideoClosedEvent -= VidAdFinished;
   }

   void Refresh()
   {
      if (PlayerData.FuelTankExtension && extendButton.activeSelf)
      {
         extendButton.SetActive(false);
         // With the extend button hidden the remaining items are pulled in to two thirds of their
         // x, once, when the button goes.
         freeFuelbutton.transform.SetLocalPositionX(freeFuelbutton.transform.localPosition.x / 3 * 2);
         fuelGroup.transform.SetLocalPositionX(fuelGroup.transform.localPosition.x / 3 * 2);
      }
   }

   public void DisableRestartButton()
   {
      // Removing restart pulls quit and resume to two thirds of their x, so 300 becomes 200; each
      // further call shrinks them again.
      restartButton.gameObject.SetActive(false);
      
      quitButton.SetLocalPositionX(quitButton.localPosition.x / 3 * 2);
      resumeButton.SetLocalPositionX(resumeButton.localPosition.x / 3 * 2);
   }
   
   public bool TryClose()
   {
      // Back navigation goes from restart confirmation to main, from shop confirmation or no-video
      // to fuel, and from fuel to main. Only from main does the window hide and return true.
      if (confirmRestartGroup.activeSelf)
      {
         ShowGroup(mainGroup);
         return false;
      }
      if (confirmShopGroup.activeSelf || noVidGroup.activeSelf)
      {
         ShowGroup(fuelGroup);
         return false;
      }

      if (fuelGroup.activeSelf)
      {
         ShowGroup(mainGroup);
         return false;
      }
      
      SetActive(false);
      return true;
   }

   public void ShowGroup(GameObject group)
   {
      // Leaves exactly the given group active; passing any other object hides all five.
      mainGroup.SetActive(group == mainGroup);
      fuelGroup.SetActive(group == fuelGroup);
      confirmShopGroup.SetActive(group == confirmShopGroup);
      confirmRestartGroup.SetActive(group == confirmRestartGroup);
      noVidGroup.SetActive(group == noVidGroup);
   }

   public void SetActive(bool active)
   {
      gameObject.SetActive(active);
   }

   private void VidAdFinished(bool rewardEarned)
   {
       // A rewarded video re-runs the restart check rather than restarting directly.
       if (rewardEarned)
       {
           RestartAction();
       }
   }

   void FuelTankExtended()
   {
       // Refresh runs first so the extend button is hidden before moving on to restart
       // confirmation.
       Refresh();
       ShowGroup(confirmRestartGroup);
   }
   
   #region Actions

   void RestartAction()
   {
      // Fuel is truncated, so 2.7 counts as 2 and a cost of 3 leads to the fuel panel.
      if (Race.current.raceData.fuelCost <= (int)PlayerData.Fuel)
      {
         ShowGroup(confirmRestartGroup);
      }
      else
      {
         ShowGroup(fuelGroup);
         var videoReady = AdManager.Instance.IsVideoReady();
         // The free-fuel button appears only when a restart costs exactly one fuel and a video is
         // ready.
         freeFuelbutton.SetActive(Race.current.raceData.fuelCost == 1 && videoReady);
      }
   }
   
   void QuitAction()
   {
      control.QuitAction();
   }

   void ResumeAction()
   {
      control.ResumeAction();
   }

   #region Confirm group

   void CancelShopAction()
   {
      ShowGroup(fuelGroup);
   }

   void ConfirmShopAction()
   {
      control.QuitToShop();
   }

   #endregion

   #region Confirm restart group
   
   void CancelRestartAction()
   {
      ShowGroup(mainGroup);
   }

   void ConfirmRestartAction()
   {
      control.Restart();
   }

   #endregion

   #region No vid group

   void CloseNoVideo()
   {
      ShowGroup(fuelGroup);
   }

   #endregion

   #region Fuel group
   
   void ExtendAction()
   {
      MonoSingleton<StoreManager>.Instance.PurchaseItem("ext_fuel");
   }

   void CloseAction()
   {
      TryClose();
   }

   void FreeFuelAction()
   {
       // With no video loaded, the no-video panel is shown instead.
       if (AdManager.Instance.IsVideoReady())
       {
           AdManager.Instance.TryShowVideo();
       }
       else
       {
           ShowGroup(noVidGroup);
       }
   }

   void RefillAction()
   {
      // A successful premium spend counts the refill for analytics, refills the fuel and asks for
      // restart confirmation. A failed spend offers the shop instead.
      if (PlayerData.TrySpendingCurrency(CurrencyType.Premium,GameData.instance.mechanic.fullRefillCost))
      {
         AdditionalAnalyticsData.TotalRefillsBought++;
         Analytics.ReportEvent("premium_fuel", new System.Collections.Generic.Dictionary<string, object>{{"refills_total", AdditionalAnalyticsData.TotalRefillsBought}});
         PlayerData.RefillFuel();
         ShowGroup(confirmRestartGroup);
      }
      else
         ShowGroup(confirmShopGroup);
   }
   #endregion
   #endregion
}
