using System;

/// <summary>
/// The simulation's fixed-point number: a long raw value with 16 fractional bits, so a raw value
/// of 65536 is one. All simulation math stays in integers so every machine gets the same result
/// each turn; the NonSim members go through floating point and are only for display.
/// </summary>
public struct FInt : IComparable<FInt>, IEquatable<FInt> {
    private const int SHIFT_AMOUNT = 16;
    private const long ONE_RAW = 1L << SHIFT_AMOUNT;
    private const long FRACTION_MASK = ONE_RAW - 1;

    public long RawValue;

    #region Constants
    public static readonly FInt Zero = FInt.Create( 0, false );
    public static readonly FInt One = FInt.Create( 1, true );
    public static readonly FInt OneF = FInt.Create( 1, true );
    /// <summary>The smallest positive step, a raw value of 1.</summary>
    public static readonly FInt Smallest = FInt.Create( 1, false );
    #endregion

    #region Create
    /// <summary>
    /// With UseMultiple false the value is taken as a raw value; with true it is a whole number
    /// that gets shifted up.
    /// </summary>
    public static FInt Create( long StartingRawValue, bool UseMultiple ) {
        FInt fInt;
        fInt.RawValue = StartingRawValue;
        if ( UseMultiple )
            fInt.RawValue = fInt.RawValue << SHIFT_AMOUNT;
        return fInt;
    }

    /// <summary>
    /// A whole part and thousandths: FromParts( 1, 500 ) is 1.5 and FromParts( 0, 30 ) is 0.03.
    /// </summary>
    public static FInt FromParts( int PreDecimal, int PostDecimal ) {
        FInt fInt = FInt.Create( PreDecimal, true );
        if ( PostDecimal != 0 )
            fInt.RawValue += ( (long)PostDecimal << SHIFT_AMOUNT ) / 1000;
        return fInt;
    }

    /// <summary>Rounds to the nearest raw step; for display and other non-simulation use.</summary>
    public static FInt CreateFromDoubleNonSim( double Value ) {
        return FInt.Create( (long)Math.Round( Value * ONE_RAW ), false );
    }
    #endregion

    #region Values
    /// <summary>The whole part; the fraction is dropped (toward zero).</summary>
    public int IntValue {
        get { return (int)( this.RawValue / ONE_RAW ); }
    }

    public int ToInt() {
        return this.IntValue;
    }

    /// <summary>Rounds to the nearest whole number, and halves go up.</summary>
    public int GetNearestIntPreferringHigher() {
        return (int)( ( this.RawValue + ( ONE_RAW >> 1 ) ) >> SHIFT_AMOUNT );
    }

    /// <summary>The negated value.</summary>
    public FInt Inverse {
        get { return FInt.Create( -this.RawValue, false ); }
    }

    public double ToDoubleNonSim() {
        return (double)this.RawValue / ONE_RAW;
    }

    public float ToFloatNonSim() {
        return (float)this.ToDoubleNonSim();
    }

    public float ToFloatNonSimRadiansToDegrees() {
        return (float)( this.ToDoubleNonSim() * 180.0 / Math.PI );
    }

    /// <summary>
    /// Adds Value to a running total kept as whole units plus a raw fractional remainder, so
    /// many small amounts add up without loss. The remainder stays between 0 and one.
    /// </summary>
    public static void AddFIntToFractionalAndIntegralLongPair( ref long IntegralPart, ref long FractionalRawValue, FInt Value ) {
        FractionalRawValue += Value.RawValue;
        long wholeUnits = FractionalRawValue >> SHIFT_AMOUNT;
        IntegralPart += wholeUnits;
        FractionalRawValue -= wholeUnits << SHIFT_AMOUNT;
    }
    #endregion

    #region Text
    /// <summary>The value with up to three decimals, as in "1.5" or "-0.25".</summary>
    public string ReadableString {
        get {
            long absolute = this.RawValue < 0 ? -this.RawValue : this.RawValue;
            long whole = absolute >> SHIFT_AMOUNT;
            long thousandths = ( ( absolute & FRACTION_MASK ) * 1000 + ( ONE_RAW >> 1 ) ) >> SHIFT_AMOUNT;
            if ( thousandths >= 1000 ) {
                whole++;
                thousandths -= 1000;
            }
            string text = whole.ToString();
            if ( thousandths > 0 )
                text += "." + thousandths.ToString( "000" ).TrimEnd( '0' );
            if ( this.RawValue < 0 && ( whole > 0 || thousandths > 0 ) )
                text = "-" + text;
            return text;
        }
    }

