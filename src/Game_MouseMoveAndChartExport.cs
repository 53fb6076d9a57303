using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

public partial class Game
{
    /// <summary>
    /// In the lobby this only updates the bonus-ship detail window. In game it either drags a
    /// planet on the galaxy map or drives the selection rectangle, minimap and middle-button
    /// panning on the planet view.
    /// </summary>
    private void MouseMove()
    {
        if (InLobby)
        {
            Planet toSet = null;
            // Walks the planet list backwards and stops at the first hit, so when planet circles
            // overlap, the one with the highest index under the cursor wins.
            for ( int i = Instance.planets.Count - 1; i >= 0; i-- )
            {
                Planet planet = Instance.planets[i];
                // A distance no greater than GalaxyRadius means the cursor lies inside the
                // planet's circle at its displayed galaxy position.
                if( Mat.ApproxDistanceBetweenPointsFast( ZenmevelMouseInput.NonGUIInstance.ScreenPoint, planet.DisplayOnly_EffectiveGalaxyLocationCenter, Planet.GalaxyRadius) <= Planet.GalaxyRadius )
                {
                    toSet = planet;
                    break;
                }
            }
            // Anything other than a valid starting position clears the prototype, so the window
            // never keeps showing the bonus ship of a planet the cursor has left.
            if (toSet != null && toSet.IsValidStartingPosition)
            {
                if (toSet.StartingBonusShipType != ShipType.None)
                {
                    // The starting bonus ship type enum value is used directly as the index into
                    // FgTriangleAndBonusPrototypes.
                    BonusShipTypeDetailWindow.Instance.BonusShipPrototype = DatabaseContent.FgTriangleAndBonusPrototypes[(int)toSet.StartingBonusShipType];
                }
                else
                {
                    BonusShipTypeDetailWindow.Instance.BonusShipPrototype = null;
                }
            }
            else
            {
                BonusShipTypeDetailWindow.Instance.BonusShipPrototype = null;
            }
        }

        // The lobby block above still runs during GameStart; everything below needs a running game
        // with a UI.
        if (this.RunStatus == RunStatus.GameStart || IsUILess)
            return;

        if (ShowGalaxyView)
        {
            // Dragging only applies while the alternate layout being viewed matches the number of
            // the player this process shows the UI for. Shift must also be held, and the planet
            // follows the cursor converted to galaxy-map coordinates.
            if (Instance.IndexOfAlternateGalaxyLayoutViewInUseByLocalPlayer == Instance.GetLocalPlayerNumber(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor))
            {
                if (Instance.PlanetCurrentlyBeingDragged != null &&
                    ActiveKeyBinds[(int)KeyBind.Shift])
                {
                    Instance.PlanetCurrentlyBeingDragged.DisplayOnly_MoveAlternateLayoutPositionTo(this.ComputeInGameGalaxyMapPointFromScreenPoint(ZenmevelMouseInput.NonGUIInstance.ScreenPoint), false);
                }
            }
        }
        else
        {
            // Without a current planet there is no planet view for selection or panning to act on.
            if (LocalCurrentPlanetNonSim == null)
                return;

            switch (this.InputMode)
            {
                case InputMode.Normal:
                    // An origin of (0,0) is the "no box drag" value written by
                    // ClearSelectionRectangle; any other origin means a drag is under way, so the
                    // rectangle is stretched to the cursor.
                    if (SelectionOrigin.X != 0 || SelectionOrigin.Y != 0)
                        SetSelectionRectangleFromPoint(ZenmevelMouseInput.NonGUIInstance.ScreenPoint);
                    else if (miniMap != null && miniMap.CheckForMouseEvent())
                    {
                        // The minimap took this event, so the following mouse-up is skipped and
                        // the left-press-on-empty flag is dropped. This keeps the release from
                        // acting on the main view, and returning also skips middle-drag panning.
                        this.SkipNextMouseUp = true;
                        this.IsMouseDownLeftOnEmpty = false;
                        return;
                    }
                    break;
            }

            if (ZenmevelMouseInput.NonGUIInstance.MiddleBeingHeldDown)
            {
                // An X of -9999 is the "no previous point" value set when the middle button is up.
                // The first frame of a drag therefore only records the point, and no delta is
                // applied.
                if ( lastMiddleDragPoint != ZenmevelMouseInput.NonGUIInstance.ScreenPoint && lastMiddleDragPoint.X != -9999)
                {
                    if(!ActiveKeyBinds[(int)KeyBind.Shift] )
                    {
                        // Screen deltas are turned into world distance by dividing by Zoom and
                        // subtracted, so the world moves with the cursor. Example: at Zoom 0.5, a
                        // 10-pixel move right lowers ViewportCenterX by 20.
                        int deltaX = ZenmevelMouseInput.NonGUIInstance.ScreenPoint.X - lastMiddleDragPoint.X;
                        int deltaY = ZenmevelMouseInput.NonGUIInstance.ScreenPoint.Y - lastMiddleDragPoint.Y;
                        if (deltaX != 0 || deltaY != 0)
                        {
                            SetViewportCenter( ViewportCenterX - GetWorldDistanceFromScreenDistance(deltaX), 
                            ViewportCenterY - GetWorldDistanceFromScreenDistance(deltaY) );
                        }
                    }
                    else
                    {
                        // With Shift held, middle dragging is passed to the minimap as a click
                        // built from the previous and current screen points instead of panning.
                        miniMap.SimulateMinimapClickFromScreenClick(ZenmevelMouseInput.NonGUIInstance.ScreenPoint, lastMiddleDragPoint);
                    }
                }
                // Stored every frame while the button is held, so each delta covers only the
                // movement since the last call.
                lastMiddleDragPoint = ZenmevelMouseInput.NonGUIInstance.ScreenPoint;
            }
            else
            {
                lastMiddleDragPoint = ZenmevelPoint.Create( -9999, -9999 );
            }
        }
    }


