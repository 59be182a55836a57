/*
 * Shows a car's nitro reserve on a dial and a circular bar scaled against a fixed six-second
 * maximum, draining the needle while nitro is on and resetting it when nitro stops.
 */
using UnityEngine;

public class RaceNitro : MonoBehaviour
{
   public Transform arrow;
   public float arrowMinAngle;
   public float arrowMaxAngle;
   private float angleSpread;

   public float arrowSpeed = 1;

   private Car car;

   public CircularColoredBar nitroBar;

   private float maxProgress;
   private float currentProgress;

   private float maxTime = 6;

   public ParticleSystem particles;

   public GameObject nitroGlow;
   public SpriteRenderer arrowTrail;
   
   private void Awake()
   {
      angleSpread = arrowMaxAngle - arrowMinAngle;
      nitroGlow.SetActive(false);
   }

   public void ToggleAnim(bool enable)
   {
      if (enable)
      {
         particles.Play();
      }
      else
      {
         particles.Stop();
      }
   }

   public void NitroStarted()
   {
      nitroGlow.SetActive(true);
   }

   public void NitroStopped()
   {
      nitroGlow.SetActive(false);
      arrow.SetLocalEulerZ(arrowMinAngle);
      nitroBar.Set(0, 0);
   }

   public void SetCar(CarHolder carHolder)
   {
      car = carHolder.simCar;
      // Capacity as a fraction of maxTime; a 3-second nitro gives 0.5, which is half the sweep.
      maxProgress = car.NitroMaxTime / maxTime;
      arrow.SetLocalEulerZ(arrowMinAngle + maxProgress * angleSpread);
      nitroBar.Set(0, maxProgress);
   }
   
   private void Update()
   {
      if (car.NitroOn)
      {
         // The remaining fraction is scaled by capacity; with a capacity of 0.5 and half the nitro
         // left, the value is 0.25.
         var current = Mathf.Clamp01(car.NitroCurrentTime / car.NitroMaxTime) * maxProgress;
         arrow.SetLocalEulerZ(arrowMinAngle + current * angleSpread);
         nitroBar.Set(0, current);
         // Full alpha above 0.1, then a linear fade below it, so 0.05 gives 0.5.
         arrowTrail.SetSpriteAlpha(current > .1 ? 1 : current / .1f);
      }
   }
   
   public void SetActive(bool active)
   {
      gameObject.SetActive(active);
   }
}
