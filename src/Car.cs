using System;
using System.Xml.Serialization;

/// <summary>
/// One car of a drag race, simulated in fixed steps of FInt so the same inputs give the same times
/// on every machine. Gear 0 is neutral: the car revs there until StartRace launches it into gear 1.
/// </summary>
public class Car {
    public enum State { Revving, Racing, Finished }

    public enum ShiftType { VeryEarly, Early, Good, Perfect, Late }

    /// <summary>
    /// ratio is engine RPM per metre per second of road speed; the perfect window is where a shift
    /// out of this gear (the launch, for gear 0) is Perfect.
    /// </summary>
    public class Gear {
        [XmlAttribute] public double ratio;
        [XmlAttribute("perfect")] public int perfectFrom;
        [XmlAttribute("perfectMax")] public int perfectTo;

        public FInt perfectRPM { get { return perfectFrom; } }
        public FInt perfectMaxRPM { get { return perfectTo; } }
    }

    public State state;
    public ShiftType? shiftToDisplay;
    public event Action<int, ShiftType> GearShiftStartEvent;
    public event Action GearShiftEndEvent;

    CarPerformance perf;
    Gear[] gears;
    FInt[] ratios;
    FInt step, rpm, speed, distance, raceDistance, torque, mass, gripForce, drag, nitroMax, nitroLeft, nitroThrust;
    FInt shiftLeft, shiftTime, shiftFromRPM, penaltyLeft;
    int gear, maxRPM, idleRPM, torqueRPM, stepMs, steps, finishTime = -1;
    bool throttle, revvingUp, nitroOn, wheelspin, perfectStart;
    int[] counts = new int[3];
    int[] aiPoints;
    int aiSkill;
    float pendingTime;

    public Car() { }

    /// <summary>
    /// Puts the car in neutral at idle, with the numbers of carParams and its engine torque scaled
    /// by engineMultPercent; aiSkill (0 to 100, the race's difficulty rating) is how well it drives
    /// once SetupForAI(null) hands it to the AI.
    /// </summary>
    public Car(CarParams carParams, RaceDistance raceDistance, int engineMultPercent, int aiSkill = 100) {
        perf = CarPerformance.Instance;
        this.aiSkill = aiSkill;
        var model = carParams.Base;
        gears = model.gears;
        ratios = new FInt[gears.Length];
        for (int i = 0; i < gears.Length; i++) ratios[i] = FInt.Create(gears[i].ratio);
        maxRPM = model.maxRPM;
        idleRPM = model.idleRPM;
        torqueRPM = model.torqueRPM;
        stepMs = perf.stepMs;
        step = (FInt)stepMs / 1000;
        torque = carParams.Torque * engineMultPercent / 100;
        mass = carParams.Mass;
        gripForce = carParams.Grip * mass * FInt.Create(perf.gravity);
        drag = FInt.Create(model.drag);
        nitroMax = nitroLeft = carParams.NitroTime;
        nitroThrust = FInt.Create(model.nitroThrust);
        shiftTime = carParams.ShiftFactor;
        this.raceDistance = FInt.Create(perf.distances[(int)raceDistance]);
        rpm = idleRPM;
    }

    /// <summary>
    /// The car then revs, launches, shifts and fires nitro by itself: shiftRPMs[g] is the RPM at
    /// which it leaves gear g; null takes the points of the car's aiSkill.
    /// </summary>
    public void SetupForAI(int[] shiftRPMs) {
        aiPoints = shiftRPMs ?? AIShiftRPMs(aiSkill);
    }

    /// <summary>
    /// Shift points for a driver of the given skill, 0 to 100: at 100 the middle of each perfect
    /// window, each point lower by aiSpreadRPM over the whole range.
    /// </summary>
    int[] AIShiftRPMs(int skill) {
        skill = Math.Max(0, Math.Min(100, skill));
        var points = new int[gears.Length];
        for (int i = 0; i < gears.Length; i++) {
            points[i] = (gears[i].perfectFrom + gears[i].perfectTo) / 2 - (100 - skill) * perf.aiSpreadRPM / 100;
        }
        return points;
    }

    public void SetThrottle(bool throttle) { this.throttle = throttle; }

