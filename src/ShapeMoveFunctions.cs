using System;
using System.Collections.Generic;

public static class ShapeMoveFunctions {

    /// <summary>
    /// Exit points computed once when the class loads: up to 8000 points on rings around the
    /// origin, 60 units apart, origin excluded, no duplicate pruning.
    /// </summary>
    public static readonly ZenmevelPoint[] WormholeExitOffsets;
    static ShapeMoveFunctions() {
        List<ZenmevelPoint> candidatePoints = new List<ZenmevelPoint>();
        FillListWithPointsInCircleFromOrigin( candidatePoints, Mat.ZeroPoint, Mat.Zero, (FInt)360, (FInt)60, 8000, true, false );
        WormholeExitOffsets = candidatePoints.ToArray();
        candidatePoints.Clear();
        candidatePoints = null;
    }


	/// Given a list to fill, will add the requested points
	/// The spacing will be as close as possible together.
	/// equally spaced apart on a 360 degree circle, in order starting with Origin (to the right), and then counter-clockwise
	/// You should also be aware that sometimes you may receive fewer points than you ask for, especially with a
	/// higher RadiusOfPoints.  This is because it will not generate dupilcate points, and the radius you provide
	/// limits the number of unique points there are on the circle's edge
    public static void FillListWithPointsOnCircle( List<ZenmevelPoint> listToFill, ZenmevelPoint Origin, int Radius, FInt CentralDegreeOfArc, FInt DegreesOfArc, FInt RadiusOfPoints, int maximumPointsRequired, bool PruneDuplicates ) {
        // Points are spaced 2.25 times RadiusOfPoints along the circumference. For radius 600 and
        // point radius 60 this fits about 27 points.
        FInt circumference = Mat.PI * Radius * 2;
        
        //setting the divisor at two so that there is paddout between tiles, so it will not appear to be impossible to target any of them when using right click
        FInt distanceRequired = RadiusOfPoints * FInt.FromParts( 2, 250 );
        // pointsPossible can be fractional. The loop below rounds up, and the spacing step uses
        // the fractional value.
        FInt pointsPossible = circumference / distanceRequired;

        int intDistanceRequired = distanceRequired.IntValue;
        if ( pointsPossible.ToInt() > maximumPointsRequired ) {
            pointsPossible = maximumPointsRequired;
        }

        int i;
        // A DegreesOfArc of 360 puts points all the way around. For smaller arcs the points are
        // centred on CentralDegreeOfArc.
        FInt iteration = DegreesOfArc / pointsPossible; 
        FInt degreeOffset;
        FInt goalDistance = Radius;
        ZenmevelPoint candidatePoint;
        bool isDuplicate;
        FInt FirstDegreeOfCircle = CentralDegreeOfArc - DegreesOfArc/2;
        for ( i = 0; i < pointsPossible; i++ ) {
            degreeOffset = FirstDegreeOfCircle + iteration * i;
            candidatePoint = Mat.GetPointFromCircleCenter( Origin, goalDistance, degreeOffset );

            if ( PruneDuplicates ) {
                isDuplicate = false;
                foreach ( ZenmevelPoint point in listToFill ) {
                    // This duplicate check is linear in list size, so every point costs a pass
                    // over the list. It also compares against points the caller already put in the
                    // list.
                    if ( Mat.ApproxDistanceBetweenPointsFast( point, candidatePoint, intDistanceRequired ) < intDistanceRequired ) {
                        isDuplicate = true;
                        break;
                    }
                }
                if ( isDuplicate ) { continue; }
            }

            listToFill.Add( candidatePoint );
        }
    }

    /// Given a list to fill, this first adds the Origin, and then generates concentric circles
	/// around it, adding points numbering as many as possible on each circle's perimiter.
       	/// Useful for determining places to position ships that are on an area around a point.
	///
	/// The spacing will be as close as possible together.
        public static void FillListWithPointsInCircleFromOrigin( List<ZenmevelPoint> listToFill, ZenmevelPoint Origin, FInt CentralDegreeOfArc, FInt DegreesOfArc, FInt RadiusOfPoints, int ExactPointsRequired, bool OmitOrigin, bool PruneDuplicates ) {
        // Points already in the list count toward ExactPointsRequired, so a caller can pre-seed
        // the list. The origin is added before the amount is worked out, so it is not counted and
        // can put the total one over.
        int amountNeeded = ExactPointsRequired - listToFill.Count;
        int countBeforeNextPoints = listToFill.Count;
        // Rings are 3 times RadiusOfPoints apart, and the first ring sits at that distance from
        // the origin.
        FInt distanceToGo = RadiusOfPoints * 3;
        if ( !OmitOrigin ) {
            listToFill.Add( Origin );
        }
        FInt radiusForPoint = distanceToGo;
        while (amountNeeded > 0) {
            FillListWithPointsOnCircle(listToFill, Origin, radiusForPoint.ToInt(), CentralDegreeOfArc, DegreesOfArc, RadiusOfPoints, amountNeeded, PruneDuplicates);
            
            // Stops when a ring adds nothing. Without this, heavy pruning could loop forever.
            if ( countBeforeNextPoints >= listToFill.Count ) {
                //gave us nothing, stop
                break;
            }

            amountNeeded -= listToFill.Count - countBeforeNextPoints;
            countBeforeNextPoints = listToFill.Count;
            radiusForPoint += distanceToGo;
        }
    }

