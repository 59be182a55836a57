/*
 * Moves an indicator between two x positions and stretches a bar to match race progress from 0 to
 * 1.
 */
using UnityEngine;

public class RaceProgressBar : MonoBehaviour
{
   public Transform indicator;
   public Transform bar;

   public float start;
   public float end;
   public float maxBarLength;

   private bool initialized;

   private void Awake()
   {
      Init();
   }

   public void Init()
   {
      // The guard lets other code call Init early, and Awake call it again, without effect.
      if (!initialized)
      {
         indicator.SetLocalPositionX(start);
         bar.SetScaleX(0);
         initialized = true;
      }
   }

   public void Set(float progress)
   {
      indicator.SetLocalPositionX(Mathf.Lerp(start, end, progress));
      // Lerp clamps the indicator, but the bar scale is not clamped; 0.5 puts the indicator
      // halfway and the bar at half length.
      bar.SetScaleX(progress * maxBarLength);
   }

   public void SetBarColor(Color color)
   {
      // Accessing material gives this renderer its own material instance.
      bar.GetComponent<Renderer>().material.color = color;
   }
   
   public void SetActive(bool active)
   {
      gameObject.SetActive(active);
   }
}
