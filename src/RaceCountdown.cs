/*
 * Shows a sequence of countdown sprites timed against a race clock supplied by the caller, then
 * calls back. Play arms it. Update tests one group per frame in array order and shows a group's
 * sprite once the clock reaches that group's time. After the last group, Finish runs the callback
 * and hides the object.
 */
using System;
using DG.Tweening;
using UnityEngine;
using Object = UnityEngine.Object;

public class RaceCountdown : MonoBehaviour
{
    /// <summary>
    /// Starts as true so Update does nothing until Play is called.
    /// </summary>
    private bool finished = true;
    private int currentCount;
    private Action onCompleteAction;
    private Func<int> timeGetter;

    public SpriteRenderer display;

    [Serializable]
    public class CountGroup
    {
        public Sprite sprite;
        public int time;
    }

    public CountGroup[] countGroups;
    
    public void Play(Action onComplete, Func<int> timeGetter)
    {
        gameObject.SetActive(true);
        currentCount = 0;
        onCompleteAction = onComplete;
        this.timeGetter = timeGetter;
        finished = false;
    }

    private int GetRaceTime()
    {
        return timeGetter();
    }
    
    void Update()
    {
       if (!finished)
       {
          var group = countGroups[currentCount];
          // Only the current group is tested, so at most one sprite appears per frame.
          if (group.time <= GetRaceTime())
          {
             SetNewSprite(group.sprite);
             currentCount++;
             if (currentCount >= countGroups.Length)
             {
                Finish();
             }
          }
       }
    }

    void Finish()
    {
       finished = true;
       // The callback runs before the object is deactivated.
       onCompleteAction();
       gameObject.SetActive(false);
    }

    public bool IsPlaying()
    {
        return !finished;
    }
    
    private void SetNewSprite(Sprite sprite)
    {
        display.sprite = sprite;
        // A clone of the updated display grows to double size and fades out over half a second,
        // then is destroyed, while the original keeps showing the sprite.
        var go = Instantiate(display.gameObject);
        go.transform.position = display.transform.position;
        go.transform.DOScale(go.transform.localScale * 2, .5f);

        var renderer = go.GetComponent<SpriteRenderer>();
        DOTween.To(x =>
            {
                renderer.SetSpriteAlpha(x);
            }, 1, 0, .5f)
            .OnComplete(() =>
            {
                Object.Destroy(go);
            }
        );
    }

    private string GetTag()
    {
        return "[RaceCountdown]";
    }

}
