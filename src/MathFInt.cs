/*
 * Fixed-point trigonometry and interpolation over FInt. A static constructor builds the constants
 * and a raw sine lookup table. Sin folds any angle in degrees onto one quarter circle and reads
 * that table, interpolating linearly between neighbouring entries. The clamp and lerp helpers work
 * on the same type, and GenerateSinLookupTable prints a table as comma-separated raw values.
 */
using System;
using System.Linq;
using System.Text;

public static class MathFInt {
    public static readonly FInt PI;

    static readonly FInt degreesInCircle;
    static readonly FInt degreesInCircleQuarter;

    static readonly int[] sinLookupTable;
    static readonly FInt sinlookupTableMaxIndex;

    public static readonly FInt Deg2Rad;
    public static readonly FInt Rad2Deg;

    static MathFInt ( ) {
        sinLookupTable = new int[] { 0, 2288, 4575, 6862, 9149, 11435, 13720, 16004, 18286, 20568, 22847, 25125, 27402, 29676, 31947, 34217, 36483, 38747, 41008, 43266, 45521, 47772, 50019, 52263, 54503, 56738, 58970, 61196, 63418, 65636, 67848, 70055, 72257, 74453, 76643, 78828, 81007, 83180, 85346, 87505, 89659, 91805, 93944, 96076, 98201, 100318, 102428, 104530, 106624, 108709, 110787, 112856, 114916, 116968, 119011, 121045, 123069, 125084, 127090, 129086, 131072, 133048, 135014, 136970, 138915, 140850, 142774, 144687, 146589, 148480, 150360, 152228, 154084, 155929, 157762, 159583, 161392, 163188, 164973, 166744, 168503, 170249, 171982, 173702, 175409, 177102, 178782, 180448, 182101, 183739, 185364, 186974, 188571, 190153, 191720, 193273, 194811, 196334, 197843, 199336, 200814, 202277, 203724, 205156, 206572, 207973, 209358, 210726, 212079, 213415, 214736, 216040, 217327, 218598, 219852, 221090, 222311, 223515, 224701, 225871, 227023, 228159, 229276, 230377, 231459, 232525, 233572, 234602, 235613, 236607, 237583, 238541, 239480, 240402, 241305, 242189, 243056, 243903, 244733, 245543, 246335, 247108, 247862, 248597, 249314, 250011, 250690, 251349, 251989, 252610, 253212, 253794, 254357, 254901, 255425, 255930, 256416, 256881, 257328, 257754, 258161, 258549, 258917, 259265, 259593, 259901, 260190, 260459, 260708, 260937, 261146, 261336, 261505, 261655, 261785, 261894, 261984, 262054, 262104, 262134, 262144 };
        PI = FInt.Create ( 823550, false );
        degreesInCircle = ( FInt )360;
        degreesInCircleQuarter = ( FInt )90;
        // Deg2Rad and Rad2Deg are derived from PI, so they carry whatever precision PI has.
        Deg2Rad = PI * 2 / degreesInCircle;
        Rad2Deg = degreesInCircle / ( PI * 2 );
        // Last valid table index as an FInt; Sin multiplies a 0 to 1 quarter-circle progress by it
        // to get a table position.
        sinlookupTableMaxIndex = ( FInt )( sinLookupTable.Length - 1 );
    }