    /// <summary>
    /// Removes a 15-pixel offset on each axis, then scales by the galaxy width and height factors
    /// and takes the integer part. Example: screen (115, 65) becomes (100 × WidthScaleFGalaxy, 50 ×
    /// HeightScaleFGalaxy).
    /// </summary>
    public ZenmevelPoint ComputeInGameGalaxyMapPointFromScreenPoint( ZenmevelPoint ScreenPoint )
    {
        return ZenmevelPoint.Create( ((   ( ScreenPoint.X - 15 ) * Instance.WidthScaleFGalaxy).IntValue),
                                              ((( ScreenPoint.Y - 15 ) * Instance.HeightScaleFGalaxy).IntValue) );
    }
    /// <summary>
    /// Converts the cursor to world coordinates and builds a rectangle with non-negative size
    /// between it and SelectionOrigin, which must already be in world coordinates. Example: origin
    /// (100,200) and cursor world point (40,250) give X 40, Y 200, Width 60, Height 50.
    /// </summary>
    public void SetSelectionRectangleFromPoint(ZenmevelPoint P)
    {
        ZenmevelPoint A = PointFromCursor(P);
        ZenmevelPoint O = SelectionOrigin;
        int minx, maxx, miny, maxy;
        minx = System.Math.Min(A.X, O.X);
        maxx = System.Math.Max(A.X, O.X);
        miny = System.Math.Min(A.Y, O.Y);
        maxy = System.Math.Max(A.Y, O.Y);
        SelectionRectangle.X = minx;
        SelectionRectangle.Y = miny;
        SelectionRectangle.Width = maxx - minx;
        SelectionRectangle.Height = maxy - miny;
    }
    public bool SelectionRectangleIsActive()
    {
        // The cleared state uses -1 sizes and so is inactive, while a zero-sized rectangle from a
        // click without movement still counts as active.
        return !(SelectionRectangle.Width < 0) && !(SelectionRectangle.Height < 0);
    }

    public void ClearSelectionRectangle()
    {
        // The -1 sizes make SelectionRectangleIsActive false, and the (0,0) origin is the value
        // MouseMove treats as no drag in progress.
        SelectionRectangle = ZenmevelRectangle.Create(-1, -1, -1, -1);
        SelectionOrigin = ZenmevelPoint.Create(0, 0);
    }

    /// <summary>
    /// Each wheel event is one zoom tick, and a negative delta zooms out. Nothing happens outside
    /// Running or Paused, in the galaxy view, or while the stats or unit-type windows are up.
    /// </summary>
    public void MouseWheel(float MouseWheelDelta)
    {
        if (this.RunStatus != RunStatus.Running && this.RunStatus != RunStatus.Paused)
            return;

        if (ShowGalaxyView)
        {
            return;
        }
        else
        {
            if (InGameStatsWindow.Instance.ShouldBeDrawnNextGUIFrame || UnitTypeSelectionWindow.Instance.ShouldBeDrawnNextGUIFrame)
                return;//do not zoom if in a window where that may conflict with scrolling
            this.DoZoom(1, MouseWheelDelta < 0, false, GameSettings.WheelZoomSpeed);
        }
    }

    /// <summary>
    /// Moves Zoom along a cached table of levels that descends from Mat.One at index 0, so a higher
    /// index means further out. The table is rebuilt whenever it is missing or ZoomIncrements has
    /// changed since it was built.
    /// </summary>
    private void DoZoom(int Ticks, bool ZoomOut, bool CenterZoom, FInt Speed)
    {
        if (zoomTable == null || lastZoomTableIncrements != Instance.GameSettings.ZoomIncrements)
        {
            zoomTable = new FInt[Instance.GameSettings.ZoomIncrements + 1];
            lastZoomTableIncrements = Instance.GameSettings.ZoomIncrements;
        
        
            // The table length is split into sixths: the first sixth steps down toward
            // FromParts(0,400), the next two sixths toward FromParts(0,150), and the last three
            // toward FromParts(0,8). Example: ZoomIncrements 59 gives length 60 and partitions 10,
            // 20 and 30. Indices 0–9 then use the first step, 10–29 the second and 30–59 the
            // third.
            int zoomPartition = (zoomTable.Length / 6);
            int zoomPartition2 = zoomPartition + zoomPartition;
            int zoomPartition3 = zoomPartition + zoomPartition + zoomPartition;
            var firstPartitionIncrement = ( FInt.FromParts(1,000) - FInt.FromParts( 0, 400 ) ) / zoomPartition;
            var secondPartitionIncrement = ( FInt.FromParts( 0, 400 ) - FInt.FromParts( 0, 150 ) ) / zoomPartition2;
            var thirdPartitionIncrement = ( FInt.FromParts( 0, 150 ) - FInt.FromParts( 0, 8 ) ) / zoomPartition3;
            // Flooring at FInt.Smallest keeps each step from rounding to zero when the increment
            // count is large, so neighbouring entries still differ.
            if (secondPartitionIncrement < FInt.Smallest) secondPartitionIncrement = FInt.Smallest;
            if (thirdPartitionIncrement < FInt.Smallest) thirdPartitionIncrement = FInt.Smallest;
            var working = Mat.One;
            for (int i = 0; i < zoomTable.Length; i++)
            {
                // Each entry stores the value from before that iteration's decrement, so entry 0
                // is exactly Mat.One.
                zoomTable[i] = working;
                if (i < zoomPartition)
                    working -= firstPartitionIncrement;
                else if (i < zoomPartition3)
                    working -= secondPartitionIncrement;
                else
                    working -= thirdPartitionIncrement;

                // Values are clamped at MaxZoom, and the last stored entry is always forced to
                // MaxZoom by the i >= Length - 2 test.
                if (working < MaxZoom || i >= zoomTable.Length - 2)
                {
                    working = MaxZoom;
                }
            }
        }
        // Because the table descends, the first entry equal to or below the current zoom is the
        // nearest level at or further out than it. If no entry qualifies, the index stays 0.
        FInt currentZoom = GetEffectiveAdditiveZoom(!ZoomOut);
        int newZoomIndex = 0;//0 is default 1.0 zoom
        //find initial point on the table
        for( int i = 0 ; i < zoomTable.Length; i++ )
        {
            if( zoomTable[i] == currentZoom )
            {
                newZoomIndex = i;
                break;
            }
            if( zoomTable[i] < currentZoom )
            {
                newZoomIndex = i;
                break;
            }
        }
        // Shift doubles the tick count; ReverseZoomSpeed makes the doubled step the default and
        // Shift the slower one.
        if (this.GameSettings.ReverseZoomSpeed)
        {
            if (!ActiveKeyBinds[(int)KeyBind.Shift])
            {
                Ticks *= 2;
            }
        }
        else
        {
            if (ActiveKeyBinds[(int)KeyBind.Shift])
            {
                Ticks *= 2;
            }
        }
        //adjust for direction
        if (ZoomOut)
        {
            newZoomIndex += Ticks;
        }
        else
        {
            newZoomIndex -= Ticks;
        }
        //bounds check
        if (newZoomIndex < 0)
        {
            newZoomIndex = 0;
        }
        else if (newZoomIndex >= zoomTable.Length)
        {
            newZoomIndex = zoomTable.Length - 1;
        }

        currentZoom = zoomTable[newZoomIndex];
        // Skips SetZoomWithSpeed when the chosen level equals the current Zoom, which is the usual
        // case when already at an end of the table.
        if (currentZoom != Zoom)
            this.SetZoomWithSpeed(currentZoom, false, CenterZoom, Speed);
    }

