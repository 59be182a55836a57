/*
 * Checks the car simulation by driving it in fixed 0.01-second steps. Each car comes from NewCar,
 * which resets EngineHost and builds a stock car for a quarter-distance race. The tests grade
 * launches and shifts, follow the gear-shift events, time the nitro, and check that
 * GameSimulator's search finds an engine multiplier meeting a target time.
 */
using System;
using UnityEngine;

public class CarSimTests {
    const string CarId = "car_01";

    /// <summary>
    /// Seven upgrade stages indexed by UpgradeType, all 0 except the engine's. EngineHost.Reset
    /// runs on every call, so a test that builds two cars resets the host between them.
    /// </summary>
    static Car NewCar(int engineStage = 0) {
        EngineHost.Reset();
        var stages = new int[7];
        stages[(int)UpgradeType.Engine] = engineStage;
        return new Car(new CarParams(CarId, stages), RaceDistance.Quarter, 100);
    }

    /// <summary>
    /// The RPM is set to the perfect start value before StartRace, so the car leaves the line with
    /// a perfect launch.
    /// </summary>
    static void Launch(Car car) {
        car.ForcePerfectStartRPM();
        car.StartRace();
    }

    /// <summary>
    /// Drives like the race does: revs to the launch point with the throttle, launches at GO, and
    /// shifts up once the RPM reaches the point chosen for the gear.
    /// </summary>
    static Car Drive(Func<Car, int> point) {
        var car = NewCar();
        // 300 steps of 0.01 s give 3 seconds of revving; the throttle is on only while the RPM is
        // under the point, which holds it near the launch point.
        for (int i = 0; i < 300; i++) {
            car.SetThrottle(car.RPM < point(car));
            car.Advance(0.01f);
        }
        car.StartRace();
        while (!car.IsFinished) {
            // point is asked again on each step, so after a shift it uses the new gear's window.
            if (car.RPM >= point(car)) car.ShiftUp();
            car.Advance(0.01f);
        }
        return car;
    }

    [Fact]
    public void PerfectLaunchAndShiftsBeatEarlyAndLateOnes() {
        // The perfect point is the middle of the gear's perfect window: with perfectRPM 5000 and
        // perfectMaxRPM 5600 it is 5300. Early shifts 600 below the window's start; late waits for
        // MaxRPM.
        var perfect = Drive(c => (c.CurrentGear.perfectRPM.IntValue + c.CurrentGear.perfectMaxRPM.IntValue) / 2);
        var early = Drive(c => c.CurrentGear.perfectRPM.IntValue - 600);
        var late = Drive(c => c.MaxRPM);

        Assert.True(perfect.HadPerfectStart());
        Assert.True(perfect.HadPerfectRun());
        // One shift per gear change, so a run that ends in gear GearNum has GearNum - 1 shifts,
        // all of them perfect.
        Assert.Equal(perfect.GearNum - 1, perfect.GetPerfectShiftCount());
        Assert.False(early.HadPerfectStart());
        Assert.True(early.GetEarlyShiftCount() > 0);
        Assert.True(late.GetLateShiftCount() > 0);
        Assert.False(late.HadPerfectRun());
        Assert.True(perfect.FinishTime < early.FinishTime, perfect.FinishTime + " vs early " + early.FinishTime);
        Assert.True(perfect.FinishTime < late.FinishTime, perfect.FinishTime + " vs late " + late.FinishTime);
        // The same driving gives the same finish time again, since the steps are fixed and the
        // host is reset before each run.
        Assert.Equal(perfect.FinishTime, Drive(c => (c.CurrentGear.perfectRPM.IntValue + c.CurrentGear.perfectMaxRPM.IntValue) / 2).FinishTime);
    }

    [Fact]
    public void ShiftUpMidShiftOrInTopGearReturnsFalse() {
        var car = NewCar();
        var started = new System.Collections.Generic.List<string>();
        int ended = 0;
        car.GearShiftStartEvent += (gear, type) => started.Add(gear + " " + type);
        car.GearShiftEndEvent += () => ended++;
        // No shift is allowed before the launch.
        Assert.False(car.ShiftUp());
        Launch(car);
        while (car.RPM < car.CurrentGear.perfectRPM.IntValue) car.Advance(0.01f);
        Assert.True(car.ShiftUp());
        Assert.True(car.IsShifting);
        // A shift already running makes ShiftUp refuse, and the gear stays at 2.
        Assert.False(car.ShiftUp());
        Assert.Equal(2, car.GearNum);
        // Two start events, for gears 0 and 1, both graded Perfect; once the shift ends, two end
        // events have been raised.
        Assert.Equal(new[] { "0 Perfect", "1 Perfect" }, started);
        while (car.IsShifting) car.Advance(0.01f);
        Assert.Equal(2, ended);
        // Keeps asking to shift until top gear is reached and no shift is running; calls made
        // mid-shift just return false.
        while (car.GearNum < car.MaxGear || car.IsShifting) {
            car.ShiftUp();
            car.Advance(0.01f);
        }
        Assert.False(car.ShiftUp());
        Assert.Equal(car.MaxGear, car.GearNum);
    }

    [Fact]
    public void NitroPushesHarderAndStopsAfterNitroMaxTime() {
        var car = NewCar();
        var plain = NewCar();
        Launch(car);
        Launch(plain);
        Assert.True(car.HasNitroInstalled);
        car.StartNitro();
        Assert.True(car.NitroOn);
        // One long Advance of NitroMaxTime - 0.1 keeps the nitro on; the next 0.2 crosses the
        // limit, which turns it off and zeroes its timer.
        car.Advance(car.NitroMaxTime - 0.1f);
        plain.Advance(car.NitroMaxTime - 0.1f);
        Assert.True(car.NitroOn);
        Assert.True(car.NitroCurrentTime > 0f && car.NitroCurrentTime < car.NitroMaxTime);
        Assert.True(car.Speed > plain.Speed);
        car.Advance(0.2f);
        Assert.False(car.NitroOn);
        Assert.Equal(0f, car.NitroCurrentTime);
        // Nitro cannot be started again once it has run out.
        car.StartNitro();
        Assert.False(car.NitroOn);
    }

    [Fact]
    public void FindBestEngineMultHitsTheReferenceTime() {
        EngineHost.Reset();
        var sim = new GameSimulator();
        var carParams = new CarParams(CarId, new int[7]);
        sim.Setup(carParams, RaceDistance.Quarter, 80);
        int stock = carParams.GetSimTime();
        // Targets are 90% and 120% of the stock time: with a stock time of 12000 they are 10800
        // and 14400. The faster target needs a multiplier above 100 and the slower one a
        // multiplier below it.
        int faster = sim.FindBestEngineMult(stock * 9 / 10);
        int slower = sim.FindBestEngineMult(stock * 12 / 10);
        Assert.True(faster > 100 && slower < 100);
        // Simulating with the multiplier that was found must land within 60 of its target.
        Assert.InRange(sim.Simulate(faster), stock * 9 / 10 - 60, stock * 9 / 10 + 60);
        Assert.InRange(sim.Simulate(slower), stock * 12 / 10 - 60, stock * 12 / 10 + 60);
    }
}