    /// <summary>
    /// Takes degrees. A negative angle is flipped with Inverse, and the result is flipped back at
    /// the end. The angle is reduced mod 360 and split into a quarter section and a progress within
    /// that quarter. For example, 135 gives section 1 and progress 0.5, read at half the table. 270
    /// gives section 3 and progress 0, mirrored to 1 so that the last entry is read, and the result
    /// is then inverted.
    /// </summary>
    public static FInt Sin ( FInt deg ) {
        FInt tempDeg = deg;
        bool neg = false;

        if ( deg < FInt.ZeroF ) {
            neg = true;
            tempDeg = deg.Inverse;
        }

        tempDeg = tempDeg % degreesInCircle;

        int degSection = ( int )( tempDeg / degreesInCircleQuarter ).IntValue;
        tempDeg = tempDeg % degreesInCircleQuarter;
        var progress = tempDeg / degreesInCircleQuarter;
        // Sections 1 and 3 read the table backwards, using one minus the progress.
        FInt degIndex = ( degSection == 0 || degSection == 2 ? progress : FInt.OneF - progress ) * sinlookupTableMaxIndex;
        int lower = degIndex.IntValue;
        var norm = degIndex - lower;
        int valNowRaw = sinLookupTable[lower];
        FInt valNow = FInt.Create ( valNowRaw, false );

        // Interpolates toward the next entry only when the position falls between entries and is
        // not the last index, which has no next entry.
        if ( lower < sinLookupTable.Length - 1 && norm > FInt.ZeroF ) {
            int valNextRaw = sinLookupTable[lower + 1];
            FInt valNext = FInt.Create ( valNextRaw, false );
            valNow = Lerp ( valNow, valNext, norm );
        }

        if ( neg ) {
            valNow = valNow.Inverse;
        }

        // Sections 0 and 1 keep the sign; sections 2 and 3 invert it.
        if ( degSection == 0 || degSection == 1 ) return valNow;

        return valNow.Inverse;
    }

    public static FInt Clamp01 ( FInt val ) { return Clamp ( val, FInt.ZeroF, FInt.OneF ); }

    public static FInt Clamp ( FInt val, FInt min, FInt max ) { return val < min ? min : val > max ? max : val; }

    public static FInt Clamp ( FInt val, int min, int max ) { return val < min ? ( FInt )min : val > max ? ( FInt )max : val; }

    public static FInt Lerp ( FInt from, FInt to, FInt progress ) {
        // Progress is clamped to 0..1, so Lerp never goes past either end.
        var tempProgress = progress < FInt.ZeroF ? FInt.ZeroF : progress > FInt.OneF ? FInt.OneF : progress;
        return from + ( to - from ) * tempProgress;
    }

    /// <summary>
    /// Clamps val into min..max before mapping it to 0..1; min and max must differ, or the division
    /// is by zero.
    /// </summary>
    public static FInt ClampedILerp ( FInt val, FInt min, FInt max ) {
        var tempVal = val < min ? min : val > max ? max : val;
        return ( tempVal - min ) / ( max - min );
    }

    /// <summary>
    /// Not clamped: a val outside from..to maps below 0 or above 1.
    /// </summary>
    public static FInt ILerp ( FInt val, FInt from, FInt to ) { return ( val - from ) / ( to - from ); }

    /// <summary>
    /// required when changing lookup quality. if possible and not super hard to force change,
    /// make that change there. 
    /// </summary>
    /// <returns>The sin lookup table.</returns>
    public static string GenerateSinLookupTable ( ) {
        // Samples 181 points, with point i at i/180 of a quarter circle, scaled by the constant
        // below.
        var rawTable = new double[181];

        for ( var i = 0; i <= 180; i++ ) {
            rawTable[i] = Math.Sin ( ( double )i / 180.0 * 90.0 * 0.0174532923847437 );
        }

        var table = new int[181];

        for ( var i = 0; i <= 180; i++ ) {
            // Stores each sample as its raw FInt value, the form that the constructor passes to
            // FInt.Create(raw, false).
            table[i] = ( int )FInt.Create ( rawTable[i] ).RawValue;
        }

        string str = string.Join ( ", ", table.Select ( x => x.ToString ( ) ).ToArray ( ) );
        StringBuilder sb = new StringBuilder ( str );

        int count = 0;

        // Every tenth space becomes a line break, so the text holds ten values per line.
        for ( int i = 0; i < sb.Length; i++ ) {
            if ( sb[i] == ' ' ) {
                ++count;

                if ( count % 10 == 0 ) {
                    sb[i] = '\n';
                }
            }
        }

        return sb.ToString ( );
    }
}
