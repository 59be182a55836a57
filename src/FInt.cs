/*
 * Fixed-point arithmetic on a 64-bit raw value. Conversions scale by 2^18 in and out, addition,
 * subtraction and comparison act on raw values directly, and multiply and divide widen to Int128
 * so the intermediate product or shifted dividend cannot overflow before rescaling.
 */
using System;

/// <summary>
/// Fixed-point number with 18 fraction bits: raw 262144 is 1.0.
/// </summary>
public struct FInt {
    public const int SHIFT_AMOUNT = 18;
    public const long OneRaw = 1L << SHIFT_AMOUNT;

    public static readonly FInt OneF = new FInt(OneRaw);
    public static readonly FInt ZeroF = new FInt(0);

    public long RawValue;

    private FInt(long rawValue) { RawValue = rawValue; }

    /// <summary>
    /// shift true treats value as a whole number (3 gives raw 786432), false as raw bits.
    /// </summary>
    public static FInt Create(long value, bool shift) { return new FInt(shift ? value << SHIFT_AMOUNT : value); }

    /// <summary>
    /// Rounds to the nearest raw step: 0.5 gives raw 131072.
    /// </summary>
    public static FInt Create(double value) { return new FInt((long)Math.Round(value * OneRaw)); }

    /// <summary>
    /// The arithmetic right shift floors: raw -1, just below zero, gives -1, not 0.
    /// </summary>
    public int IntValue { get { return (int)(RawValue >> SHIFT_AMOUNT); } }

    /// <summary>
    /// Returns the negated value.
    /// </summary>
    public FInt Inverse { get { return new FInt(-RawValue); } }

    public float ToFloat() { return RawValue / (float)OneRaw; }

    public static implicit operator FInt(int value) { return new FInt((long)value << SHIFT_AMOUNT); }

    public static FInt operator +(FInt a, FInt b) { return new FInt(a.RawValue + b.RawValue); }
    public static FInt operator -(FInt a, FInt b) { return new FInt(a.RawValue - b.RawValue); }
    /// <summary>
    /// The raw remainder is the fixed-point remainder, since both operands share the same scale.
    /// </summary>
    public static FInt operator %(FInt a, FInt b) { return new FInt(a.RawValue % b.RawValue); }
    /// <summary>
    /// Example: 1.5 × 2 is raw 393216 × 524288 = 206158430208, shifted right 18 gives 786432, which
    /// is 3.0.
    /// </summary>
    public static FInt operator *(FInt a, FInt b) { return new FInt((long)(((Int128)a.RawValue * b.RawValue) >> SHIFT_AMOUNT)); }
    /// <summary>
    /// The dividend is pre-shifted so the quotient keeps 18 fraction bits; a zero divisor throws.
    /// </summary>
    public static FInt operator /(FInt a, FInt b) { return new FInt((long)(((Int128)a.RawValue << SHIFT_AMOUNT) / b.RawValue)); }

    public static bool operator ==(FInt a, FInt b) { return a.RawValue == b.RawValue; }
    public static bool operator !=(FInt a, FInt b) { return a.RawValue != b.RawValue; }
    public static bool operator <(FInt a, FInt b) { return a.RawValue < b.RawValue; }
    public static bool operator >(FInt a, FInt b) { return a.RawValue > b.RawValue; }
    public static bool operator <=(FInt a, FInt b) { return a.RawValue <= b.RawValue; }
    public static bool operator >=(FInt a, FInt b) { return a.RawValue >= b.RawValue; }

    public override bool Equals(object obj) { return obj is FInt && ((FInt)obj).RawValue == RawValue; }
    public override int GetHashCode() { return RawValue.GetHashCode(); }
    /// <summary>
    /// Invariant culture keeps the decimal point a period on every device.
    /// </summary>
    public override string ToString() { return (RawValue / (double)OneRaw).ToString(System.Globalization.CultureInfo.InvariantCulture); }
}