    public ZenmevelPoint PointFromCursor(ZenmevelPoint P)
    {
        return PointFromCursor(P.X, P.Y);
    }
    /// <summary>
    /// World point = screen distance divided by Zoom plus the viewport origin. Example: Zoom 0.5, X
    /// 100 and ViewportX 1000 give 1200.
    /// </summary>
    public ZenmevelPoint PointFromCursor(int X, int Y)
    {
        return ZenmevelPoint.Create(GetWorldDistanceFromScreenDistance(X) + ViewportX, GetWorldDistanceFromScreenDistance(Y) + ViewportY);
    }
    public int GetWorldDistanceFromScreenDistance(int Distance)
    {
        // The quotient is an FInt, and its IntValue is returned.
        return ((FInt)Distance / this.Zoom).IntValue;
    }
    public ZenmevelPoint PointToCursor(ZenmevelPoint P)
    {
        ZenmevelPoint retVal = PointToCursor(P.X, P.Y);
        return ZenmevelPoint.Create( retVal.X, retVal.Y);
    }
    /// <summary>
    /// Inverse of PointFromCursor: subtract the viewport origin, then multiply by Zoom. Example:
    /// world X 1200, ViewportX 1000 and Zoom 0.5 give screen X 100.
    /// </summary>
    public ZenmevelPoint PointToCursor(int X, int Y)
    {
        X -= this.ViewportX;
        Y -= this.ViewportY; X = ((FInt)X * this.Zoom).IntValue; Y = ((FInt)Y * this.Zoom).IntValue;
        return ZenmevelPoint.Create(X, Y);
    }

    /// <summary>
    /// Only the sign of each multiplier matters, and both axes move by the same amount.
    /// </summary>
    public void KeyScroll(int XMultiplier, int YMultiplier)
    {
        if (this.RunStatus != RunStatus.Running && this.RunStatus != RunStatus.Paused)
            return;


        // 400 screen units per second, scaled by the real frame time and divided by Zoom to get
        // world units. Example: delta 0.02 at Zoom 0.5 gives 8 / 0.5 = 16.
        int scrollSpeed = (FInt.CreateFromDoubleNonSim(400f * Instance.RealControlsDeltaTime) / this.Zoom).IntValue;//this appears to be the only way to get it completely framerate independent, as it is a render thing

        // Shift doubles the speed; ReversePanSpeed makes the doubled speed the default and Shift
        // the slower one.
        if (this.GameSettings.ReversePanSpeed)
        {
            if (!ActiveKeyBinds[(int)KeyBind.Shift])
            {
                scrollSpeed *= 2;
            }
        }
        else
        {
            if (ActiveKeyBinds[(int)KeyBind.Shift])
            {
                scrollSpeed *= 2;
            }

        }
        int x = this.ViewportCenterX;
        int y = this.ViewportCenterY;
        if (XMultiplier < 0)
            x -= scrollSpeed;
        else if (XMultiplier > 0)
            x += scrollSpeed;
        if (YMultiplier < 0)
            y -= scrollSpeed;
        else if (YMultiplier > 0)
            y += scrollSpeed;
        // The viewport is only recentred when the step is non-zero on some axis; a scroll speed
        // that truncates to 0 leaves it in place.
        if (x != this.ViewportCenterX || y != this.ViewportCenterY)
            this.SetViewportCenter(x, y);
    }

    #region Group/Individual Unit Selection from Groups