    /// Given a list to fill, this fills up the requested amount with circles centered around the
	/// circle's origin, using the outermost Radius as the first layer, and extending inward by three
	/// times RadiusOfPoints with each layer, until either the requested amount of points is found, or
	/// the radius drops below 1.
	///
	/// The spacing will be as close as possible together.
	public static void FillListWithPointsInCircleFromOuterEdge( List<ZenmevelPoint> listToFill, ZenmevelPoint Origin, int Radius, FInt CentralDegreeOfArc, FInt DegreesOfArc, FInt RadiusOfPoints, int ExactPointsRequired ) {
        // Works inward from Radius. Rings below radius 1 are skipped, so fewer points than
        // requested may come back.
        int amountNeeded = ExactPointsRequired - listToFill.Count;
        int countBeforeNextPoints = listToFill.Count;
        FInt distanceToGo = RadiusOfPoints * 3;
        FInt radiusForPoint = Radius;
        while (amountNeeded > 0 && radiusForPoint >= 1) {
            FillListWithPointsOnCircle(listToFill, Origin, radiusForPoint.ToInt(), CentralDegreeOfArc, DegreesOfArc, RadiusOfPoints, amountNeeded, true);
            
            amountNeeded -= listToFill.Count - countBeforeNextPoints;
            countBeforeNextPoints = listToFill.Count;
            radiusForPoint -= distanceToGo;
        }
    }
    
    /// Given a center point, this will fill the list with at least the requested number of points, evenly spaced apart by the
	/// provided necessary distance, packed as closely together as they can be.  As such, there may be some left-over space on
	/// the exterior of the provided square.  This is because there MUST be that distance on each side, no exceptions
    public static void FillListWithPointsInSquare( List<ZenmevelPoint> listToFill, ZenmevelPoint Center, int ExactPointsRequired, int NecessaryDistanceBetweenPoints ) {
        // Sqrt plus 1 can give far more points than asked. For 9 points the side is 4, giving 16,
        // all of them added.
        int howManyPerSide = (int)Mat.Sqrt( ExactPointsRequired ) + 1;//adding 1 to ensure we have as many as we need

        int distanceToOccupyWorking = howManyPerSide * NecessaryDistanceBetweenPoints;
        int distanceToOccupyOriginal;
        // Rounds half the side upward when the total span is odd, so the square centres on Center.
        // For a 4x4 square at spacing 25, the span is 100 and the start is Center-50.
        if ( distanceToOccupyWorking % 2 == 1 ) {
            distanceToOccupyOriginal = distanceToOccupyWorking / 2 + 1; //required for planets that are an odd number of ticks across.
        } else {
            distanceToOccupyOriginal = distanceToOccupyWorking / 2;
        }

        ZenmevelPoint startingPoint = ZenmevelPoint.Create( Center.X - distanceToOccupyOriginal, Center.Y - distanceToOccupyOriginal );//placing this point to begin at the very topmost of the square

        int offsetX;
        int offsetY;
        for ( int x = 0; x < howManyPerSide; x++ ) {
            offsetX = x * NecessaryDistanceBetweenPoints;
            for ( int y = 0; y < howManyPerSide; y++ ) {
                offsetY = y * NecessaryDistanceBetweenPoints;

                listToFill.Add( ZenmevelPoint.Create( startingPoint.X + offsetX, startingPoint.Y + offsetY ) );
            }
        }
    }

