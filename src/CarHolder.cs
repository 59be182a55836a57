/*
 * Connects one simulated Car to its visible CarModel, its CarAudio and its nitro particles. Setup
 * goes through SpawnModel, then a SetupModel overload, then SetSimCar, which subscribes to the
 * car's gear-shift events; OnDestroy removes those handlers. Each frame, Update reads speed, RPM,
 * revving state and nitro from the Car and pushes them to the model and audio. For the player's
 * car, shift results also feed the achievement streaks.
 */
using UnityEngine;

public class CarHolder : MonoBehaviour {
    public bool isPlayer;
    Transform tf;
    CarModel model;
    public CarAudio carAudio;
    public ParticleSystem nitroParticles;
    /// <summary>
    /// Set once in Awake; when true, the nitro particles are never recoloured or played.
    /// </summary>
    bool weakHardwareMode;
    bool initialized;
    /// <summary>
    /// The nitro state last acted on. Update compares it with the Car's state, so the start and end
    /// graphics run once per change.
    /// </summary>
    bool nitroEnabled;
    /// <summary>
    /// Start colour captured in Awake; each nitro start restores it after EndNitroGraphics has
    /// lowered its alpha.
    /// </summary>
    ParticleSystem.MinMaxGradient nitroColor;
    public bool loggingEnabled;
    public int tier;

    void Awake ( ) {
        weakHardwareMode = !Device.IsHardwareDecent ( );
        if ( nitroParticles ) nitroColor = nitroParticles.main.startColor;
        Init ( );
    }

    /// <summary>
    /// Caches the transform once; SetPosition uses the cache, so it depends on Awake having run.
    /// </summary>
    void Init ( ) {
        if ( !initialized ) {
            tf = transform;
            initialized = true;
        }
    }

    public void SetupAudio ( int nitroLevel ) { carAudio.Init ( nitroLevel, 1 ); }

    public void SetupForAI ( ) { simCar.SetupForAI ( null ); }

    public void SpawnModel ( string carId, string modelId ) {
        // A null or empty model id spawns nothing and leaves any earlier model in place.
        if ( string.IsNullOrEmpty ( modelId ) ) {
            return;
        }

        model = CarModel.Spawn ( modelId );

        if ( model ) {
            model.transform.parent = transform;
            model.transform.ResetLocal ( );
            // Parents the model here and offsets it by minus half its length on local Z; for
            // example, a length of 4 gives z = -2.
            model.transform.SetLocalPositionZ ( -model.GetLength ( ) / 2f );
        }
    }

    /// <summary>
    /// Every overload does nothing without a spawned model. They differ in how colour and decal are
    /// applied, and each ends by setting in-game materials for player or opponent.
    /// </summary>
    public void SetupModel ( int mapTier, int carTier ) {
        if ( model ) {
            model.Setup ( );
            model.SetForRace ( mapTier );
            model.SetPlate ( carTier );
            model.SetMaterialsInGame ( isPlayer );
        }
    }

    public void SetupModel ( CarColorPreset colorPreset, string decalId, int mapTier, int carTier, Color decalColor ) {
        if ( model ) {
            model.Setup ( colorPreset, decalId, true );
            model.SetForRace ( mapTier );
            model.SetPlate ( carTier );
            model.SetDecalColor ( decalColor );
            model.SetMaterialsInGame ( isPlayer );
        }
    }

    public void SetupModel ( int colorPreset, string decalId, int mapTier, int carTier, Color decalColor ) {
        if ( model ) {
            model.Setup ( colorPreset, decalId, true, isPlayer );
            model.SetForRace ( mapTier );
            model.SetPlate ( carTier );
            model.SetDecalColor ( decalColor );
            model.SetMaterialsInGame ( isPlayer );
        }
    }

    public void SetupModelPartGroups ( string carId, string id ) {
        if ( model ) {
            model.SetExtraPartGroup ( id );
        }
    }

    public void SetupForPolice ( ) { if ( carAudio ) carAudio.SpawnSiren ( ); }

    public void SetPosition ( float pos ) { tf.SetLocalPositionZ ( pos ); }

    public void SetThrottle ( bool throttle ) { simCar.SetThrottle ( throttle ); }

    public void StartNitro ( ) { simCar.StartNitro ( ); }

    /// <summary>
    /// Shifts up
    /// </summary>
    /// <returns><c>true</c>, if gear shift started, <c>false</c> otherwise.</returns>
    public bool ShiftUp ( ) { return simCar.ShiftUp ( ); }

    /// <summary>
    /// Starts as a fresh Car with no handlers attached; only a car passed to SetSimCar gets the
    /// gear-shift callbacks.
    /// </summary>
    public Car simCar = new Car ( );

    public void SetSimCar ( Car car ) {
        simCar = car;
        simCar.GearShiftStartEvent += OnGearShiftStart;
        simCar.GearShiftEndEvent += OnGearShiftEnd;
    }

    void Update ( ) {
        if ( simCar.IsRaceStarted && model ) {
            // Rotation grows with speed and frame time: speed 20 over a 0.02 s frame gives 20 ×
            // 0.02 × 100 = 40.
            model.RotateWheels ( Speed * Time.deltaTime * 100f, simCar.HasWheelspin );
        }

        if ( carAudio ) {
            carAudio.SetRPM ( simCar.RPM );
        }

        if ( model ) {
            model.SetEnvSpeed ( Speed );
        }

        if ( simCar.state == Car.State.Revving && model ) {
            if ( simCar.IsRevvingUp ) {
                // RPM over max RPM gives the rev fraction, so 3500 of 7000 is 0.5; the float casts
                // keep the ratio from being cut to an integer.
                model.AnimateForRevUp ( ( float )simCar.RPM / (float)simCar.MaxRPM );
            } else {
                model.AnimateForRevDown ( (float)simCar.RPM / (float)simCar.MaxRPM );
            }
        }

        if ( simCar.NitroOn != nitroEnabled ) {
            if ( simCar.NitroOn ) {
                StartNitroGraphics ( );
            } else {
                EndNitroGraphics ( );
            }
        }
    }