    /// <summary>
    /// Moves selection to the next object in the group, ordered by FGObjectNumber, after the first
    /// already-selected one, wrapping to the start. When no group member is selected, the first
    /// object in sorted order is chosen. SelectAll instead selects the whole group, optionally
    /// filtered and centred.
    /// </summary>
    public void GotoNextSelectedFromGroup(System.Collections.Generic.List<ForegroundObject> Objects, System.Collections.Generic.List<ForegroundObject> AllObjects, bool SelectAll, bool AddToSelection, bool CenterViewPort, bool FilterSelection)
    {
        ForegroundObject bestMatch = null;
        // The current object must be found before the deselect pass below clears the flags this
        // search reads. It is the first selected one in the caller's list order.
        foreach (ForegroundObject FGO in Objects)
        {
            if (FGO.IsSelectedNonSim)
            {
                bestMatch = FGO;
                break;
            }
        }

        //deselect anything
        if (!AddToSelection)
        {
            // Without AddToSelection, every object in AllObjects is deselected, not only the
            // members of this group.
            foreach (ForegroundObject FGO in AllObjects)
            {
                if (FGO.IsSelectedNonSim)
                {
                    FGO.IsSelectedNonSim = false;
                }
            }
        }

        if (SelectAll)//special option
        {
            foreach (ForegroundObject FGO in Objects)
            {
                FGO.IsSelectedNonSim = true;
            }
            if(FilterSelection)
                FilterNewSelection(Objects, false);
            if (CenterViewPort)
                SetViewportCenteredOnSelectedUnits();
            return;
        }
        // Sorting is done in place, so the caller's list order changes.
        Objects.Sort(delegate(ForegroundObject s1,
        ForegroundObject s2) { return s1.FGObjectNumber.CompareTo(s2.FGObjectNumber); });

        ForegroundObject newSelection = null;
        bool hasPassedCurrent = false;
        //now give the next from the sorted list of IDs
        foreach (ForegroundObject FGO in Objects)
        {
            if (FGO == bestMatch)
            {
                hasPassedCurrent = true;
                continue;
            }

            if (hasPassedCurrent)
            {
                newSelection = FGO;
                break;
            }
        }
        //else if we've gone through the entire sorted list already, go back to the top
        if (newSelection == null && Objects.Count > 0)
            newSelection = Objects[0];

        //and give it selection
        if (newSelection != null)
        {
            newSelection.IsSelectedNonSim = true;
            if (CenterViewPort)
                SetViewportCenter(newSelection.LocationCenter.X, newSelection.LocationCenter.Y);
        }
    }

    /// <summary>
    /// Picks the group member nearest the viewport centre among those on screen, then centres the
    /// viewport on the next member by FGObjectNumber, X and Y, wrapping around. Selection flags are
    /// not changed. With nothing on screen, the reference is null and the first sorted object is
    /// used.
    /// </summary>
    public void GotoNextOnScreenFromGroup(System.Collections.Generic.List<ForegroundObject> Objects)
    {

        ZenmevelRectangle displayBounds;
        int viewportRight = this.ViewportX + this.ViewportWidth;
        int viewportBottom = this.ViewportY + this.ViewportHeight;

        // oldOnScreenFGList is a shared field that is cleared and refilled on each call.
        oldOnScreenFGList.Clear();
        foreach( ForegroundObject FGO in Objects )
        {
            displayBounds = FGO.CalculateDisplayBounds();

            // Skipped only when the bounds lie wholly left of, above, right of or below the
            // viewport, so objects touching an edge count as on screen.
            if ( displayBounds.Right < this.ViewportX ||
                 displayBounds.Bottom < this.ViewportY ||
                 displayBounds.X > viewportRight ||
                 displayBounds.Y > viewportBottom)
                continue;

            oldOnScreenFGList.Add(FGO);
        }


        //now find the object closest to the center of the screen
        ForegroundObject centerMostFrom1 = null;
        if (oldOnScreenFGList.Count == 1)
        {
            centerMostFrom1 = oldOnScreenFGList[0];
        }
        else
        {
            foreach (ForegroundObject FGO in oldOnScreenFGList)
            {
                // The distance is stored in each object's WorkingDistance, overwriting any earlier
                // value there.
                FGO.WorkingDistance = Mat.ApproxDistanceBetweenPointsFast(FGO.LocationCenter, ZenmevelPoint.Create(this.ViewportCenterX, this.ViewportCenterY), -1);
                if (centerMostFrom1 == null)
                {
                    centerMostFrom1 = FGO;
                    continue;
                }
                if (FGO.WorkingDistance < centerMostFrom1.WorkingDistance)
                {
                    centerMostFrom1 = FGO;
                }
            }
        }
        // Ties on FGObjectNumber fall back to X, then Y, so equal numbers still get a fixed order;
        // the sort changes the caller's list.
        Objects.Sort(delegate(ForegroundObject s1,
        ForegroundObject s2)
        {
            int result = s1.FGObjectNumber.CompareTo(s2.FGObjectNumber);
            if (result == 0)
            {
                result = s1.LocationCenter.X.CompareTo(s2.LocationCenter.X);
                if (result == 0)
                {
                    result = s1.LocationCenter.Y.CompareTo(s2.LocationCenter.Y);
                }
            }
            return result;
        });

        ForegroundObject newSelection = null;
        bool hasPassedCurrent = false;
        //now give the next from the sorted list of IDs
        foreach (ForegroundObject FGO in Objects)
        {
            if (FGO == centerMostFrom1)
            {
                hasPassedCurrent = true;
                continue;
            }

            if (hasPassedCurrent)
            {
                newSelection = FGO;
                break;
            }
        }
        //else if we've gone through the entire sorted list already, go back to the top
        if (newSelection == null && Objects.Count > 0)
            newSelection = Objects[0];

        //and give it selection
        if (newSelection != null)
        {
            SetViewportCenter(newSelection.LocationCenter.X, newSelection.LocationCenter.Y);
        }
    }