    /// <summary>The raw value: state strings write it this way and read it back with Create( raw, false ).</summary>
    public override string ToString() {
        return this.RawValue.ToString();
    }
    #endregion

    #region Comparison
    public int CompareTo( FInt Other ) {
        return this.RawValue.CompareTo( Other.RawValue );
    }

    public bool Equals( FInt Other ) {
        return this.RawValue == Other.RawValue;
    }

    public override bool Equals( object Obj ) {
        return Obj is FInt && ( (FInt)Obj ).RawValue == this.RawValue;
    }

    public override int GetHashCode() {
        return this.RawValue.GetHashCode();
    }

    public static bool operator ==( FInt Left, FInt Right ) {
        return Left.RawValue == Right.RawValue;
    }

    public static bool operator !=( FInt Left, FInt Right ) {
        return Left.RawValue != Right.RawValue;
    }

    public static bool operator >( FInt Left, FInt Right ) {
        return Left.RawValue > Right.RawValue;
    }

    public static bool operator <( FInt Left, FInt Right ) {
        return Left.RawValue < Right.RawValue;
    }

    public static bool operator >=( FInt Left, FInt Right ) {
        return Left.RawValue >= Right.RawValue;
    }

    public static bool operator <=( FInt Left, FInt Right ) {
        return Left.RawValue <= Right.RawValue;
    }
    #endregion

    #region Conversions
    public static implicit operator FInt( int Value ) {
        return FInt.Create( Value, true );
    }

    public static explicit operator FInt( long Value ) {
        return FInt.Create( Value, true );
    }

    public static explicit operator int( FInt Value ) {
        return Value.IntValue;
    }
    #endregion

    #region Arithmetic
    public static FInt operator +( FInt Left, FInt Right ) {
        return FInt.Create( Left.RawValue + Right.RawValue, false );
    }

    public static FInt operator -( FInt Left, FInt Right ) {
        return FInt.Create( Left.RawValue - Right.RawValue, false );
    }

    public static FInt operator -( FInt Value ) {
        return FInt.Create( -Value.RawValue, false );
    }

    /// <summary>
    /// The product rounded down to a raw step. The left side is split into its whole and
    /// fractional raw parts so large values don't overflow in between; the result is the same
    /// as ( Left * Right ) >> 16.
    /// </summary>
    public static FInt operator *( FInt Left, FInt Right ) {
        long wholePart = Left.RawValue >> SHIFT_AMOUNT;
        long fractionalPart = Left.RawValue & FRACTION_MASK;
        return FInt.Create( wholePart * Right.RawValue + ( ( fractionalPart * Right.RawValue ) >> SHIFT_AMOUNT ), false );
    }

    public static FInt operator *( FInt Left, int Right ) {
        return FInt.Create( Left.RawValue * Right, false );
    }

    public static FInt operator *( int Left, FInt Right ) {
        return FInt.Create( Left * Right.RawValue, false );
    }

    /// <summary>
    /// The quotient truncated toward zero to a raw step, the same as ( Left << 16 ) / Right but
    /// without overflowing for large left sides. Dividing by zero throws.
    /// </summary>
    public static FInt operator /( FInt Left, FInt Right ) {
        long quotient = Left.RawValue / Right.RawValue;
        long remainder = Left.RawValue % Right.RawValue;
        return FInt.Create( ( quotient << SHIFT_AMOUNT ) + ( remainder << SHIFT_AMOUNT ) / Right.RawValue, false );
    }

    public static FInt operator /( FInt Left, int Right ) {
        return FInt.Create( Left.RawValue / Right, false );
    }

    public static FInt operator %( FInt Left, FInt Right ) {
        return FInt.Create( Left.RawValue % Right.RawValue, false );
    }

    public static FInt operator <<( FInt Value, int Amount ) {
        return FInt.Create( Value.RawValue << Amount, false );
    }

    public static FInt operator >>( FInt Value, int Amount ) {
        return FInt.Create( Value.RawValue >> Amount, false );
    }
    #endregion
}