    public bool IsRevvingUp { get { return revvingUp; } }
    public int RPM { get { return rpm.IntValue; } }
    public int MaxRPM { get { return maxRPM; } }
    public int GearNum { get { return gear; } }
    public int MaxGear { get { return gears == null ? 0 : gears.Length - 1; } }
    public Gear CurrentGear { get { return gears[gear]; } }
    public bool IsRaceStarted { get { return state != State.Revving; } }
    public bool IsShifting { get { return shiftLeft > FInt.ZeroF; } }
    public bool IsFinished { get { return finishTime >= 0; } }
    public bool HasWheelspin { get { return wheelspin && penaltyLeft > FInt.ZeroF; } }
    public FInt Speed { get { return speed; } }
    public int DisplaySpeed { get { return (speed * 36 / 10).IntValue; } }
    public FInt Distance { get { return distance; } }
    public float Progress { get { return raceDistance > FInt.ZeroF ? (distance / raceDistance).ToFloat() : 0f; } }
    public int RaceTime { get { return steps * stepMs; } }
    public int FinishTime { get { return finishTime; } }

    public bool HasNitroInstalled { get { return nitroMax > FInt.ZeroF; } }
    public bool NitroOn { get { return nitroOn; } }
    public float NitroCurrentTime { get { return nitroLeft.ToFloat(); } }
    public float NitroMaxTime { get { return nitroMax.ToFloat(); } }

    public ShiftType CurrentPotentialShiftType {
        get {
            var g = CurrentGear;
            if (rpm > g.perfectMaxRPM) return ShiftType.Late;
            if (rpm >= g.perfectRPM) return ShiftType.Perfect;
            if (rpm >= g.perfectRPM - perf.goodRange) return ShiftType.Good;
            if (rpm >= g.perfectRPM - perf.earlyRange) return ShiftType.Early;
            return ShiftType.VeryEarly;
        }
    }

    public void ForcePerfectStartRPM() { rpm = (gears[0].perfectRPM + gears[0].perfectMaxRPM) / 2; }

    /// <summary>
    /// GO: the launch is the shift out of neutral.
    /// </summary>
    public void StartRace() {
        if (state != State.Revving) return;
        state = State.Racing;
        ShiftUp();
    }

    /// <summary>
    /// The shift takes shiftTimes[type], without drive; the launch takes none, but loses thrust for
    /// launchPenalty[type], spinning the wheels where launchWheelspin says so.
    /// </summary>
    public bool ShiftUp() {
        if (state == State.Revving || IsShifting || gear >= MaxGear) return false;
        var type = CurrentPotentialShiftType;
        if (GearShiftStartEvent != null) GearShiftStartEvent(gear, type);
        if (gear == 0) {
            perfectStart = type == ShiftType.Perfect;
            penaltyLeft = FInt.Create(perf.launchPenalty[(int)type]);
            wheelspin = perf.launchWheelspin[(int)type];
        } else {
            counts[type < ShiftType.Perfect ? 0 : type == ShiftType.Perfect ? 1 : 2]++;
            shiftLeft = shiftTime * FInt.Create(perf.shiftTimes[(int)type]);
            shiftFromRPM = rpm;
        }
        gear++;
        shiftToDisplay = type;
        if (!IsShifting && GearShiftEndEvent != null) GearShiftEndEvent();
        return true;
    }

    public void StartNitro() {
        if (IsRaceStarted && nitroLeft > FInt.ZeroF) nitroOn = true;
    }

    public bool HadPerfectStart() { return perfectStart; }
    public int GetEarlyShiftCount() { return AtFinish().counts[0]; }
    public int GetPerfectShiftCount() { return AtFinish().counts[1]; }
    public int GetLateShiftCount() { return AtFinish().counts[2]; }

    public bool HadPerfectRun() {
        var car = AtFinish();
        return car.perfectStart && car.counts[0] == 0 && car.counts[2] == 0;
    }

    /// <summary>
    /// An AI car still racing counts the shifts it will have made at the finish, driving a copy
    /// of itself there.
    /// </summary>
    Car AtFinish() {
        if (aiPoints == null || IsFinished) return this;
        var twin = (Car)MemberwiseClone();
        twin.GearShiftStartEvent = null;
        twin.GearShiftEndEvent = null;
        twin.counts = (int[])counts.Clone();
        twin.RunToFinish();
        return twin;
    }