    /// <summary>
    /// Same method for OtherObject lists, except that it orders by X then Y only, uses
    /// oldOnScreenOtherList and stores distances in MobileData.WorkingDistance.
    /// </summary>
    public void GotoNextOnScreenFromGroup(System.Collections.Generic.List<OtherObject> Objects)
    {

        ZenmevelRectangle displayBounds;
        int viewportRight = this.ViewportX + this.ViewportWidth;
        int viewportBottom = this.ViewportY + this.ViewportHeight;

        oldOnScreenOtherList.Clear();
        foreach (OtherObject OO in Objects)
        {
            displayBounds = OO.CalculateDisplayBounds();

            if (displayBounds.Right < this.ViewportX ||
                 displayBounds.Bottom < this.ViewportY ||
                 displayBounds.X > viewportRight ||
                 displayBounds.Y > viewportBottom)
                continue;

            oldOnScreenOtherList.Add(OO);
        }


        //now find the object closest to the center of the screen
        OtherObject centerMostFrom1 = null;
        if (oldOnScreenOtherList.Count == 1)
        {
            centerMostFrom1 = oldOnScreenOtherList[0];
        }
        else
        {
            foreach (OtherObject OO in oldOnScreenOtherList)
            {
                OO.MobileData.WorkingDistance = Mat.ApproxDistanceBetweenPointsFast(OO.LocationCenter, ZenmevelPoint.Create(this.ViewportCenterX, this.ViewportCenterY), -1);
                if (centerMostFrom1 == null)
                {
                    centerMostFrom1 = OO;
                    continue;
                }
                if (OO.MobileData.WorkingDistance < centerMostFrom1.MobileData.WorkingDistance)
                {
                    centerMostFrom1 = OO;
                }
            }
        }
        Objects.Sort(delegate(OtherObject s1,
        OtherObject s2)
        {
            int result = s1.LocationCenter.X.CompareTo(s2.LocationCenter.X);
            if (result == 0)
            {
                result = s1.LocationCenter.Y.CompareTo(s2.LocationCenter.Y);
            }
            return result;
        });

        OtherObject newSelection = null;
        bool hasPassedCurrent = false;
        //now give the next from the sorted list of IDs
        foreach (OtherObject FGO in Objects)
        {
            if (FGO == centerMostFrom1)
            {
                hasPassedCurrent = true;
                continue;
            }

            if (hasPassedCurrent)
            {
                newSelection = FGO;
                break;
            }
        }
        //else if we've gone through the entire sorted list already, go back to the top
        if (newSelection == null && Objects.Count > 0)
            newSelection = Objects[0];

        //and give it selection
        if (newSelection != null)
        {
            SetViewportCenter(newSelection.LocationCenter.X, newSelection.LocationCenter.Y);
        }
    }
    #endregion

    #region Export Unit Relative Strengths

