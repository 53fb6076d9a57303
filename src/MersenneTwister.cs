using System;

/// <summary>
/// Seeded random numbers (MT19937): the same seed always gives the same sequence, which map
/// generation and the simulation rely on. Upper bounds are exclusive unless the method name
/// says otherwise; a range with the upper bound at or below the lower one gives the lower bound.
/// Draws are locked, so threads sharing one generator each get whole draws.
/// </summary>
public class MersenneTwister {
    private const int N = 624;
    private const int M = 397;
    private const uint MATRIX_A = 0x9908b0dfU;
    private const uint UPPER_MASK = 0x80000000U;
    private const uint LOWER_MASK = 0x7fffffffU;

    private readonly uint[] state = new uint[N];
    private int stateIndex;

    public MersenneTwister( int Seed ) {
        this.ReinitializeWithSeed( Seed );
    }

    /// <summary>Starts the sequence over as if newly created with this seed.</summary>
    public void ReinitializeWithSeed( int Seed ) {
        lock ( this.state ) {
            this.state[0] = (uint)Seed;
            for ( int i = 1; i < N; i++ )
                this.state[i] = 1812433253U * ( this.state[i - 1] ^ ( this.state[i - 1] >> 30 ) ) + (uint)i;
            this.stateIndex = N;
        }
    }

    #region Generation
    private void Twist() {
        for ( int i = 0; i < N; i++ ) {
            uint y = ( this.state[i] & UPPER_MASK ) | ( this.state[( i + 1 ) % N] & LOWER_MASK );
            uint next = this.state[( i + M ) % N] ^ ( y >> 1 );
            if ( ( y & 1U ) != 0 )
                next ^= MATRIX_A;
            this.state[i] = next;
        }
        this.stateIndex = 0;
    }

    /// <summary>The next 32 bits of the sequence.</summary>
    private uint NextUInt32() {
        uint y;
        lock ( this.state ) {
            if ( this.stateIndex >= N )
                this.Twist();
            y = this.state[this.stateIndex++];
        }
        y ^= y >> 11;
        y ^= ( y << 7 ) & 0x9d2c5680U;
        y ^= ( y << 15 ) & 0xefc60000U;
        y ^= y >> 18;
        return y;
    }
    #endregion

    #region Draws
    /// <summary>A value from 0 up to int.MaxValue (exclusive).</summary>
    public int Next() {
        int value = (int)( this.NextUInt32() >> 1 );
        if ( value == int.MaxValue )
            value = 0;
        return value;
    }

    /// <summary>A value from 0 up to MaxValue (exclusive).</summary>
    public int Next( int MaxValue ) {
        return this.Next( 0, MaxValue );
    }

    /// <summary>
    /// A value from MinValue up to MaxValue (exclusive), taken from the high bits of one draw:
    /// Next( 0, 100 ) gives 0 to 99.
    /// </summary>
    public int Next( int MinValue, int MaxValue ) {
        if ( MaxValue <= MinValue )
            return MinValue;
        ulong range = (ulong)( (long)MaxValue - MinValue );
        return (int)( MinValue + (long)( ( this.NextUInt32() * range ) >> 32 ) );
    }

    /// <summary>
    /// The older way of drawing from a range, kept so that sequences made with it stay the same:
    /// a fraction from 0 to 1 scaled onto the range. Same bounds as Next( Min, Max ).
    /// </summary>
    public int NextOldStyle( int MinValue, int MaxValue ) {
        if ( MaxValue <= MinValue )
            return MinValue;
        double fraction = this.NextUInt32() * ( 1.0 / 4294967296.0 );
        return (int)( MinValue + (long)( fraction * ( (long)MaxValue - MinValue ) ) );
    }

    public int NextNewOrOld( int MinValue, int MaxValue, bool UseOldStyle ) {
        if ( UseOldStyle )
            return this.NextOldStyle( MinValue, MaxValue );
        return this.Next( MinValue, MaxValue );
    }

    /// <summary>A value from MinValue to MaxValue, both included.</summary>
    public int NextWithInclusiveUpperBound( int MinValue, int MaxValue ) {
        if ( MaxValue <= MinValue )
            return MinValue;
        ulong range = (ulong)( (long)MaxValue - MinValue + 1 );
        return (int)( MinValue + (long)( ( this.NextUInt32() * range ) >> 32 ) );
    }

    /// <summary>True or false, each half the time.</summary>
    public bool NextBool() {
        return ( this.NextUInt32() & 0x80000000U ) != 0;
    }
    #endregion
}