    /// Given a starting and ending point, this will fill the list with up to the requested points, proportionately
	/// distributed amongst the points.
    public static void FillListWithPointsOnLine_NonSim( List<ZenmevelPoint> listToFill, ZenmevelPoint StartingPoint, ZenmevelPoint EndingPoint, int ExactPointsRequired, FInt NecessaryDistanceBetweenPoints, bool PackItIn ) {
        // A zero distance would never advance. Both early returns leave the list as it was.
        if ( NecessaryDistanceBetweenPoints <= 0 ) {
            return;//we can't evenly space 'em if it ain't got no distance
        }
        if ( ExactPointsRequired <= 0 ) {
            return;
        }

        //checking the slope between available points
        double slopeX;
        double slopeY;

        double angleDegrees = Mat.AngleBetweenPointsRadiansDouble( StartingPoint, EndingPoint );

        double distance = NecessaryDistanceBetweenPoints.ToDoubleNonSim();

        double cosAngle = System.Math.Cos(angleDegrees);
        double sinAngle = System.Math.Sin(angleDegrees);

        slopeX = cosAngle * distance;
        slopeY = sinAngle * distance;

        bool loopContinue = false;
        // Grows the step by whole units until its truncated integer vector is longer than the
        // spacing, once and when doubled, so integer rounding can't put points closer than
        // required.
        while ( !loopContinue ) {
            ZenmevelPoint workingPoint;
            workingPoint.X = (int)slopeX;
            workingPoint.Y = (int)slopeY;
            loopContinue = false;
            if ( Mat.DistanceBetweenPoints( ZenmevelPoint.ZeroZeroInstance, workingPoint ) > NecessaryDistanceBetweenPoints ) {
                workingPoint.X = (int)( slopeX * 2 );
                workingPoint.Y = (int)( slopeY * 2 );
                if ( Mat.DistanceBetweenPoints( ZenmevelPoint.ZeroZeroInstance, workingPoint ) > NecessaryDistanceBetweenPoints * 2 ) {
                    //we definitely now have enough distance to be able to draw the hypotenuse of a right triangle with our vector points on the x and y axes respectively
                    loopContinue = true;
                }
            }
            if ( !loopContinue ) {
                distance++;
                slopeX = cosAngle * distance;
                slopeY = sinAngle * distance;
            }
        }
        distance += 2;//I dunno, it just seems right to be generous a little :)
        slopeX = cosAngle * distance;
        slopeY = sinAngle * distance;

        // Without packing, the count is limited by how many spacings fit on the line. The step is
        // then widened to spread points along the whole length.
        if ( !PackItIn ) {
            int totalDistance = Mat.DistanceBetweenPoints( StartingPoint, EndingPoint );

            //determines what the maximum number of points you can fit in is and ensures that you don't go above that number
            int maximumPoints = (int)(((FInt)totalDistance / NecessaryDistanceBetweenPoints).IntValue);
            if ( ExactPointsRequired > maximumPoints ) {
                ExactPointsRequired = maximumPoints;
            }
            if ( ExactPointsRequired <= 0 ) {
                return;
            }

            // The integer division truncates before the result becomes a double.
            double packedInSlopeX = ( EndingPoint.X - StartingPoint.X ) / ExactPointsRequired;
            double packedInSlopeY = ( EndingPoint.Y - StartingPoint.Y ) / ExactPointsRequired;

            if ( Math.Abs( packedInSlopeX ) > Math.Abs( slopeX ) ) {
                slopeX = packedInSlopeX;
            }
            if ( Math.Abs( packedInSlopeY ) > Math.Abs( slopeY ) ) {
                slopeY = packedInSlopeY;
            }
        }

        //Checking for direction, which is helpful for this function being able to accept multiple types of input
        bool positiveX = EndingPoint.X > StartingPoint.X;
        bool positiveY = EndingPoint.Y > StartingPoint.Y;

        ZenmevelPoint workingPointB;
        bool shouldContinue;

        //now we go from one point to the next, shaving off from the max location that it can use to go serially
        for ( int i = 0; i < ExactPointsRequired; i++ ) {
            workingPointB.X = StartingPoint.X + (int)Math.Round( slopeX * i, 0 );
            workingPointB.Y = StartingPoint.Y + (int)Math.Round( slopeY * i, 0 );

            shouldContinue = false;
            // Points past the end point on either axis are skipped rather than clamped, so fewer
            // than the requested points may be added.
            if ( positiveX && workingPointB.X > EndingPoint.X ) {
                shouldContinue = true;
                //positive X says we would go farther than our max,
                //and negative X says we would go behind it.
                //so check to see if we're out of bounds, and if we are, go home!
            }
            if ( !positiveX && workingPointB.X < EndingPoint.X ) {
                shouldContinue = true;
            }
            if ( positiveY && workingPointB.Y > EndingPoint.Y ) {
                shouldContinue = true;
            }
            if ( !positiveY && workingPointB.Y < EndingPoint.Y ) {
                shouldContinue = true;
            }
            if ( shouldContinue ) { continue; }

            listToFill.Add( workingPointB );
        }
    }