    /// <summary>
    /// Run the game and export the unit relative strengths for each combination of unit strengths
    /// </summary>
    private void StartExportUnitRelativeChart( bool ForceFullExport )
    {
        // Without ForceFullExport, only pairs with the same RelativeShipLevel are exported.
        this.RelativeStrengthsSameLevel = !ForceFullExport;
        this.UnitRelativeStrengthResults.Clear();
        this.UnitTypesForExportCount = 0;
        //bump max so that things get generated for both
        this.OverallShipCap = 196;
        this.IsExportingUnitRelativeChart = true;

        foreach (Player player in players)
        {
            player.ResetUnitTypes();
        }
        // Extra processes are only used when running without a UI; with a UI the core count is
        // forced to 0, so the in-memory branch runs.
        UnitTypesNumberOfCores = Environment.ProcessorCount;
        if (UnitTypesNumberOfCores < 1)
        {
            UnitTypesNumberOfCores = 0;
        }
        if (!IsUILess)
        {
            UnitTypesNumberOfCores = 0;
        }
        if (UnitTypesCoreIndex <= 0)
        {
            List<ForegroundUnitType> typesList = new List<ForegroundUnitType>();
            foreach (ForegroundUnitType FGUnit in players[0].UnitTypes)
            {
                if (FGUnit == null) continue;
                if (FGUnit.Immutable.IsOmittedFromAttackStrengthExport) continue;
                if (FGUnit.Immutable.SimulationType != FGUnit.Immutable.Type)//only export the sim types
                {
                    continue;
                }
                if (FGUnit.AttackPower <= 0) continue;//some really weak units just are not worth even exporting
                if (FGUnit.Immutable.MinorFactionStance != MinorFactionStance.None) continue;//minor factions don't appear to have a general relative strength
                typesList.Add(FGUnit);
            }
            // Sorting by ShortName, then by the Type name, gives a fixed pair order for every run.
            typesList.Sort(delegate(ForegroundUnitType r1,
            ForegroundUnitType r2)
            {
                int result = r1.Immutable.ShortName.CompareTo(r2.Immutable.ShortName);
                if (result == 0)
                {
                    result = r1.Immutable.Type.ToString().CompareTo(r2.Immutable.Type.ToString());
                }
                return result;
            });
            if (IsUILess && UnitTypesNumberOfCores > 1)
            {
                List<string> typesToExportStrings = new List<string>();
                foreach (ForegroundUnitType att in typesList)
                {
                    foreach (ForegroundUnitType def in typesList)
                    {
                        // Keeping only pairs where the defender's enum value is not above the
                        // attacker's yields each unordered pair once. Pairs where both sides
                        // cannot move or both cannot attack are dropped, as are self pairs without
                        // IncludeSelfInStrongAgainst.
                        if (def.Immutable.Type > att.Immutable.Type) continue;
                        if (att.MoveSpeed <= 0 && def.MoveSpeed <= 0) continue;//cannot do both to 0
                        if (att.AttackPower <= 0 && def.AttackPower <= 0) continue;//cannot do both to 0
                        if (att.Immutable.Type == def.Immutable.Type && !att.Immutable.IncludeSelfInStrongAgainst) continue;//skip self relationships sometimes
                        if ( RelativeStrengthsSameLevel && att.Immutable.RelativeShipLevel != def.Immutable.RelativeShipLevel ) continue;
                        // Each work item is a line of two integer type values joined by a comma,
                        // which the read-back below splits again.
                        typesToExportStrings.Add(((int)att.Immutable.Type) + "," + ((int)def.Immutable.Type));
                    }
                }
                UnitTypesForExportCount = typesToExportStrings.Count;

                // Every part but the last takes coreInterval + 1 lines, since the break happens
                // once the counter exceeds the interval; the last part takes the rest. Example: 10
                // pairs on 4 cores gives interval 2, so parts 1–3 get 3 lines and part 4 gets 1.
                int coreInterval = UnitTypesForExportCount / UnitTypesNumberOfCores;
                int spaceIndex = 0;
                int intervalCounter = 0;
                for ( int i = 0; i < UnitTypesNumberOfCores; i++ )
                {
                    StringBuilder dataString = new StringBuilder();
                    string todoFilename = Configuration.GetLocalApplicationDataFolder() + "Data/UnitRelativeTodo" + ( i + 1 ) + ".dat";
                    string dataFilename = Configuration.GetLocalApplicationDataFolder() + "Data/UnitRelativeDataPart" + ( i + 1 ) + ".dat";
                    while (true)
                    {
                        dataString.AppendLine(typesToExportStrings[spaceIndex]); 
                        spaceIndex++;
                        intervalCounter++;
                        if (intervalCounter > coreInterval && i < UnitTypesNumberOfCores - 1)
                        {
                            break;
                        }
                        if ( spaceIndex >= typesToExportStrings.Count )
                        {
                            break;
                        }
                    }
                    intervalCounter = 0;
                    if (System.IO.File.Exists(UnitTypesCoreFilename))
                    {
                        System.IO.File.Delete(UnitTypesCoreFilename);
                    }
                    if (System.IO.File.Exists(todoFilename))
                    {
                        System.IO.File.Delete(todoFilename);
                    }
                    if (System.IO.File.Exists(dataFilename))
                    {
                        System.IO.File.Delete(dataFilename);
                    }
                    Configuration.AppendTextToFile(todoFilename, dataString.ToString(), 0);
                    if (spaceIndex >= typesToExportStrings.Count)
                        break;
                }

                // This process handles part 1 itself and starts one more process per remaining
                // part, passing "runsim core" with the part number.
                UnitTypesCoreIndex = 1;
                for (int i = 2; i <= UnitTypesNumberOfCores; i++)
                {
                    System.Diagnostics.Process.Start(Configuration.CurrentDirectory + "AIWar.exe", "runsim core" + i);
                }
            } else
            {
                foreach (ForegroundUnitType att in typesList)
                {
                    foreach (ForegroundUnitType def in typesList)
                    {
                        //only do one ordering, but exactly once
                        if (def.Immutable.Type > att.Immutable.Type) continue;
                        //if either can't attack or can't move, just skip it
                        if (att.MoveSpeed <= 0 && def.MoveSpeed <= 0) continue;//cannot do both to 0
                        if (att.AttackPower <= 0 && def.AttackPower <= 0) continue;//cannot do both to 0
                        if (att.Immutable.Type == def.Immutable.Type && !att.Immutable.IncludeSelfInStrongAgainst) continue;//skip self relationships sometimes
                        if ( RelativeStrengthsSameLevel && att.Immutable.RelativeShipLevel != def.Immutable.RelativeShipLevel ) continue;
                        this.UnitTypesToExport.Add(new ForegroundUnitType[] { att, def });
                        this.UnitTypesForExportCount++;
                    }
                }
            }
        }
        if (UnitTypesCoreIndex > 0)
        {
            this.UnitTypesForExportCount = 0;
            string todoFilename = Configuration.GetLocalApplicationDataFolder() + "Data/UnitRelativeTodo" + UnitTypesCoreIndex + ".dat";
            UnitTypesCoreFilename = Configuration.GetLocalApplicationDataFolder() + "Data/UnitRelativeDataPart" + UnitTypesCoreIndex + ".dat";
            if (System.IO.File.Exists(UnitTypesCoreFilename))
            {
                System.IO.File.Delete(UnitTypesCoreFilename);
            }
            string[] typesToExport = System.IO.File.ReadAllLines(todoFilename);
            foreach (string todoLine in typesToExport)
            {
                // Blank lines, such as a trailing one, are skipped before splitting.
                if (todoLine == string.Empty)
                    continue;
                string[] todoSplit = todoLine.Split(new char[] { ',' } );
                ForegroundObjectType firstType = (ForegroundObjectType)Convert.ToInt32(todoSplit[0]);
                ForegroundObjectType secondType = (ForegroundObjectType)Convert.ToInt32(todoSplit[1]);

                this.UnitTypesToExport.Add(new ForegroundUnitType[] { players[0].UnitTypes[(int)firstType], players[0].UnitTypes[(int)secondType] });
                this.UnitTypesForExportCount++;
            }
        }

        //then we need these two players
        relativeExportPlayers = new Player[] { players[4], players[8] };
        relativeExportPlayers[0].ResetUnitTypes();
        relativeExportPlayers[1].ResetUnitTypes();

        this.ClearForExportUnitRelativeChart(true);
        // The game clock and per-second bookkeeping are reset so the export starts from game
        // second zero.
        GameSecond = 0;
        NonSimRealSecondsElapsedDuringGame = 0;
        LastGameSecondCheckedPerGameSecondEvents = 0;
        IsSimulatingFirstCycleOfThisGameSecond = false;
        IsSimulatingFirstCycleOfGameMinute = false;
        NextServerGameSecond = 0;
        this.SetIsGameOver(false);
        Game.Instance.SetRunStatus(RunStatus.Running, false);

        this.SetViewportCenter(1000, 1000);
    }

    /// <summary>
    /// Just clears stuff
    /// </summary>
    private void ClearForExportUnitRelativeChart(bool IsFirst)
    {
        if ( IsFirst )
        {
            AILoop.Instance.IsAIRunning = false;
            NetworkClientWrapper.Instance.ShutDown( false );
            NetworkServerWrapper.Instance.ShutDown( false );
        }

        Options.CurrentCombatStyle = CombatStyle.Blitz;
        if (combat != null)
        {
            combat.InitializeType(renderer);
        }
        Options.UnitCapScale = UnitCapScaleData.DefaultData;
        this.ClearEntireGame(false, false);

        this.IsExportingUnitRelativeChart = true;
        foreach (Player player in players)
        {
            player.ResetUnitTypes();
        }
        IsGameHostNonSim = true;
        this.RunStatus = RunStatus.Running;

        AddPlanet(0, 50, 50, PlanetType.PlayablePlanetSlow, 1);
        SetCurrentPlanet(planets[0], false);
        Game.Instance.SetLoggedInLocalPlayerNumberAs(0);
        
        relativeExportPlayers[0].Type = PlayerType.Player;
        relativeExportPlayers[0].Team = 2;
        relativeExportPlayers[0].IsConnected = true;
        
        relativeExportPlayers[1].Type = PlayerType.Player;
        relativeExportPlayers[1].Team = 1;
        relativeExportPlayers[1].IsConnected = true;

        // A fixed seed gives each matchup the same random sequence, so repeated runs produce the
        // same results.
        GameRandomSim = new MersenneTwister(4357);

        relativeExportPlayers[0].Color = Player.AvailableColors[3];
        relativeExportPlayers[1].Color = Player.AvailableColors[4];
        GameSpeed = 10;
    }