    void StartNitroGraphics ( ) {
        nitroEnabled = true;

        // On weak hardware the particles are skipped, but the model and audio still react.
        if ( nitroParticles && !weakHardwareMode ) {
            var mainModule = nitroParticles.main;
            mainModule.startColor = nitroColor;
            nitroParticles.Play ( );
        }

        if ( model ) {
            model.EnableNitro ( );
        }

        if ( carAudio ) {
            carAudio.StartNitro ( );
        }
    }

    /// <summary>
    /// Particles are not stopped; their start colour alpha drops to 0.12 so they fade instead of
    /// cutting off, until the next start brings back the colour they had at Awake.
    /// </summary>
    void EndNitroGraphics ( ) {
        nitroEnabled = false;

        if ( nitroParticles && !weakHardwareMode ) {
            var mainModule = nitroParticles.main;
            // The start colour is a struct copy, so it is edited and then assigned back to the
            // main module for the change to apply.
            var c = mainModule.startColor.color;
            c.a = 0.12f;
            var mmGradient = mainModule.startColor;
            mmGradient.color = c;
            mainModule.startColor = mmGradient;
        }

        if ( model ) {
            model.DisableNitro ( );
        }
    }

    public void RaceStarted ( ) {
        if ( carAudio ) {
            carAudio.PlayWheelspin2 ( );
        }

        if ( model ) {
            model.AnimateForStart ( );
        }
    }

    public float Speed { get { return simCar.Speed.ToFloat ( ); } }

    public int RPM { get { return simCar.RPM; } }

    public bool HasNitro { get { return simCar.HasNitroInstalled; } }

    public bool NitroOn { get { return simCar.NitroOn; } }

    public float NitroCurrentTime { get { return simCar.NitroCurrentTime; } }

    public Car.ShiftType CurrentPotentialShiftType { get { return simCar.CurrentPotentialShiftType; } }

    public bool IsShifting { get { return simCar.IsShifting; } }

    public int GearNum { get { return simCar.GearNum; } }

    public int MaxGear { get { return simCar.MaxGear; } }

    /// <summary>
    /// Gear 0 marks the launch, so perfect starts and perfect shifts keep separate streaks, and any
    /// other shift type resets the matching streak. Only the player's car touches streaks and plays
    /// the shift sound, while every car animates.
    /// </summary>
    void OnGearShiftStart ( int currentGear, Car.ShiftType shiftType ) {
        if ( isPlayer ) {
            // increment or reset ideal start / ideal shift streaks
            if ( shiftType == Car.ShiftType.Perfect ) {
                if ( currentGear == 0 ) {
                    AchievementManager.Instance.AddIdealStart ( );
                } else {
                    AchievementManager.Instance.AddIdealShift ( );
                }
            } else {
                if ( currentGear == 0 ) {
                    AchievementManager.Instance.ResetStartStreak ( );
                } else {
                    AchievementManager.Instance.ResetShiftStreak ( );
                }
            }
        }

        if ( isPlayer && carAudio ) {
            carAudio.PlayGearShift ( );
        }

        if ( model ) {
            model.AnimateForGearShift ( );
        }
    }

    void OnGearShiftEnd ( ) {
        if ( carAudio ) {
            carAudio.PlayExhaust ( );
        }
    }

    public bool HadPerfectStart ( ) { return simCar.HadPerfectStart ( ); }

    /// <summary>
    /// Gets the early shift count. For enemies gets the count of potential shift upon race finish.
    /// </summary>
    /// <returns>The early shift count.</returns>
    public int GetEarlyShiftCount ( ) { return simCar.GetEarlyShiftCount ( ); }

    /// <summary>
    /// Gets the perfect shift count. For enemies gets the count of potential shift upon race finish.
    /// </summary>
    /// <returns>The perfect shift count.</returns>
    public int GetPerfectShiftCount ( ) { return simCar.GetPerfectShiftCount ( ); }

    /// <summary>
    /// Gets the late shift count. For enemies gets the count of potential shift upon race finish.
    /// </summary>
    /// <returns>The late shift count.</returns>
    public int GetLateShiftCount ( ) { return simCar.GetLateShiftCount ( ); }

    /// <summary>
    /// Returns the perfect run state. If all the shifts happened exacty in the middle of right/left rings,
    /// then true gets returned, otherwise false.
    /// </summary>
    public bool HadPerfectRun ( ) { return simCar.HadPerfectRun ( ); }

    public void SetRPMToPerfect ( ) { simCar.ForcePerfectStartRPM ( ); }

    /// <summary>
    /// Removes the handlers that SetSimCar added, so the Car stops calling this destroyed
    /// component.
    /// </summary>
    void OnDestroy ( ) {
        if ( simCar != null ) {
            simCar.GearShiftStartEvent -= OnGearShiftStart;
            simCar.GearShiftEndEvent -= OnGearShiftEnd;
        }
    }

    string GetTag ( ) { return "[CarHolder] "; }
}
