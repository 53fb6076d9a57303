using System;
using System.Collections.Generic;

/// <summary>
/// Math helpers for the simulation: FInt constants, trigonometry and point geometry. Everything
/// the simulation calls works in integers (FInt raw values) so each machine gets the same
/// answer; the Double/D variants are for rendering and layout only.
/// Angles: 0 points along +X and angles grow toward +Y, from 0 up to (not including) two pi.
/// </summary>
public static class Mat {
    private const int SHIFT_AMOUNT = 16;
    private const long ONE_RAW = 1L << SHIFT_AMOUNT;
    // Internal precision of the sine series, in fractional bits.
    private const int SERIES_SHIFT = 28;

    #region FInt constants
    public static readonly FInt Zero = FInt.Create( 0, false );
    public static readonly FInt One = FInt.Create( 1, true );
    public static readonly FInt NegativeOne = FInt.Create( -1, true );

    public static readonly FInt PI = RadiansFromDegreesRounded( 180 );
    public static readonly FInt TwoPIF = RadiansFromDegreesRounded( 360 );
    public static readonly FInt QuarterPIF = RadiansFromDegreesRounded( 45 );
    private static readonly FInt HalfPIF = RadiansFromDegreesRounded( 90 );

    public static readonly FInt CommonRotationAngleRadians_0 = RadiansFromDegreesRounded( 0 );
    public static readonly FInt CommonRotationAngleRadians_45 = RadiansFromDegreesRounded( 45 );
    public static readonly FInt CommonRotationAngleRadians_90 = RadiansFromDegreesRounded( 90 );
    public static readonly FInt CommonRotationAngleRadians_135 = RadiansFromDegreesRounded( 135 );
    public static readonly FInt CommonRotationAngleRadians_180 = RadiansFromDegreesRounded( 180 );
    public static readonly FInt CommonRotationAngleRadians_225 = RadiansFromDegreesRounded( 225 );
    public static readonly FInt CommonRotationAngleRadians_270 = RadiansFromDegreesRounded( 270 );
    public static readonly FInt CommonRotationAngleRadians_315 = RadiansFromDegreesRounded( 315 );

    /// <summary>
    /// Whole degrees to radians, rounded to the nearest raw step. Only multiplication and
    /// division of exact values, so the rounding is the same everywhere.
    /// </summary>
    private static FInt RadiansFromDegreesRounded( int Degrees ) {
        return FInt.Create( (long)Math.Round( Degrees * Math.PI / 180.0 * ONE_RAW ), false );
    }
    #endregion

    #region Points
    public static readonly ZenmevelPoint ZeroPoint = ZenmevelPoint.Create( 0, 0 );
    /// <summary>(0,0) means "no point" (see IsPointEmpty); this is a set point to use instead.</summary>
    public static readonly ZenmevelPoint DefaultNonEmptyPoint = ZenmevelPoint.Create( 1, 1 );

    public static bool IsPointEmpty( ZenmevelPoint Point ) {
        return Point.X == 0 && Point.Y == 0;
    }
    #endregion

    #region Slope table
    /// <summary>
    /// Index: a slope from 0 to 1 as a raw FInt value (0 to 65536). Value: the angle of that
    /// slope (0 to a quarter pi) in raw FInt radians, rounded down to a raw step.
    /// </summary>
    public static readonly int[] SlopeToAngleConversionTable_InRawFIntUnits = BuildSlopeToAngleTable();

    private static int[] BuildSlopeToAngleTable() {
        int[] table = new int[ONE_RAW + 1];
        long quarterPIRaw = QuarterPIF.RawValue;
        long halfPIRaw = HalfPIF.RawValue;
        long angle = 0;
        for ( long slope = 0; slope <= ONE_RAW; slope++ ) {
            // Moves the angle up while the tangent of the next step is still at most the slope:
            // sin <= slope * cos, with sin and cos at series precision.
            while ( angle < quarterPIRaw ) {
                long next = angle + 1;
                long sinOfNext = SinSeriesOnQuarterTurn( next );
                long cosOfNext = SinSeriesOnQuarterTurn( halfPIRaw - next );
                if ( ( sinOfNext << SHIFT_AMOUNT ) > slope * cosOfNext )
                    break;
                angle = next;
            }
            table[slope] = (int)angle;
        }
        return table;
    }
    #endregion