    /// <summary>
    /// Meant to be called repeatedly, with each call counting one step. It returns early while a
    /// battle is still running; otherwise it logs the finished battle, clears all objects and
    /// spawns the next pair. After the last pair it calls FinishExportUnitRelativeChart.
    /// </summary>
    private void CheckExportUnitRelative()
    {
        if (!IsExportingUnitRelativeChart)
            return;
        // isCheckingUnitRelativeExport blocks reentry, and the finally block clears it on every
        // exit path.
        if (isCheckingUnitRelativeExport)
            return;
        if (UnitRelativeHasFinished)
            return;

        isCheckingUnitRelativeExport = true;

        unitTypesForExportTimer++;
        // Converts the call count into seconds by dividing by CyclesPerSecond. Example: 250 calls
        // at 10 cycles per second gives 25.
        int realTimer = unitTypesForExportTimer / Instance.Options.Performance.CyclesPerSecond;
        try
        {
            // The battle continues while both sides still have ships and the elapsed time is under
            // MAX_RELATIVE_TIME.
            if (relativeExportPlayers[0].HumanAllShips.Count > 0 && relativeExportPlayers[1].HumanAllShips.Count > 0
                && realTimer < MAX_RELATIVE_TIME)
                return;

            // isUnitRelativeExportActive is set only when a battle was spawned, so synthetic self
            // results and the first call log nothing here.
            if (unitTypesForExportIndex >= 0 && this.isUnitRelativeExportActive && unitTypesForExportIndex < this.UnitTypesToExport.Count)
            {
                ForegroundUnitType[] typesToExport = this.UnitTypesToExport[unitTypesForExportIndex];
                // Cleared before logging so the same battle can never be recorded twice.
                this.isUnitRelativeExportActive = false;

                ForegroundUnitType att = typesToExport[0];
                ForegroundUnitType def = typesToExport[1];

                // Each side is logged from its own surviving ships against the count it started
                // with, giving one result per direction.
                LogExportUnitRelative(realTimer, att, def, relativeExportPlayers[0].HumanAllShips, this.ShipsAdded1);
                LogExportUnitRelative(realTimer, def, att, relativeExportPlayers[1].HumanAllShips, this.ShipsAdded2);
            }

            // Takes a snapshot of all objects first, so removal does not run while the Values
            // collection is being enumerated.
            this.UnitRelativeObjectsToRemove.Clear();
            foreach (ForegroundObject FGO in globalFgObjectsInternal.Values)
            {
                UnitRelativeObjectsToRemove.Add(FGO);
            }
            foreach (ForegroundObject fOR in UnitRelativeObjectsToRemove)
            {
                RemoveFgObject(fOR, false);
            }
            unitTypesForExportTimer = 0;

            unitTypesForExportIndex++;

            if (unitTypesForExportIndex < 0 || unitTypesForExportIndex >= this.UnitTypesToExport.Count)
            {
                FinishExportUnitRelativeChart();
                return;
            }

            ForegroundUnitType[] newTypesToExport = this.UnitTypesToExport[unitTypesForExportIndex];
            ForegroundUnitType attacker = newTypesToExport[0];
            ForegroundUnitType defender = newTypesToExport[1];

            // A self pair with IncludeSelfInStrongAgainst gets a synthetic result without a
            // battle: full health, one ship left, and a time of MaxHealth divided by its attack
            // against itself, times AttackRechargeSeconds. The active flag stays false, so the
            // next call skips logging and moves on.
            if (attacker.Immutable.Type == defender.Immutable.Type && attacker.Immutable.IncludeSelfInStrongAgainst)
            {
                UnitRelativeStrengthResult html = new UnitRelativeStrengthResult(attacker.Immutable.Type, defender.Immutable.Type);
                html.HealthPercentRemaining = 1;
                html.ShipsRemaining = 1;
                html.TimeTaken = attacker.MaxHealth / attacker.GetAttackPowerAgainstThisInner(attacker, 0, 0, 0) * attacker.AttackRechargeSeconds;
                this.UnitRelativeStrengthResults.Add(html);
                isCheckingUnitRelativeExport = false;
                return;
            }

            this.ClearForExportUnitRelativeChart(false);
            this.isUnitRelativeExportActive = true;
            unitTypesForExportTimer = 0;
        
            // Start counts come from BaseShipCap or NumberShipsInExport. Equal counts above 10
            // become 10 each; otherwise each is divided by 10 and raised to at least 1. Example:
            // 196 vs 98 gives 19 vs 9, and 5 gives 1.
            int addAttacker = attacker.Immutable.UsesShipCap ? attacker.Immutable.BaseShipCap : attacker.Immutable.NumberShipsInExport;
            int addDefender = defender.Immutable.UsesShipCap ? defender.Immutable.BaseShipCap : defender.Immutable.NumberShipsInExport;
            if (addAttacker == addDefender && addAttacker > 10)//we do not want to reduce identities
            {
                addAttacker = 10;
                addDefender = 10;
            }
            else
            {
                addAttacker = ((FInt)addAttacker / (FInt)10).IntValue;
                addDefender = ((FInt)addDefender / (FInt)10).IntValue;
                if (addAttacker < 1) addAttacker = 1;
                if (addDefender < 1) addDefender = 1;
            }
            // Only counts of 850 or more before division reach this branch. Example: 900 and 1000
            // become 90 and 100, then 20 and 30.
            if (addAttacker >= 85 && addDefender >= 85)//drastic changes are needed to get the limited space to properly display, especially with block sizes
            {
                addAttacker -= 70;
                addDefender -= 70;
            }
            //starships are unscalable
            if (attacker.Immutable.IsStarship || attacker.Immutable.ShipType == ShipType.Heavy_Defense
                || attacker.Immutable.ShipType == ShipType.Force_Field || attacker.Immutable.ShipType == ShipType.Golem
                || attacker.Immutable.ShipType == ShipType.BrokenGolem)
                addAttacker = 1;
            if (defender.Immutable.IsStarship || defender.Immutable.ShipType == ShipType.Heavy_Defense
                || defender.Immutable.ShipType == ShipType.Force_Field || defender.Immutable.ShipType == ShipType.Golem
                || defender.Immutable.ShipType == ShipType.BrokenGolem)
                addDefender = 1;
            // Saved for the next call, where they become StartingShips in the health percentage.
            ShipsAdded1 = addAttacker;
            ShipsAdded2 = addDefender;

            this.DebugText = attacker.Immutable.ShortName + " vs " + defender.Immutable.ShortName + " (" + addAttacker + "/" + addDefender + ")";
            UnitTypesExportedCount++;
            // Progress text: core index, pairs done out of the total, the percentage, and the
            // current matchup.
            Instance.DebugText = "#" + UnitTypesCoreIndex + ":  " + this.UnitTypesExportedCount + " / " + this.UnitTypesForExportCount + " (" + ((((double)this.UnitTypesExportedCount) / ((double)this.UnitTypesForExportCount)) * 100).ToString("##0.00") + "%) " + attacker.Immutable.ShortName + " vs. " + defender.Immutable.ShortName;
            while (addAttacker > 0)
            {
                addAttacker--;
                // Attackers spawn at (8000,8000) for export player 0 and defenders at
                // (-8000,-8000) for player 1. Cloaked units that can attack get a very long cloak
                // recharge and free roaming.
                ForegroundObject foForAtt = AddFgObject(GetNextFGObjectNumber(),
                    8000, 8000, LocalCurrentPlanetNonSim,
                    attacker.Immutable.Type, relativeExportPlayers[0].Number, false, false, false, false, false, false, false, ActionStatus.Normal, null, -1, false);
                if (foForAtt != null)
                {
                    if (foForAtt.UnitData.Immutable.HasCloaking && foForAtt.UnitData.AttackPower > 0)
                    {
                        foForAtt.CloakingRechargeSeconds = 1000000;
                        foForAtt.SetIsFreeRoaming(true);
                    }
                }
            }
            while (addDefender > 0)
            {
                addDefender--;
                ForegroundObject foForDef = AddFgObject(GetNextFGObjectNumber(),
                    -8000, -8000, LocalCurrentPlanetNonSim,
                    defender.Immutable.Type, relativeExportPlayers[1].Number, false, false, false, false, false, false, false, ActionStatus.Normal, null, -1, false);
                if (foForDef != null)
                {
                    if (foForDef.UnitData.Immutable.HasCloaking && foForDef.UnitData.AttackPower > 0)
                    {
                        foForDef.CloakingRechargeSeconds = 1000000;
                        foForDef.SetIsFreeRoaming(true);
                    }
                }
            }
        }
        finally
        {
            isCheckingUnitRelativeExport = false;
        }
    }