    /// <summary>
    /// Runs the frame's time in fixed steps; the remainder waits for the next frame.
    /// </summary>
    public void Advance(float deltaTime) {
        float stepSeconds = stepMs / 1000f;
        pendingTime += deltaTime;
        while (pendingTime >= stepSeconds) {
            pendingTime -= stepSeconds;
            Step();
        }
    }

    /// <summary>
    /// Launches (an AI car at its launch point) and drives to the line; the finish time in ms, or
    /// int.MaxValue, the slowest, for a car that can't reach it.
    /// </summary>
    public int RunToFinish() {
        if (aiPoints != null) {
            while (state == State.Revving && rpm < aiPoints[0]) Step();
        }
        StartRace();
        for (int i = 0; !IsFinished && i < 100000; i++) Step();
        return IsFinished ? finishTime : int.MaxValue;
    }

    public void Step() {
        if (aiPoints != null) Drive();
        if (state == State.Revving) {
            revvingUp = throttle;
            rpm = throttle ? Min(rpm + FInt.Create(perf.revUpRPM) * step, maxRPM) : Max(rpm - FInt.Create(perf.revDownRPM) * step, idleRPM);
            return;
        }
        steps++;
        FInt wheelRPM = speed * ratios[gear];
        FInt force = FInt.ZeroF;
        if (IsShifting) {
            shiftLeft = shiftLeft - step;
            FInt target = Max(wheelRPM, idleRPM);
            rpm = target + (shiftFromRPM - target) * Max(shiftLeft, FInt.ZeroF) / (shiftLeft + step);
            shiftFromRPM = rpm;
            if (!IsShifting) {
                shiftLeft = FInt.ZeroF;
                if (GearShiftEndEvent != null) GearShiftEndEvent();
            }
        } else if (wheelRPM >= maxRPM) {
            rpm = maxRPM;
        } else {
            rpm = Max(wheelRPM, gear == 1 ? gears[0].perfectRPM : (FInt)idleRPM);
            force = Min(torque * TorqueCurve() * ratios[gear] * MathFInt.PI / 30, gripForce);
            if (penaltyLeft > FInt.ZeroF) {
                force = force * FInt.Create(perf.launchThrust);
            }
        }
        if (penaltyLeft > FInt.ZeroF) penaltyLeft = penaltyLeft - step;
        if (nitroOn) {
            force = force + force * nitroThrust;
            nitroLeft = nitroLeft - step;
            if (nitroLeft <= FInt.ZeroF) {
                nitroLeft = FInt.ZeroF;
                nitroOn = false;
            }
        }
        speed = Max(speed + (force - drag * speed * speed) / mass * step, FInt.ZeroF);
        FInt moved = speed * step;
        distance = distance + moved;
        if (!IsFinished && distance >= raceDistance) {
            state = State.Finished;
            finishTime = steps * stepMs - ((distance - raceDistance) / moved * stepMs).IntValue;
        }
    }

    /// <summary>
    /// Share of full torque at the current RPM: rising from lowTorque at 0 to 1 at torqueRPM,
    /// then falling to highTorque at the red line.
    /// </summary>
    FInt TorqueCurve() {
        int peak = torqueRPM;
        FInt low = FInt.Create(perf.lowTorque), high = FInt.Create(perf.highTorque);
        if (rpm <= peak) return low + (FInt.OneF - low) * rpm / peak;
        return FInt.OneF - (FInt.OneF - high) * (rpm - peak) / (maxRPM - peak);
    }

    void Drive() {
        if (state == State.Revving) {
            throttle = rpm < aiPoints[0];
            return;
        }
        if (gear < MaxGear && rpm >= Math.Min(aiPoints[gear], maxRPM)) ShiftUp();
        if (gear >= perf.aiNitroGear && !nitroOn) StartNitro();
    }

    static FInt Min(FInt a, FInt b) { return a < b ? a : b; }
    static FInt Max(FInt a, FInt b) { return a > b ? a : b; }
}