    public static void FillListWithPointsForAdvancedRectangleLayout(RectanglePlacementParameterSet ParameterSet, List<ZenmevelPoint> ListToFill) {
        FInt halfOfTheProjectedWidth;
        FInt halfOfTheProjectedHeight;
        FInt[] toRotateX = new FInt[2];
        FInt[] toRotateY = new FInt[2];

        int x, y;
        FInt projectedX, projectedY;
        FInt rotation = ParameterSet.RotationInDegrees * (Mat.PI / 180);

        // Half the grid extent, counting unit widths plus division gaps, so the grid centres on
        // the origin. Result points are relative to (0,0), not a centre point.
        halfOfTheProjectedWidth = ((ParameterSet.UnitsAlongXAxis - 1) * 2 * ParameterSet.UnitRadius + ParameterSet.LengthBetweenDivisionsOnXAxis * ((FInt)(ParameterSet.UnitsAlongXAxis - 1) / ParameterSet.UnitsPerDivisionAlongXAxis)) / 2;
        halfOfTheProjectedHeight = ((ParameterSet.UnitsAlongYAxis - 1) * 2 * ParameterSet.UnitRadius + ParameterSet.LengthBetweenDivisionsOnYAxis * ((FInt)(ParameterSet.UnitsAlongYAxis - 1) / ParameterSet.UnitsPerDivisionAlongYAxis)) / 2;

        // Rotation matrix from Mat.Cos and Mat.Sin of the rotation converted to radians.
        toRotateX[0] = Mat.Cos(rotation);
        toRotateX[1] = Mat.Zero - Mat.Sin(rotation);
        toRotateY[0] = Mat.Zero - toRotateX[1];
        toRotateY[1] = toRotateX[0];

        for ( y = 0; y < ParameterSet.UnitsAlongYAxis; y ++ ) {
            // Integer division by UnitsPerDivision adds one gap per full division. A value of 0
            // throws.
            projectedY = y * 2 * ParameterSet.UnitRadius + ParameterSet.LengthBetweenDivisionsOnYAxis * (y / ParameterSet.UnitsPerDivisionAlongYAxis) - halfOfTheProjectedHeight;
            for ( x = 0; x < ParameterSet.UnitsAlongXAxis; x ++ ) {
                projectedX = x * 2 * ParameterSet.UnitRadius + ParameterSet.LengthBetweenDivisionsOnXAxis * (x / ParameterSet.UnitsPerDivisionAlongXAxis) - halfOfTheProjectedWidth;
                ListToFill.Add(ZenmevelPoint.Create((int)(toRotateX[0] * projectedX + toRotateY[0] * projectedY), (int)(toRotateX[1] * projectedX + toRotateY[1] * projectedY)));
            }
        }
    }

    public static void FillListWithPointsForAdvancedArcLayout( ArcPlacementParameterSet ParameterSet, List<ZenmevelPoint> ListToFill ) {
        FInt currentRing;
        FInt innerMostRingRadius = ParameterSet.InnerRadius;
        // Keeps simulation math in FInt. Spacing is 1.5 times UnitRadius.
        FInt unitSpacing = (FInt)ParameterSet.UnitRadius * FInt.FromParts( 1, 500 );
        FInt ringDivision = ParameterSet.LengthBetweenDivisions;
        FInt ringOccurrenceInDivision = ParameterSet.RingsPerDivision;
        FInt arcAngle = ParameterSet.ArcAngleInDegrees * (Mat.PI / 180);
        FInt lengthBetweenSegments = ParameterSet.LengthBetweenSegments;
        FInt rotationAngle = ParameterSet.RotationInDegrees * (Mat.PI / 180);
        FInt oneOverRootTwo = Mat.Sin(Mat.QuarterPIF);

        FInt firstAngle;
        FInt rotationIncrement;
        FInt currentSegment;
        FInt currentSegmentCount;
        FInt currentAngle;

        currentRing = 0;
        while ( currentRing < ParameterSet.RingCount ) {
            // Each ring moves out by two spacings, with an extra division gap every
            // RingsPerDivision rings. Dividing spacing by 1/sqrt(2) keeps the first ring clear of
            // the centre.
            innerMostRingRadius = ParameterSet.InnerRadius + unitSpacing/oneOverRootTwo + unitSpacing * (2 * currentRing) + ringDivision * (currentRing / ringOccurrenceInDivision);

            // Asin needs its argument within [-1,1], so the ring radius must stay at least as
            // large as the spacing.
            firstAngle = rotationAngle - arcAngle/2 + Mat.Asin(unitSpacing/innerMostRingRadius);
            rotationIncrement = (arcAngle / 2) / Mat.Asin((2 * unitSpacing + lengthBetweenSegments) / (2 * innerMostRingRadius));

            currentSegment = 0;
            // Segment count rounds up from the fractional increment, while the angle step uses the
            // fractional value.
            while ( currentSegment < rotationIncrement ) {
                currentAngle = firstAngle + arcAngle * currentSegment / rotationIncrement;
                ListToFill.Add(ZenmevelPoint.Create((int)(innerMostRingRadius * Mat.Cos(currentAngle)), (int)((Mat.Zero - innerMostRingRadius) * Mat.Sin(currentAngle))));
                currentSegment += Mat.One;
            }
            currentRing += Mat.One;
        }
    }