    /// <summary>
    /// Records one direction of a matchup; a type with zero attack power is scored as 0% health and
    /// 0 ships whatever the simulation left.
    /// </summary>
    private void LogExportUnitRelative(int TimeTaken, ForegroundUnitType AttackingType, ForegroundUnitType DefendingType, List<ForegroundObject> RemainingShips, int StartingShips)
    {
        UnitRelativeStrengthResult html = this.GetExportUnitRelativeRemaining(AttackingType.Immutable.Type, DefendingType.Immutable.Type, 
            TimeTaken, RemainingShips, StartingShips);

        if (AttackingType.AttackPower == 0)//no damage means 0% (no need to run the simulation, even, really)
        {
            html.HealthPercentRemaining = 0;
            html.ShipsRemaining = 0;
        }
        this.UnitRelativeStrengthResults.Add(html);
    }

    /// <summary>
    /// Counts ships with positive health and sums their health. The start total is StartingShips
    /// times the MaxHealth of the first survivor, and the percentage is the survivors' health over
    /// that total. With no survivors it is 0. Example: 10 ships of 500 MaxHealth with 900 health
    /// left give 18.
    /// </summary>
    private UnitRelativeStrengthResult GetExportUnitRelativeRemaining(ForegroundObjectType AttackingType,ForegroundObjectType DefendingType, int TimeTaken, List<ForegroundObject> RemainingShips, int StartingShips)
    {
        int remainingShips = 0;
        int remainingHealth = 0;
        ForegroundObject killedShip = null;
        foreach (ForegroundObject FGO in RemainingShips)
        {
            if (FGO.Health <= 0)
                continue;
            if (killedShip == null)
                killedShip = FGO;
            remainingShips++;
            remainingHealth += FGO.Health;
        }
        long startingHealth = StartingShips * (killedShip == null ? 0 : killedShip.UnitData.MaxHealth);
        UnitRelativeStrengthResult htmlLine = new UnitRelativeStrengthResult(AttackingType, DefendingType);
        if (startingHealth == 0)
        {
            htmlLine.HealthPercentRemaining = 0;
        }
        else
        {
            htmlLine.HealthPercentRemaining = ((((FInt)remainingHealth) / (FInt)startingHealth)*100).IntValue;
        }
        htmlLine.ShipsRemaining = remainingShips;
        htmlLine.TimeTaken = TimeTaken;
        return htmlLine;
    }
    #endregion
}
