using System;

/// <summary>
/// Counts every draw so a generator rebuilt from Seed and State continues the same sequence; any
/// new draw method must increment timesCalled exactly once per call.
/// </summary>
public class BetterRandom : Random {
    private int timesCalled;
    // Useful for debugging
    private int seed;

    public BetterRandom () : this ( Environment.TickCount ) { }

    public BetterRandom ( int Seed ) : base ( Seed ) { seed = Seed; }

    /// <summary>
    /// This is for restoring the Random, to restore its state.
    /// </summary>
    /// <param name="state">Number of times the RNG was called already.</param>
    public BetterRandom ( int seed, int state ) : this ( seed ) { for ( int i = 0; i < state; ++i ) this.Next ( ); }

    // These are just for debugging
    public int Seed { get { return seed; } }

    public int State { get { return timesCalled; } }

    // Overload all the Random methods to increment the counter.
    public override int Next ( int minValue, int maxValue ) {
        ++timesCalled;
        return base.Next ( minValue, maxValue );
    }

    public override int Next ( int maxValue ) {
        ++timesCalled;
        return base.Next ( maxValue );
    }

    public override int Next ( ) {
        ++timesCalled;
        return base.Next ( );
    }

    /// <summary>
    /// Counts as one draw regardless of buffer length, so a restore only matches if the replayed
    /// calls consume the generator the same way.
    /// </summary>
    public override void NextBytes ( byte[] buffer ) {
        ++timesCalled;
        base.NextBytes ( buffer );
    }

    /// <summary>
    /// Goes through NextDouble, so it is counted once there and must not increment again here.
    /// </summary>
    public virtual float NextFloat ( ) { return ( float )NextDouble ( ); }

    public override double NextDouble ( ) {
        ++timesCalled;
        return base.NextDouble ( );
    }
}
