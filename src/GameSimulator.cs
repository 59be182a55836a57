/// <summary>
/// Races an AI car alone, to find the engine multiplier that gives it a wanted time.
/// </summary>
public class GameSimulator {
    CarParams carParams;
    RaceDistance distance;
    int difficultyRating;

    /// <summary>
    /// difficultyRating is the AI driver's skill, 0 to 100, as the race gives it to its opponent car.
    /// </summary>
    public void Setup(CarParams carParams, RaceDistance distance, int difficultyRating) {
        this.carParams = carParams;
        this.distance = distance;
        this.difficultyRating = difficultyRating;
    }

    /// <summary>
    /// The AI car's finish time in ms with its engine torque at engineMultPercent.
    /// </summary>
    public int Simulate(int engineMultPercent) {
        var car = new Car(carParams, distance, engineMultPercent, difficultyRating);
        car.SetupForAI(null);
        return car.RunToFinish();
    }

    /// <summary>
    /// The engine multiplier percent, within the data's bounds, whose time comes closest to refTime;
    /// a stronger engine is never slower, so a bisection finds it.
    /// </summary>
    public int FindBestEngineMult(int refTime) {
        var perf = CarPerformance.Instance;
        int low = perf.minEngineMult, high = perf.maxEngineMult;
        while (high - low > 1) {
            int mid = (low + high) / 2;
            if (Simulate(mid) > refTime) low = mid; else high = mid;
        }
        return System.Math.Abs(Simulate(low) - refTime) <= System.Math.Abs(Simulate(high) - refTime) ? low : high;
    }
}