    #region Trigonometry
    /// <summary>
    /// Sine of an angle from 0 to a half pi given in raw FInt units; the result has
    /// SERIES_SHIFT fractional bits. A Taylor series in integers.
    /// </summary>
    private static long SinSeriesOnQuarterTurn( long AngleRaw ) {
        long x = AngleRaw << ( SERIES_SHIFT - SHIFT_AMOUNT );
        long xSquared = ( x * x ) >> SERIES_SHIFT;
        long term = x;
        long sum = x;
        for ( int k = 1; k <= 7; k++ ) {
            term = -( ( term * xSquared ) >> SERIES_SHIFT ) / ( ( 2 * k ) * ( 2 * k + 1 ) );
            sum += term;
        }
        return sum;
    }

    /// <summary>Sine of an angle in radians.</summary>
    public static FInt Sin( FInt Radians ) {
        long twoPIRaw = TwoPIF.RawValue;
        long angle = Radians.RawValue % twoPIRaw;
        if ( angle < 0 )
            angle += twoPIRaw;
        long halfPIRaw = HalfPIF.RawValue;
        long piRaw = PI.RawValue;
        long series;
        if ( angle <= halfPIRaw )
            series = SinSeriesOnQuarterTurn( angle );
        else if ( angle <= piRaw )
            series = SinSeriesOnQuarterTurn( piRaw - angle );
        else if ( angle <= piRaw + halfPIRaw )
            series = -SinSeriesOnQuarterTurn( angle - piRaw );
        else
            series = -SinSeriesOnQuarterTurn( twoPIRaw - angle );
        // Back to 16 fractional bits, rounded to the nearest step.
        return FInt.Create( ( series + ( 1L << ( SERIES_SHIFT - SHIFT_AMOUNT - 1 ) ) ) >> ( SERIES_SHIFT - SHIFT_AMOUNT ), false );
    }

    /// <summary>Cosine of an angle in radians.</summary>
    public static FInt Cos( FInt Radians ) {
        return Sin( Radians + HalfPIF );
    }

    /// <summary>
    /// Arcsine in radians, from minus a half pi to a half pi. Values outside -1 to 1 give the
    /// angle of -1 or 1.
    /// </summary>
    public static FInt Asin( FInt Value ) {
        long low = -HalfPIF.RawValue;
        long high = HalfPIF.RawValue;
        // The largest angle whose sine is at most Value.
        while ( low < high ) {
            long middle = low + ( high - low + 1 ) / 2;
            if ( Sin( FInt.Create( middle, false ) ).RawValue <= Value.RawValue )
                low = middle;
            else
                high = middle - 1;
        }
        return FInt.Create( low, false );
    }

    public static FInt DegreesToRadiansF( FInt Degrees ) {
        return Degrees * PI / 180;
    }

    public static FInt RadiansToDegrees( FInt Radians ) {
        return Radians * 180 / PI;
    }

    /// <summary>Adds whole degrees to an angle in degrees and wraps into 0 to 360.</summary>
    public static FInt SafeAngleAddDegrees( FInt Degrees, int DegreesToAdd ) {
        FInt result = Degrees + DegreesToAdd;
        while ( result >= 360 )
            result -= 360;
        while ( result < 0 )
            result += 360;
        return result;
    }

    /// <summary>Square root, rounded down to a raw step. Zero or less gives zero.</summary>
    public static FInt Sqrt( FInt Value ) {
        if ( Value.RawValue <= 0 )
            return Zero;
        return FInt.Create( IntegerSqrt( Value.RawValue << SHIFT_AMOUNT ), false );
    }

    /// <summary>The largest whole number whose square is at most Value.</summary>
    private static long IntegerSqrt( long Value ) {
        if ( Value <= 0 )
            return 0;
        // A floating-point guess, then corrected in integers so the answer is exact.
        long root = (long)Math.Sqrt( (double)Value );
        while ( root > 0 && root * root > Value )
            root--;
        while ( ( root + 1 ) * ( root + 1 ) <= Value )
            root++;
        return root;
    }
    #endregion

