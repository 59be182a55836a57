/*
 * Drives the race HUD's rev gauge from a simulated car. Each frame it reads RPM, speed, gear state
 * and shift results from the car and turns them into a needle angle, three speed digits, shift-bar
 * colours and a flashing wheelspin glow. SetCar must run before the first Update, because Update
 * reads the car every frame. A gear change goes through GearShifted, which animates the gear
 * number and rebuilds the shift bar's perfect window, and that rebuild briefly slows the needle.
 * Shift feedback arrives as a one-shot value on the car, which Update consumes and then clears.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class RaceClock : MonoBehaviour
{
   public Transform arrow;
   public float arrowMinAngle;
   public float arrowMaxAngle;
   /// <summary>
   /// Degrees between zero and maxRPM on the dial; with a min of 0 and a max of 270, 4500 RPM maps
   /// to 135 degrees.
   /// </summary>
   private float angleSpread;
   /// <summary>
   /// Smoothing rate for the needle. It drops to a quarter of arrowSpeed on each shift-bar refresh,
   /// then eases back toward arrowSpeed in Update.
   /// </summary>
   private float currentArrowSpeed;
   public float arrowSpeed = 1;
   
   public TextMesh gearDisplay;
   
   private float targetRPM;
   private float currentRPM;
   /// <summary>
   /// Fixed full-scale reading of the dial; RPM is divided by this for both the needle and the
   /// shift-bar window.
   /// </summary>
   private float maxRPM = 9000;

   private Car car;

   public TextMesh[] speedDisplays;
   
   public CircularColoredBar shiftBar;

   private int shiftBarGear;

   public ShiftDisplay shiftDisplay;

   public Color[] inactiveColors;
   public Color[] activeColors;
   public Color perfectColorFrom;
   public Color perfectColorTo;
   /// <summary>
   /// Colour of the bar's outer segments. AnimForShift sets it and fades it to transparent, so it
   /// starts out invisible.
   /// </summary>
   private Color currentNonPerfectColor = new Color(0, 0, 0, 0);
   private Color currentPerfectColor;

   public GameObject wheelspinGlow;
   private bool wheelspinGlowEnabled;

   private Tweener colorTween;
   public SpriteRenderer arrowTrail;
   private Tweener arrowTrailTween;

   private Vector3 initialGearDisplayPos;
   
   private bool useArrowSpeed;

   public float arrowSpeedTime = 1;

   public Transform perfectPointPivot;
   public Transform perfectPoint;

   private float shiftOffset;

   private void Awake()
   {
      angleSpread = arrowMaxAngle - arrowMinAngle;
      currentRPM = 0;
      targetRPM = 0;
      initialGearDisplayPos = gearDisplay.transform.localPosition;
   }

   public void SetCar(CarHolder carHolder)
   {
      car = carHolder.simCar;
      // Tiers count from 1, so tier 1 reads the first offset.
      shiftOffset = GameData.instance.shiftOffsets[carHolder.tier - 1];
      RefreshShiftBar();
      
      gearDisplay.text = car.GearNum == 0 ? "N" : car.GearNum.ToString();
   }

   public void RaceStarted()
   {
      UseArrowSpeed();
   }

   public void GearShifted()
   {
      var display = gearDisplay.transform;
      // The clone is made before the text changes, so it still shows the old gear while it slides
      // 40 units down and is destroyed. The live label jumps 40 up and slides back into place with
      // the new gear.
      var copy = Instantiate(gearDisplay.gameObject);
      copy.transform.parent = transform;
      copy.transform.localPosition = display.localPosition;
      display.SetLocalPositionY(initialGearDisplayPos.y + 40);
      
      display.DOLocalMoveY(initialGearDisplayPos.y, .25f);
      copy.transform.DOLocalMoveY(initialGearDisplayPos.y - 40, .25f).OnComplete(() =>
      {
         if (copy)
         {
            Destroy(copy);
         }
      });
      
      gearDisplay.text = car.GearNum == 0 ? "N" : car.GearNum.ToString();

      // The perfect window is rebuilt only when the gear differs from the one it was last built
      // for.
      if (shiftBarGear != car.GearNum)
      {
         RefreshShiftBar();
      }
   }
   
   private void Update()
   {
      targetRPM = car.RPM;

      // Before RaceStarted the needle snaps straight to the car's RPM; after that it eases toward
      // it at currentArrowSpeed.
      if (useArrowSpeed)
      {
         currentRPM = Mathf.Lerp(currentRPM, targetRPM, Time.deltaTime * currentArrowSpeed);
      }
      else
      {
         currentRPM = targetRPM;
      }
      
      
      arrow.SetLocalEulerZ(arrowMinAngle + currentRPM / maxRPM * angleSpread);

      currentArrowSpeed = Mathf.Lerp(currentArrowSpeed, arrowSpeed, Time.deltaTime * 2);
      
      SetSpeed(car.DisplaySpeed);
      // Top gear has no next shift, so the lights are driven as if every shift were very early.
      if (car.GearNum != car.MaxGear)
      {
         SetLights(car.CurrentPotentialShiftType);
      }
      else
      {
         SetLights(Car.ShiftType.VeryEarly);
      }

      if (car.shiftToDisplay != null)
      {
         var shiftInfo = car.shiftToDisplay.Value;
         ShowShiftText(shiftInfo);
         AnimForShift(shiftInfo);
         // Clearing the value makes each shift result play its text and colour flash only once.
         car.shiftToDisplay = null;
      }

      if (car.HasWheelspin)
      {
         // The flag keeps a single repeating toggle running. It flips the glow every 0.1 seconds
         // until wheelspin ends, when it is cancelled and the glow is hidden.
         if (!wheelspinGlowEnabled)
         {
            this.InvokeRepeating(ToggleWheelspinGlow, .001f, .1f);
            wheelspinGlowEnabled = true;
         }
      }
      else
      {
         if (wheelspinGlowEnabled)
         {
            this.CancelInvoke(ToggleWheelspinGlow);
            wheelspinGlow.SetActive(false);
            wheelspinGlowEnabled = false;
         }
      }
      
      // The sine is mapped into 0..1, so the perfect segment pulses between the two colours about
      // every 1.26 seconds.
      currentPerfectColor = Color.Lerp(perfectColorFrom, perfectColorTo, Mathf.Sin(Time.time * 5) / 2 + .5f);
   }

   public void UseArrowSpeed()
   {
      useArrowSpeed = true;
   }

   public void ForceRefreshArrow()
   {
      // Uses the RPM read in the last Update, or 0 if no Update has run yet.
      currentRPM = targetRPM;
      arrow.SetLocalEulerZ(arrowMinAngle + currentRPM / maxRPM * angleSpread);
   }

   private void ToggleWheelspinGlow()
   {
      wheelspinGlow.SetActive(!wheelspinGlow.activeSelf);
   }

   private void RefreshShiftBar()
   {
      var gear = car.CurrentGear;
      if (car.GearNum == car.MaxGear)
      {
         // Top gear gets a sliver-thin window at the very end of the bar.
         shiftBar.Set(0, .9998f, .9999f, 1);
      }
      else
      {
         // Window bounds are RPM fractions plus the tier offset, clamped to 0..1; a perfectRPM of
         // 6300 with an offset of 0.02 gives 0.72.
         shiftBar.Set(0, 
            Mathf.Clamp01(gear.perfectRPM.ToFloat() / maxRPM + shiftOffset), 
            Mathf.Clamp01(gear.perfectMaxRPM.ToFloat() / maxRPM + shiftOffset), 
            1
         );
         // The marker sits at the angle of the window's midpoint, computed without shiftOffset.
         perfectPointPivot.SetLocalEulerZ(arrowMinAngle + (gear.perfectMaxRPM.ToFloat() + gear.perfectRPM.ToFloat()) / 2 / maxRPM * angleSpread);
      } 
      shiftBarGear = car.GearNum;
      currentArrowSpeed = arrowSpeed / 4;
   }

   private void SetSpeed(int speed)
   {
      // Splits the speed into hundreds, tens and ones, so 245 shows 2, 4, 5. From 1000 up, the
      // first display shows more than one digit.
      speedDisplays[0].text = (speed / 100).ToString();
      speedDisplays[1].text = (speed % 100 / 10).ToString();
      speedDisplays[2].text = (speed % 10).ToString();
   }

   private void ShowShiftText(Car.ShiftType shiftType)
   {
      // Good and Perfect share the perfect text; any value outside the five listed throws.
      switch (shiftType)
      {
         case Car.ShiftType.VeryEarly:
         case Car.ShiftType.Early:
            shiftDisplay.PlayEarly();
            break;
         case Car.ShiftType.Good:
         case Car.ShiftType.Perfect:
            shiftDisplay.PlayPerfect();
            break;
         case Car.ShiftType.Late:
            shiftDisplay.PlayLate();
            break;
         default:
            throw new ArgumentOutOfRangeException();
      }
   }

   void SetLights(Car.ShiftType shiftType)
   {
      // When a shift now would be perfect, the middle segment is lit solidly; otherwise it carries
      // the pulsing colour.
      if (shiftType == Car.ShiftType.Perfect)
      {
         shiftBar.SetColors(currentNonPerfectColor, activeColors[1], currentNonPerfectColor);
      }
      else
      {
         shiftBar.SetColors(currentNonPerfectColor, currentPerfectColor, currentNonPerfectColor);
      }
   }

   private void AnimForShift(Car.ShiftType shiftType)
   {
      // Late flashes activeColors[2], Perfect flashes activeColors[1], and every other result,
      // Good included, flashes activeColors[0].
      if (shiftType == Car.ShiftType.Late)
      {
         currentNonPerfectColor = activeColors[2];
      }
      else if (shiftType == Car.ShiftType.Perfect)
      {
         currentNonPerfectColor = activeColors[1];
      }
      else
      {
         currentNonPerfectColor = activeColors[0];
      }

      // The previous fade is killed first so two tweens don't write the same colour.
      if (colorTween != null && colorTween.IsActive() && colorTween.IsPlaying())
      {
         colorTween.Kill();
      }

      var colorFrom = currentNonPerfectColor;
      var colorTo = new Color(0, 0, 0, 0);
      // Fades the flash to transparent over two seconds; SetLights picks up the new value every
      // frame.
      colorTween = DOTween.To(x =>
      {
         currentNonPerfectColor = Color.Lerp(colorFrom, colorTo, x);
      }, 0f, 1f, 2f);
      
      // The trail is reset to opaque white, then faded out over one second.
      arrowTrail.color = Color.white;
      if (arrowTrailTween != null && arrowTrailTween.IsActive() && arrowTrailTween.IsPlaying())
      {
         arrowTrailTween.Kill();
      }

      arrowTrailTween = DOTween.ToAlpha(() => arrowTrail.color, x => arrowTrail.color = x, 0, 1);
   }

   public void TutorialShiftedTooFast()
   {
      // Disabling the component stops Update from overwriting this fixed colouring until
      // TutorialNoticeEnded turns it back on.
      enabled = false;
      shiftBar.SetColors(inactiveColors[0], activeColors[1], inactiveColors[2]);
   }

   public void TutorialNoticeEnded()
   {
      enabled = true;
   }
}