    /// <summary>
    /// This version uses double math, so results can differ by machine. Results are points relative
    /// to the origin.
    /// </summary>
    public static void FillListWithPointsForAdvancedArcLayout_IfYouUseThisInTheSimulationYouWillBeShot( ArcPlacementParameterSet ParameterSet, List<ZenmevelPoint> ListToFill ) {
        double currentRing;
        double innerMostRingRadius = ParameterSet.InnerRadius;
        // Spacing pads UnitRadius by 2 instead of scaling by 1.5.
        double unitSpacing = ParameterSet.UnitRadius + 2; //gotta make up for integer rounding errors if using this
        double ringDivision = ParameterSet.LengthBetweenDivisions;
        double ringOccurrenceInDivision = ParameterSet.RingsPerDivision;
        double arcAngle = ParameterSet.ArcAngleInDegrees * (System.Math.PI / 180);
        double lengthBetweenSegments = ParameterSet.LengthBetweenSegments;
        double rotationAngle = ParameterSet.RotationInDegrees * (System.Math.PI / 180);
        double oneOverRootTwo = Math.Sin(Math.PI / 4);

        double firstAngle;
        double rotationIncrement;
        int realRotationIncrement;
        int currentSegment;
        double currentAngle;

        for ( currentRing = 0; currentRing < ParameterSet.RingCount; currentRing++ ) {
            innerMostRingRadius = ParameterSet.InnerRadius + unitSpacing/oneOverRootTwo + unitSpacing * (2 * currentRing) + ringDivision * (currentRing / ringOccurrenceInDivision);

            firstAngle = rotationAngle - arcAngle/2 + Math.Asin(unitSpacing/innerMostRingRadius);
            rotationIncrement = (arcAngle / 2) / Math.Asin((2 * unitSpacing + lengthBetweenSegments) / (2 * innerMostRingRadius));
            // Truncates the segment count, so a ring can end up with fewer points than the FInt
            // version.
            realRotationIncrement = (int)rotationIncrement;

            for (currentSegment = 0; currentSegment < realRotationIncrement; currentSegment++ ) {
                currentAngle = firstAngle + arcAngle * currentSegment / realRotationIncrement;
                ListToFill.Add(ZenmevelPoint.Create((int)(innerMostRingRadius * Math.Cos(currentAngle)), (int)(-innerMostRingRadius * Math.Sin(currentAngle))));
            }
        }
    }

    /// <summary>
    /// Does O(n²) distance checks. Of each close pair, the later-checked index j is removed.
    /// </summary>
    public static void PruneCollisionsFromPointList( List<ZenmevelPoint> ListToCull, int MinimumRequiredDistanceBetweenPoints ) {
        for (int i = 0; i < ListToCull.Count; i ++) {
            for (int j = 0; j < ListToCull.Count; j ++) {
                if (i != j && Mat.DistanceBetweenPoints(ListToCull[i], ListToCull[j]) < MinimumRequiredDistanceBetweenPoints ) {
                    //we don't like this point as much so if there's a collision, prune this index
                    ListToCull.RemoveAt( j );
                    //removal shifts all indeces to the list underneath, resulting in a rather tricky decrement catch
                    if (i > j) {
                        i--;
                    }
                    j--;
                }
            }
        }
    }

}
public class RectanglePlacementParameterSet {
    public int UnitsAlongXAxis,
               UnitsAlongYAxis, //the quantity of units to put in the respective axis
               UnitsPerDivisionAlongXAxis,
               UnitsPerDivisionAlongYAxis, //the amount of divisions per axis to include division radius
               LengthBetweenDivisionsOnXAxis,
               LengthBetweenDivisionsOnYAxis, //the length between divisions in meters
               RotationInDegrees,
               UnitRadius;