    #region Angles between points
    /// <summary>
    /// The angle from First toward Second, in radians from 0 up to two pi. Uses the slope table
    /// on each eighth of the circle, so it is integer math only. Equal points give 0.
    /// </summary>
    public static FInt AngleBetweenPointsRadians( ZenmevelPoint First, ZenmevelPoint Second ) {
        long xDistance = (long)Second.X - First.X;
        long yDistance = (long)Second.Y - First.Y;
        bool isXNegative = xDistance < 0;
        bool isYNegative = yDistance < 0;
        if ( isXNegative )
            xDistance = -xDistance;
        if ( isYNegative )
            yDistance = -yDistance;
        if ( xDistance == 0 && yDistance == 0 )
            return CommonRotationAngleRadians_0;

        // Angle within the first quarter, from 0 to a half pi.
        long quarterAngle;
        if ( yDistance <= xDistance )
            quarterAngle = SlopeToAngleConversionTable_InRawFIntUnits[( yDistance << SHIFT_AMOUNT ) / xDistance];
        else
            quarterAngle = HalfPIF.RawValue - SlopeToAngleConversionTable_InRawFIntUnits[( xDistance << SHIFT_AMOUNT ) / yDistance];

        long angle;
        if ( !isXNegative && !isYNegative )
            angle = quarterAngle;
        else if ( isXNegative && !isYNegative )
            angle = PI.RawValue - quarterAngle;
        else if ( isXNegative && isYNegative )
            angle = PI.RawValue + quarterAngle;
        else
            angle = TwoPIF.RawValue - quarterAngle;
        if ( angle >= TwoPIF.RawValue )
            angle -= TwoPIF.RawValue;
        return FInt.Create( angle, false );
    }

    /// <summary>The angle from First toward Second in degrees, from 0 up to 360.</summary>
    public static FInt AngleBetweenPointsDegrees( ZenmevelPoint First, ZenmevelPoint Second ) {
        FInt degrees = RadiansToDegrees( AngleBetweenPointsRadians( First, Second ) );
        if ( degrees >= 360 )
            degrees -= 360;
        return degrees;
    }

    public static double AngleBetweenPointsRadiansDouble( ZenmevelPoint First, ZenmevelPoint Second ) {
        return Math.Atan2( (double)Second.Y - First.Y, (double)Second.X - First.X );
    }

    public static double AngleBetweenPointsDegreesDouble( float X1, float Y1, float X2, float Y2 ) {
        return Math.Atan2( (double)Y2 - Y1, (double)X2 - X1 ) * 180.0 / Math.PI;
    }
    #endregion

    #region Distances
    public static int DistanceBetweenPoints( ZenmevelPoint First, ZenmevelPoint Second ) {
        long xDistance = (long)Second.X - First.X;
        long yDistance = (long)Second.Y - First.Y;
        return (int)IntegerSqrt( xDistance * xDistance + yDistance * yDistance );
    }

    public static double DistanceBetweenPointsD( float X1, float Y1, float X2, float Y2 ) {
        double xDistance = (double)X2 - X1;
        double yDistance = (double)Y2 - Y1;
        return Math.Sqrt( xDistance * xDistance + yDistance * yDistance );
    }

    public static int ApproxDistanceBetweenPointsFast( ZenmevelPoint First, ZenmevelPoint Second ) {
        return ApproxDistanceBetweenPointsFast( First, Second, -1 );
    }

    /// <summary>
    /// The distance rounded down to a whole number. When MaxDistanceOfInterest is above 0 and
    /// either axis alone is already farther than it, the root is skipped and the sum of the axis
    /// distances comes back instead, which is also above MaxDistanceOfInterest. 0 or -1 means no
    /// cap.
    /// </summary>
    public static int ApproxDistanceBetweenPointsFast( ZenmevelPoint First, ZenmevelPoint Second, int MaxDistanceOfInterest ) {
        long xDistance = Math.Abs( (long)Second.X - First.X );
        long yDistance = Math.Abs( (long)Second.Y - First.Y );
        if ( MaxDistanceOfInterest > 0 && ( xDistance > MaxDistanceOfInterest || yDistance > MaxDistanceOfInterest ) )
            return (int)Math.Min( xDistance + yDistance, int.MaxValue );
        return (int)IntegerSqrt( xDistance * xDistance + yDistance * yDistance );
    }

    /// <summary>
    /// A rough range: the sum of the axis distances. Never less than the true distance, so it
    /// only screens before a real distance check.
    /// </summary>
    public static int VeryBasicWrongRange( ZenmevelPoint First, ZenmevelPoint Second ) {
        return VeryBasicWrongRange( First.X, First.Y, Second.X, Second.Y );
    }

    public static int VeryBasicWrongRange( int X1, int Y1, int X2, int Y2 ) {
        return Math.Abs( X2 - X1 ) + Math.Abs( Y2 - Y1 );
    }

    /// <summary>True when each axis distance is at most Range (a square around First).</summary>
    public static bool BasicRangeCheck( ZenmevelPoint First, ZenmevelPoint Second, int Range ) {
        return Math.Abs( (long)Second.X - First.X ) <= Range && Math.Abs( (long)Second.Y - First.Y ) <= Range;
    }
    #endregion

