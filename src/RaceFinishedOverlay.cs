/*
 * Plays the end-of-race overlay, then carries the player through a loader scene back to the menu.
 * Create spawns it and restyles it for daily races when asked. PlayForWin or PlayForLoss hide it
 * and start Play after a delay; Play animates the car and result picture, and on completion the
 * loader scene loads. The object survives scene loads and reacts to each one through sceneLoaded.
 * It destroys itself once a menu scene is reached, and waits for an interstitial ad to close first
 * when the race was forfeited. Update adds a ten-second timeout on the loader scene.
 */
using System;
using MIVEFEN.Ads;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using Object = UnityEngine.Object;

public class RaceFinishedOverlay : MonoBehaviour
{
   public Transform car;
   public Transform carFromPoint;
   public Transform carToPoint;

   public Transform spinGroup;

   public GameObject winGroup;
   public GameObject loseGroup;
   public GameObject loader;

   private Action onComplete;

   public bool win;

   public SpriteRenderer resultPic;
   public Sprite loseSprite;
   public Sprite winSprite;
   
   public Sprite loseDailySprite;
   public Sprite winDailySprite;
   
   public float dailyScale;
   public float dailyRotation;

   public bool isDaily;

   public static RaceFinishedOverlay Create(bool isDaily)
   {
       var go = CreationHelper.Spawn<RaceFinishedOverlay>("Prefabs/RaceFinishedOverlay", default(Vector3));
       // Placed at z -300 so it sits in front of the race scene.
       go.transform.position = new Vector3(0, 0, -300);

       if (isDaily)
       {
           go.SetForDaily();
       }
       
       return go;
   }

   private void Awake()
   {
       // Subscribed in Awake and removed in OnDestroy, so the handler lives exactly as long as the
       // object.
       SceneManager.sceneLoaded += OnSceneLoaded;
   }

   void Start()
   {
       // Keeps the overlay alive through the loader scene so it can drive the menu load.
       Object.DontDestroyOnLoad(gameObject);
   }

   private float timeOnInterscene;
   private float timeNotOnInterscene;
   private string lastScene;
   
   public void PlayForWin(Action onComplete, float delay)
   {
       // Completion always loads the loader scene.
       this.onComplete = Load;
       win = true;
       resultPic.sprite = isDaily ? winDailySprite : winSprite;
       // The picture stays hidden until Play reveals it at 0.25 seconds.
       resultPic.gameObject.SetActive(false);
       SetActive(false);
       this.Invoke(Play, delay);
   }

   public void PlayForLoss(Action onComplete, float delay)
   {
       this.onComplete = Load;
       win = false;
       resultPic.sprite = isDaily ? loseDailySprite : loseSprite;
       resultPic.gameObject.SetActive(false);
       SetActive(false);
       this.Invoke(Play, delay);
   }

   public void PlayForQuit(Action onComplete, float delay)
   {
       PlayForLoss(onComplete, delay);
   }

   private void SetForDaily()
   {
       isDaily = true; 
       var result = resultPic.transform;
       result.localScale *= dailyScale;
       result.SetLocalEulerZ(dailyRotation);
   }

   public void Show()
   {
       SetActive(true);
   }

   public void Play()
   {
       SetActive(true);
       resultPic.gameObject.SetActive(false);

       car.localPosition = carFromPoint.localPosition;

       var go = CreationHelper.SpawnLocal("Prefabs/RaceFinishedSound");
       Object.DontDestroyOnLoad(go);
       
       var seq = DOTween.Sequence();
       seq.Append(car.DOLocalMove(carToPoint.localPosition, .5f).SetEase(Ease.OutExpo).SetDelay(.1f));
       seq.Join(spinGroup.DOLocalRotate(new Vector3(0, 0, -4), .5f).SetEase(Ease.OutQuad));
       seq.Join(spinGroup.DOScale(Vector3.one * 1.2f, .5f).SetEase(Ease.OutQuad));
       // Runs on unscaled time, so the sequence plays even while Time.timeScale is paused.
       seq.SetUpdate(true);
       seq.Play();
       
       // The frame rate is lowered for the animation. Completed restores 60 and a timeScale of 1
       // at 0.6 seconds.
       Application.targetFrameRate = 30;
       this.Invoke(ShowResult, .25f);
       this.Invoke(Completed, .6f);
       AmbientAudio.Instance.Reset();
   }

   void ShowResult()
   {
      resultPic.gameObject.SetActive(true);
   }

   void Completed()
   {
       Application.targetFrameRate = 60;
       Time.timeScale = 1;
       if (onComplete != null)
       {
           onComplete();
       }
   }

   void Load()
   {
       // The loader scene is loaded synchronously, with background loading set to low priority.
       Application.backgroundLoadingPriority = ThreadPriority.Low;
       SceneManager.LoadScene("IntersceneLoader");
   }

   void OnSceneLoaded(Scene scene, LoadSceneMode mode)
   {
       // The decision is made from the active scene's name, not from the scene passed in.
       var sceneName = SceneManager.GetActiveScene().name;
       if (sceneName == "IntersceneLoader")
       {
           ClearUnused();
       }
       else if (sceneName == "Menu" || sceneName == "AfterBossLoader")
       {
           // If the race was not forfeited, the overlay's work is done. If it was forfeited, the
           // overlay waits for the interstitial to close when CameBackFromGame reports true, and
           // leaves at once otherwise.
           if (!Race.current.forfeited)
           {
               Destroy(gameObject);
           }
           else
           {
               AdManager.InterstitialClosedEvent += InterstitialAdClosed;
               var cameBack = AdManager.Instance.CameBackFromGame();
               if (!cameBack)
               {
                   AdManager.InterstitialClosedEvent -= InterstitialAdClosed;
                   GoNext();
               }
           }
       }
   }

   void InterstitialAdClosed()
   {
       AdManager.InterstitialClosedEvent -= InterstitialAdClosed;
       GoNext();
   }

   void GoNext()
   {
       // Removes the handler again; removing a delegate that is no longer subscribed has no
       // effect, so both paths can reach this.
       AdManager.InterstitialClosedEvent -= InterstitialAdClosed;
       Destroy(gameObject);
   }

   void Update()
   {
       var sceneName = SceneManager.GetActiveScene().name;
       if (sceneName == "IntersceneLoader")
       {
           timeOnInterscene += Time.deltaTime;
           // If the menu load hasn't begun after ten seconds on the loader scene, pending invokes
           // are cancelled and the load starts here.
           if (timeOnInterscene > 10 && !menuLoadStarted)
           {
               CancelInvoke();
               ContinueLoading();
           }

           timeNotOnInterscene = 0;
       }
       else
       {
           // Restarts the counter whenever the active scene changes.
           if (sceneName != lastScene)
           {
               lastScene = sceneName;
               timeNotOnInterscene = 0;
           }

           timeNotOnInterscene += Time.deltaTime;
       }    
   }

   private bool menuLoadStarted;
   void ClearUnused()
   {
       // Frees assets and memory left over from the race before the menu loads asynchronously.
       Resources.UnloadUnusedAssets();
       GC.Collect();
       ContinueLoading();
   }

   void ContinueLoading()
   {
      menuLoadStarted = true;
      SceneManager.LoadSceneAsync("Menu");
   }

   private void OnDestroy()
   {
       SceneManager.sceneLoaded -= OnSceneLoaded;
   }

   public void SetActive(bool active)
   {
       gameObject.SetActive(active);
   }

   private string GetTag()
   {
      return "[RaceFinishedOverlay] ";
   }
}