    /// <summary>
    /// Default is mutated only in the static constructor below. Last starts as a copy of it.
    /// </summary>
    public static readonly RectanglePlacementParameterSet Default = new RectanglePlacementParameterSet();
    /// <summary>
    /// Last is readonly but its fields are public, so it can be changed in place.
    /// </summary>
    public static readonly RectanglePlacementParameterSet Last;

    public RectanglePlacementParameterSet( RectanglePlacementParameterSet ObjectToCopy ) {
        UnitsAlongXAxis = ObjectToCopy.UnitsAlongXAxis;
        UnitsAlongYAxis = ObjectToCopy.UnitsAlongYAxis;
        UnitsPerDivisionAlongXAxis = ObjectToCopy.UnitsPerDivisionAlongXAxis;
        UnitsPerDivisionAlongYAxis = ObjectToCopy.UnitsPerDivisionAlongYAxis;
        LengthBetweenDivisionsOnXAxis = ObjectToCopy.LengthBetweenDivisionsOnXAxis;
        LengthBetweenDivisionsOnYAxis = ObjectToCopy.LengthBetweenDivisionsOnYAxis;
        RotationInDegrees = ObjectToCopy.RotationInDegrees;
        UnitRadius = ObjectToCopy.UnitRadius;
    }
    private RectanglePlacementParameterSet() { }

    static RectanglePlacementParameterSet() {
        Default.UnitsAlongXAxis = 3;
        Default.UnitsAlongYAxis = 3;
        Default.UnitsPerDivisionAlongXAxis = 1;
        Default.UnitsPerDivisionAlongYAxis = 1;
        Default.LengthBetweenDivisionsOnXAxis = 0;
        Default.LengthBetweenDivisionsOnYAxis = 0;
        Default.RotationInDegrees = 0;
        // A default UnitRadius of 0 puts all points of the default layout in one spot.
        Default.UnitRadius = 0;
        Last = new RectanglePlacementParameterSet( Default );
    }
}
public class ArcPlacementParameterSet {
    public int RingCount, //how many rings to put in
               InnerRadius, //the radial distance from origin to start cycling from
               RingsPerDivision, //an index to indicate how often to update with a new division from defined ParameterSet.LengthBetweenDivisions
               LengthBetweenDivisions, //the measure of spacing between divisions
               LengthBetweenSegments, //the measure of spacing between segments
               UnitRadius, //the approx. distance between placement points around a ring
               ArcAngleInDegrees, //the degrees for the arc to go--360 means entire circle
               RotationInDegrees; //the angle to rotate the entire comb

    public static readonly ArcPlacementParameterSet Default = new ArcPlacementParameterSet();
    public static readonly ArcPlacementParameterSet Last;

    public ArcPlacementParameterSet( ArcPlacementParameterSet ObjectToCopy ) {
        RingCount = ObjectToCopy.RingCount;
        InnerRadius = ObjectToCopy.InnerRadius;
        RingsPerDivision = ObjectToCopy.RingsPerDivision;
        LengthBetweenDivisions = ObjectToCopy.LengthBetweenDivisions;
        LengthBetweenSegments = ObjectToCopy.LengthBetweenSegments;
        UnitRadius = ObjectToCopy.UnitRadius;
        ArcAngleInDegrees = ObjectToCopy.ArcAngleInDegrees;
        RotationInDegrees = ObjectToCopy.RotationInDegrees;
    }
    private ArcPlacementParameterSet() { }

    static ArcPlacementParameterSet() {
        Default.RingCount = 4;
        Default.InnerRadius = 0;
        Default.RingsPerDivision = 1;
        Default.LengthBetweenDivisions = 0;
        Default.LengthBetweenSegments = 0;
        Default.ArcAngleInDegrees = 360;
        Default.RotationInDegrees = 0;
        // A default UnitRadius of 0 makes the spacing 0, so the Asin in the FInt arc layout yields
        // 0 and the per-ring segment count divides by zero.
        Default.UnitRadius = 0;
        Last = new ArcPlacementParameterSet( Default );
    }
}