    #region Points from angles and lines
    /// <summary>The point Distance away from Center at the given angle in degrees.</summary>
    public static ZenmevelPoint GetPointFromCircleCenter( ZenmevelPoint Center, FInt Distance, FInt AngleDegrees ) {
        FInt radians = DegreesToRadiansF( AngleDegrees );
        return ZenmevelPoint.Create( Center.X + ( Distance * Cos( radians ) ).IntValue, Center.Y + ( Distance * Sin( radians ) ).IntValue );
    }

    /// <summary>
    /// A point at a random whole-degree angle and a random distance from MinimumRadius up to
    /// (not including) MaximumRadius; equal bounds give that distance. UseOldRandom picks the
    /// old-style draws of the generator.
    /// </summary>
    public static ZenmevelPoint GetRandomPointFromCircleCenter( MersenneTwister Random, ZenmevelPoint Center, int MinimumRadius, int MaximumRadius, bool UseOldRandom ) {
        int angle = Random.NextNewOrOld( 0, 360, UseOldRandom );
        int distance = Random.NextNewOrOld( MinimumRadius, MaximumRadius, UseOldRandom );
        return GetPointFromCircleCenter( Center, distance, angle );
    }

    /// <summary>
    /// The point DistanceFromStart along the line from Start toward End, where
    /// DistanceStartToEnd is the length of that line; it may lie beyond End.
    /// </summary>
    public static ZenmevelPoint GetPointOnLine( ZenmevelPoint Start, ZenmevelPoint End, int DistanceStartToEnd, int DistanceFromStart ) {
        if ( DistanceStartToEnd == 0 )
            return Start;
        long x = Start.X + ( ( (long)End.X - Start.X ) * DistanceFromStart ) / DistanceStartToEnd;
        long y = Start.Y + ( ( (long)End.Y - Start.Y ) * DistanceFromStart ) / DistanceStartToEnd;
        return ZenmevelPoint.Create( (int)x, (int)y );
    }

    /// <summary>
    /// Fills the list with NumberOfPoints points on the line through End at right angles to
    /// Start-End, Spacing apart, alternating sides: one Spacing to one side, one to the other,
    /// then two, and so on. The list is cleared first.
    /// </summary>
    public static void GetPointsOnPerpendicularLine( ZenmevelPoint Start, ZenmevelPoint End, int Spacing, int NumberOfPoints, List<ZenmevelPoint> ListToFill ) {
        ListToFill.Clear();
        long xDistance = (long)End.X - Start.X;
        long yDistance = (long)End.Y - Start.Y;
        long length = IntegerSqrt( xDistance * xDistance + yDistance * yDistance );
        for ( int i = 0; i < NumberOfPoints; i++ ) {
            long step = ( i / 2 + 1 ) * (long)Spacing;
            if ( i % 2 == 1 )
                step = -step;
            if ( length == 0 ) {
                ListToFill.Add( End );
                continue;
            }
            ListToFill.Add( ZenmevelPoint.Create( (int)( End.X - yDistance * step / length ), (int)( End.Y + xDistance * step / length ) ) );
        }
    }
    #endregion

    #region Intersections
    /// <summary>
    /// True when the segment from LineStart to LineEnd passes within Radius of Center. A box
    /// check first, then the exact test.
    /// </summary>
    public static bool LineIntersectsCircle( ZenmevelPoint LineStart, ZenmevelPoint LineEnd, ZenmevelPoint Center, int Radius ) {
        if ( Center.X + Radius < Math.Min( LineStart.X, LineEnd.X ) || Center.X - Radius > Math.Max( LineStart.X, LineEnd.X ) ||
            Center.Y + Radius < Math.Min( LineStart.Y, LineEnd.Y ) || Center.Y - Radius > Math.Max( LineStart.Y, LineEnd.Y ) )
            return false;
        return PotentiallySlowLineIntersectsCircle( LineStart, LineEnd, Center, Radius );
    }

    /// <summary>
    /// The exact test: the segment's closest point to Center is within Radius. In decimal so the
    /// squared products of large coordinates neither overflow nor round.
    /// </summary>
    public static bool PotentiallySlowLineIntersectsCircle( ZenmevelPoint LineStart, ZenmevelPoint LineEnd, ZenmevelPoint Center, int Radius ) {
        decimal lineX = (decimal)LineEnd.X - LineStart.X;
        decimal lineY = (decimal)LineEnd.Y - LineStart.Y;
        decimal toCenterX = (decimal)Center.X - LineStart.X;
        decimal toCenterY = (decimal)Center.Y - LineStart.Y;
        decimal radiusSquared = (decimal)Radius * Radius;
        decimal lengthSquared = lineX * lineX + lineY * lineY;
        decimal along = toCenterX * lineX + toCenterY * lineY;
        if ( lengthSquared == 0 || along <= 0 )
            return toCenterX * toCenterX + toCenterY * toCenterY <= radiusSquared;
        if ( along >= lengthSquared ) {
            decimal fromEndX = (decimal)Center.X - LineEnd.X;
            decimal fromEndY = (decimal)Center.Y - LineEnd.Y;
            return fromEndX * fromEndX + fromEndY * fromEndY <= radiusSquared;
        }
        decimal cross = toCenterX * lineY - toCenterY * lineX;
        return cross * cross <= radiusSquared * lengthSquared;
    }

    /// <summary>
    /// True when the segment from LineStart to LineEnd touches the rectangle at X,Y of the given
    /// size, including a segment wholly inside it.
    /// </summary>
    public static bool LineIntersectsRectangle( int X, int Y, int Width, int Height, ZenmevelPoint LineStart, ZenmevelPoint LineEnd ) {
        int right = X + Width;
        int bottom = Y + Height;
        if ( IsInside( LineStart, X, Y, right, bottom ) || IsInside( LineEnd, X, Y, right, bottom ) )
            return true;
        ZenmevelPoint topLeft = ZenmevelPoint.Create( X, Y );
        ZenmevelPoint topRight = ZenmevelPoint.Create( right, Y );
        ZenmevelPoint bottomLeft = ZenmevelPoint.Create( X, bottom );
        ZenmevelPoint bottomRight = ZenmevelPoint.Create( right, bottom );
        return SegmentsIntersect( LineStart, LineEnd, topLeft, topRight ) ||
            SegmentsIntersect( LineStart, LineEnd, topRight, bottomRight ) ||
            SegmentsIntersect( LineStart, LineEnd, bottomRight, bottomLeft ) ||
            SegmentsIntersect( LineStart, LineEnd, bottomLeft, topLeft );
    }

    /// <summary>True when the circle overlaps the rectangle.</summary>
    public static bool RectIntersectsCircle( ZenmevelRectangle Rectangle, ZenmevelPoint Center, int Radius ) {
        long nearestX = Math.Max( Rectangle.Left, Math.Min( Center.X, Rectangle.Right ) );
        long nearestY = Math.Max( Rectangle.Top, Math.Min( Center.Y, Rectangle.Bottom ) );
        long xDistance = Center.X - nearestX;
        long yDistance = Center.Y - nearestY;
        return xDistance * xDistance + yDistance * yDistance <= (long)Radius * Radius;
    }

    private static bool IsInside( ZenmevelPoint Point, int Left, int Top, int Right, int Bottom ) {
        return Point.X >= Left && Point.X <= Right && Point.Y >= Top && Point.Y <= Bottom;
    }

    private static bool SegmentsIntersect( ZenmevelPoint A, ZenmevelPoint B, ZenmevelPoint C, ZenmevelPoint D ) {
        int turn1 = Math.Sign( Cross( A, B, C ) );
        int turn2 = Math.Sign( Cross( A, B, D ) );
        int turn3 = Math.Sign( Cross( C, D, A ) );
        int turn4 = Math.Sign( Cross( C, D, B ) );
        if ( turn1 != turn2 && turn3 != turn4 )
            return true;
        // Collinear cases: an end of one segment lying on the other.
        return ( turn1 == 0 && IsWithinBox( A, B, C ) ) || ( turn2 == 0 && IsWithinBox( A, B, D ) ) ||
            ( turn3 == 0 && IsWithinBox( C, D, A ) ) || ( turn4 == 0 && IsWithinBox( C, D, B ) );
    }

    private static long Cross( ZenmevelPoint Origin, ZenmevelPoint A, ZenmevelPoint B ) {
        return ( (long)A.X - Origin.X ) * ( (long)B.Y - Origin.Y ) - ( (long)A.Y - Origin.Y ) * ( (long)B.X - Origin.X );
    }

    private static bool IsWithinBox( ZenmevelPoint A, ZenmevelPoint B, ZenmevelPoint Point ) {
        return Point.X >= Math.Min( A.X, B.X ) && Point.X <= Math.Max( A.X, B.X ) &&
            Point.Y >= Math.Min( A.Y, B.Y ) && Point.Y <= Math.Max( A.Y, B.Y );
    }
    #endregion
}
