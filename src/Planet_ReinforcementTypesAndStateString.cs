/*
 * Builds galaxy-map text labels from unit type names, keeps bonus ship types and reinforcement
 * types current for a planet, and saves or restores the planet's state as one '|'-separated
 * string. The two static helpers work as a pair: Helper_GalaxyFilterCheckForAddString fills a name
 * list and a space-joined buffer in step, and Helper_GalaxyFilterRenderStrings draws them.
 * EnsurePlanetHasAvailableBonusTypesIfHasAIControlledARS and PickNewReinforcementTypes write
 * AvailableBonusTypes, RemainingBonusShipTypeUnlocksByPlayer and the three reinforcement types,
 * which CreateStateString then saves. ReadStateString must consume fields in exactly the order
 * CreateStateString appends them, and it calls InitializeDependentVariables only after every field
 * is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using System.Xml.Serialization;
using Ionic.Zip;

public partial class Planet {

#region Static Helpers
    /// <summary>
    /// Draws the joined names in black as a backdrop, then draws each name separately in its own
    /// color over it, left to right, starting a little up and left of centerPoint. It expects
    /// fabStrings and buffer to have been filled together by Helper_GalaxyFilterCheckForAddString,
    /// with one separator per gap between names.
    /// </summary>
    private static void Helper_GalaxyFilterRenderStrings( UnityRenderer R, ZenmevelPoint centerPoint, List<string> fabStrings, ZenmevelCharacterBuffer buffer ) {
        // An empty buffer means no names were collected, so nothing is drawn.
        if ( buffer.GetLength() <= 0 )
            return;
        string frankenstein = buffer.ToString();
        FontType font = FontType.SmallInfo;
        // The width of an underscore is used as the gap between the separately drawn names.
        ZenmevelSize spaceSize = ZenmevelGUIManager.Instance.MeasureTextViaRenderer( "_", font );
        ZenmevelSize bgSize = ZenmevelGUIManager.Instance.MeasureTextViaRenderer( frankenstein, font );
        // The backdrop is widened by one gap per name boundary, so that it covers the spread-out
        // colored names. For example, three names add two underscore widths to the measured width
        // of the joined text.
        bgSize.Width += ( fabStrings.Count - 1 ) * spaceSize.Width;
        int spaceWidth = spaceSize.Width;
        int x = centerPoint.X - 3;
        int y = centerPoint.Y - 16;
        // The backdrop is queued before the per-name text, so the colored names are drawn after it
        // and on top.
        R.DrawDelayedGUIText( frankenstein, x, y, bgSize.Width, bgSize.Height, ColorMath.Black, font, DrawIn.ScreenUnits, 6 );
        int d = 0;
        for ( int i = 0; i < fabStrings.Count; i++ ) {
            string thisString = fabStrings[i];
            // Colors cycle through the palette: with a two-color palette, three names get colors
            // 0, 1 and 0.
            Color thisColor = ColorMath.DistinctListColors[d];
            d++;
            if ( d >= ColorMath.DistinctListColors.Length )
                d = 0;
            R.DrawDelayedGUITextAutosized( thisString, x, y, 1000, AnchorLocation.DownLeft, thisColor, font, DrawIn.ScreenUnits, -1, true );
            // The next name starts after this name's measured width plus one gap, which matches
            // the extra width added to the backdrop.
            x += ZenmevelGUIManager.Instance.MeasureTextViaRenderer( thisString, font ).Width + spaceWidth;
        }
    }
    /// <summary>
    /// Adds the short display name of fabType to both fabStrings and buffer, unless the type is
    /// None, has no database entry, shortens to an empty string, or is already listed.
    /// </summary>
    private static void Helper_GalaxyFilterCheckForAddString( List<string> fabStrings, ZenmevelCharacterBuffer buffer, ForegroundObjectType fabType ) {
        if ( fabType == ForegroundObjectType.None )
            return;
        ForegroundUnitTypeImmutable fab = DatabaseContent.ImmutableUnitTypes[(int)fabType];
        if ( fab == null )
            return;
        string fabS = fab.TypeName;
        // Removes a leading "Core " and a trailing " Mark V". For example, "Core Foo Mark V"
        // becomes "Foo".
        if ( fabS.StartsWith( "Core " ) )
            fabS = fabS.Substring( "Core ".Length, fabS.Length - "Core ".Length );
        if ( fabS.EndsWith( " Mark V" ) )
            fabS = fabS.Substring( 0, fabS.Length - " Mark V".Length );
        if ( fabS.Length <= 0 )
            return;
        // The duplicate check runs on the shortened name, so "Core Foo" and "Foo Mark V" give a
        // single "Foo" entry.
        if ( fabStrings.Contains( fabS ) )
            return;
        fabStrings.Add( fabS );
        // A single space goes between names in the buffer, but not before the first one.
        if ( buffer.GetLength() > 0 )
            buffer.Add( " " );
        buffer.Add( fabS );
    }
#endregion
#region Copied Logic
    /// <summary>
    /// Returns the names of AIBonusTypesTiedToThisPlanet, joined with ", ". The result is empty
    /// when the list is empty or when FgDesignBackupServers has no entries.
    /// </summary>
    public string GetStringOfAllAIBonusShipDesignsTiedToHere() {
        ZenmevelCharacterBuffer buffer = new ZenmevelCharacterBuffer();
        if ( FgDesignBackupServers.Count > 0 ) {
            bool firstTime = true;
            for ( int p = 0; p < this.AIBonusTypesTiedToThisPlanet.Count; p++ ) {
                ShipType st = this.AIBonusTypesTiedToThisPlanet[p];
                ShipTypeData std = ShipTypeData.Dictionary[(int)st];
                if ( firstTime )
                    firstTime = false;
                else
                    buffer.Add( ", " );
                buffer.Add( std.Name );
            }
        }
        string result = buffer.ToString();
        return result;
    }
    /// <summary>
    /// Makes sure that a planet holding AI-owned advanced research stations offers bonus ship
    /// types: up to three per station, and at least that many remaining unlocks for each of the 8
    /// player slots. It runs once, until its guard flag is cleared.
    /// </summary>
    public void EnsurePlanetHasAvailableBonusTypesIfHasAIControlledARS() {
        if ( haveAlreadyCalledSinceStart_EnsurePlanetHasAvailableBonusTypesIfHasAIControlledARS )
            return;
        // The flag is set before anything is counted, so even a call that finds no stations keeps
        // later calls from doing any work.
        haveAlreadyCalledSinceStart_EnsurePlanetHasAvailableBonusTypesIfHasAIControlledARS = true;
        int numAIARS = 0;
        foreach ( Player player in Game.Instance.players ) {
            if ( player.Type != PlayerType.AI )
                continue;
            for ( int i = 0; i < player.AdvancedResearchStations.Count; i++ ) {
                ForegroundObject fg = player.AdvancedResearchStations[i];
                // A station counts if this planet is either its current planet or its cold-storage
                // planet.
                if ( fg.CurrentPlanet != this && fg.ColdStoragePlanet != this )
                    continue;
                numAIARS++;
            }
        }
        if ( numAIARS <= 0 )
            return;
        // Each of the 8 slots is only raised, never lowered. With 2 stations, a slot holding 1
        // becomes 2, and a slot holding 5 stays 5.
        for ( int i = 0; i < 8; i++ ) {
            if ( RemainingBonusShipTypeUnlocksByPlayer[i] < numAIARS )
                RemainingBonusShipTypeUnlocksByPlayer[i] = numAIARS;
        }
        // With 2 stations the target is 6 bonus types. Nothing more happens if the planet already
        // has 6 or more.
        int idealBonusCount = numAIARS * 3;
        if ( this.AvailableBonusTypes.Count >= idealBonusCount )
            return;
        //first we'll get a list of ship types that aren't unlocked by any player, and that aren't already on any planet
        List<ShipType> secondaryFallbackList = new List<ShipType>();
        List<ShipType> primaryFallbackList = new List<ShipType>();
        // Candidates are enabled bonus types that no non-AI player has unlocked; they go into the
        // primary list. A candidate that is also absent from every planet's AvailableBonusTypes
        // goes into the secondary list as well, so the secondary list is always a subset of the
        // primary list.
        foreach ( ShipType type in DatabaseContent.AllBonusShipTypes ) {
            if ( DatabaseContent.IsTriangleOrBonusShipTypeDisabled( type, false, false ) )
                continue;
            bool found = false;
            foreach ( Player player in Game.Instance.players ) {
                if ( player.Type == PlayerType.AI )
                    continue;
                if ( !player.UnlockedBonusShipTypes.Contains( type ) )
                    continue;
                found = true;
                break;
            }
            if ( found )
                continue;
            primaryFallbackList.Add( type );
            found = false;
            foreach ( Planet planet in Game.Instance.planets ) {
                if ( !planet.AvailableBonusTypes.Contains( type ) )
                    continue;
                found = true;
                break;
            }
            if ( found )
                continue;
            secondaryFallbackList.Add( type );
        }
        // An empty primary list means the secondary list is empty too, so there is nothing to
        // pick.
        if ( primaryFallbackList.Count <= 0 )
            return;
        //now we'll pick types, removing each picked one from the lists
        MersenneTwister random = new MersenneTwister( Game.Instance.MapRandomSeed );
        // Each pass adds at most one type until the target is reached. Once both lists run out,
        // the remaining passes add nothing.
        for ( int i = AvailableBonusTypes.Count; i < idealBonusCount; i++ ) {
            ShipType pickedType;
            if ( secondaryFallbackList.Count > 0 ) {
                pickedType = secondaryFallbackList[random.Next( 0, secondaryFallbackList.Count )];
                this.AvailableBonusTypes.Add( pickedType );
                // A pick taken from the secondary list is removed from the primary list too, so a
                // later fallback pick cannot add it again.
                secondaryFallbackList.Remove( pickedType );
                primaryFallbackList.Remove( pickedType );
            } else if ( primaryFallbackList.Count > 0 ) {
                pickedType = primaryFallbackList[random.Next( 0, primaryFallbackList.Count )];
                AvailableBonusTypes.Add( pickedType );
                primaryFallbackList.Remove( pickedType );
            }
        }
    }
    /// <summary>
    /// Chooses three reinforcement ship types for this planet. Planets whose ControllingPlayer is
    /// below 8 get Fighter for all three. Other planets draw from their controlling player's ship
    /// types by weighted rolls. Nothing changes while a tutorial is running.
    /// </summary>
    public void PickNewReinforcementTypes() {
        if ( Game.Instance.CurrentTutorial != null )
            return;
        ShipType primaryType = ShipType.None;
        ShipType secondaryType = ShipType.None;
        ShipType tertiaryType = ShipType.None;
        if ( this.ControllingPlayer < 8 ) {
            primaryType = ShipType.Fighter;
            secondaryType = ShipType.Fighter;
            tertiaryType = ShipType.Fighter;
        } else {
            Player player = Game.Instance.players[ControllingPlayer];
            // The candidates are the sub-types of the player's base AI buy category I, mapped to
            // ship types through the player's own unit types.
            Buy fgBuy = player.AIBuyCategoriesBase[(int)BuyCategory.I];
            List<ShipType> fallbackList = new List<ShipType>();
            List<ShipType> antiBomberList = new List<ShipType>();
            List<ShipType> longRangeList = new List<ShipType>();
            List<ShipType> reclamatorList = new List<ShipType>();
            List<ShipType> tractorList = new List<ShipType>();
            List<ShipType> gravList = new List<ShipType>();
            List<ShipType> copperList = new List<ShipType>();
            for ( int j = 0; j < fgBuy.SubTypes.Count; j++ ) {
                ForegroundObjectType fgType = fgBuy.SubTypes[j];
                ForegroundUnitType fgUnitType = player.UnitTypes[(int)fgType];
                ShipType shipType = fgUnitType.Immutable.ShipType;
                // The fallback list holds every distinct ship type in the category. Each role list
                // holds only the types with that special-forces role, and types with any other
                // role appear only in the fallback list.
                if ( !fallbackList.Contains( shipType ) )
                    fallbackList.Add( shipType );
                switch ( fgUnitType.Immutable.GetSpecialForcesRole() ) {
                    case SpecialForcesShipRole.AntiBomber:
                        if ( !antiBomberList.Contains( shipType ) )
                            antiBomberList.Add( shipType );
                        break;
                    case SpecialForcesShipRole.LongRange:
                        if ( !longRangeList.Contains( shipType ) )
                            longRangeList.Add( shipType );
                        break;
                    case SpecialForcesShipRole.CopperPlatedBastard:
                        if ( !copperList.Contains( shipType ) )
                            copperList.Add( shipType );
                        break;
                    case SpecialForcesShipRole.Gravity:
                        if ( !gravList.Contains( shipType ) )
                            gravList.Add( shipType );
                        break;
                    case SpecialForcesShipRole.Reclamator:
                        if ( !reclamatorList.Contains( shipType ) )
                            reclamatorList.Add( shipType );
                        break;
                    case SpecialForcesShipRole.Tractor:
                        if ( !tractorList.Contains( shipType ) )
                            tractorList.Add( shipType );
                        break;
                }
            }
            // Primary weights out of 10: anti-bomber 3, then long range, copper, gravity,
            // reclamator and tractor 1 each. Rolls 8 and 9 leave selectedList null, which sends
            // the helper to the fallback list.
            int roll = Game.Instance.GameRandomSim.Next( 0, 10 );
            List<ShipType> selectedList = null;
            switch ( roll ) {
                case 0:
                case 1:
                case 2:
                    selectedList = antiBomberList;
                    break;
                case 3:
                    selectedList = longRangeList;
                    break;
                case 4:
                    selectedList = copperList;
                    break;
                case 5:
                    selectedList = gravList;
                    break;
                case 6:
                    selectedList = reclamatorList;
                    break;
                case 7:
                    selectedList = tractorList;
                    break;
            }
            // Each pick uses Game.Instance.GameRandomSim, so both the rolls here and the draws
            // inside the helper advance that generator in a fixed order.
            primaryType = Helper_PickReinforcementType( fallbackList, selectedList );
            roll = Game.Instance.GameRandomSim.Next( 0, 10 );
            selectedList = null;
            // Secondary weights out of 10: anti-bomber 2, long range 2, copper 1, gravity 1,
            // reclamator 2, tractor 2. Every roll selects a role list.
            switch ( roll ) {
                case 0:
                case 1:
                    selectedList = antiBomberList;
                    break;
                case 2:
                case 3:
                    selectedList = longRangeList;
                    break;
                case 4:
                    selectedList = copperList;
                    break;
                case 5:
                    selectedList = gravList;
                    break;
                case 6:
                case 7:
                    selectedList = reclamatorList;
                    break;
                case 8:
                case 9:
                    selectedList = tractorList;
                    break;
            }
            // The secondary pick avoids the primary type where possible.
            secondaryType = Helper_PickReinforcementType( fallbackList, selectedList, primaryType );
            roll = Game.Instance.GameRandomSim.Next( 0, 10 );
            selectedList = null;
            // Tertiary weights out of 10: anti-bomber 2, long range 2, copper 2, gravity 2,
            // reclamator 1, tractor 1. This pick avoids both earlier types where possible.
            switch ( roll ) {
                case 0:
                case 1:
                    selectedList = antiBomberList;
                    break;
                case 2:
                case 3:
                    selectedList = longRangeList;
                    break;
                case 4:
                case 5:
                    selectedList = copperList;
                    break;
                case 6:
                case 7:
                    selectedList = gravList;
                    break;
                case 8:
                    selectedList = reclamatorList;
                    break;
                case 9:
                    selectedList = tractorList;
                    break;
            }
            tertiaryType = Helper_PickReinforcementType( fallbackList, selectedList, primaryType, secondaryType );
        }
        // All three fields are assigned together at the end, so the Fighter defaults apply
        // whenever the planet is below index 8.
        PrimaryReinforcementType = primaryType;
        SecondaryReinforcementType = secondaryType;
        TertiaryReinforcementType = tertiaryType;
    }
    /// <summary>
    /// Returns a random entry of tryThisList, or of fallbackList when tryThisList is null or holds
    /// nothing outside ShipTypesToAvoidIfPossible. It returns Fighter when the list it ends up
    /// using is empty.
    /// </summary>
    private static ShipType Helper_PickReinforcementType( List<ShipType> fallbackList, List<ShipType> tryThisList, params ShipType[] ShipTypesToAvoidIfPossible ) {
        bool foundMatch = false;
        if ( tryThisList != null )
            for ( int i = 0; i < tryThisList.Count; i++ ) {
                if ( Configuration.ArrayContains( ShipTypesToAvoidIfPossible, tryThisList[i] ) )
                    continue;
                foundMatch = true;
                break;
            }
        // The fallback list is taken without checking whether it holds any type outside the avoid
        // list.
        if ( foundMatch == false )
            tryThisList = fallbackList;
        if ( tryThisList.Count <= 0 )
            return ShipType.Fighter;
        ShipType pickedType = ShipType.Fighter;
        int tryAgainCounter = 100;
        // The helper makes up to 100 random draws, skipping avoided types. If all 100 draws hit
        // avoided types, the last one drawn is returned anyway. For example, with fallback [A, B]
        // and both A and B avoided, the result is A or B.
        while ( tryAgainCounter > 0 ) {
            tryAgainCounter--;
            pickedType = tryThisList[Game.Instance.GameRandomSim.Next( 0, tryThisList.Count )];
            if ( Configuration.ArrayContains( ShipTypesToAvoidIfPossible, pickedType ) )
                continue;
            break;
        }
        return pickedType;
    }
    /// <summary>
    /// Appends this planet's state as fields separated by '|'. Lists inside a single field are
    /// separated by ':'. Field positions 0 through 30 are fixed. After position 30, fields are
    /// either count-prefixed lists or single values, and ReadStateString reads them back with a
    /// moving cursor.
    /// </summary>
    public void CreateStateString( System.Text.StringBuilder Builder ) {
        bool first = true;
        // Fixed positions: 0 number, 1 and 2 original center, 3 type, 5 controlling player, 6
        // name, 7 last known controllers, 8 linked planet numbers, 9 distance, 10 home planet, 11
        // to 13 AI strength and core flag.
        Builder.Append( PlanetNumber ).Append( '|' );
        Builder.Append( GalaxyLocationOriginalCenter.X ).Append( '|' );
        Builder.Append( GalaxyLocationOriginalCenter.Y ).Append( '|' );
        Builder.Append( (int)Type ).Append( '|' );
        // Position 4 is always written as 0, and ReadStateString never reads it. Position 23 is
        // handled the same way.
        Builder.Append( 0 ).Append( '|' );
        Builder.Append( ControllingPlayer ).Append( '|' );
        Builder.Append( Name ).Append( '|' );
        first = true;
        // Only linked planet numbers are saved, not the Planet objects. ReadStateString stores
        // them as ids in LinkedPlanetIds.
        for ( int i = 0; i < this.LastKnownControllingPlayers.Length; i++ ) {
            if ( first )
                first = false;
            else
                Builder.Append( ':' );
            Builder.Append( this.LastKnownControllingPlayers[i] );
        }
        Builder.Append( '|' );
        first = true;
        foreach ( Planet linkedPlanet in LinkedPlanets ) {
            if ( first )
                first = false;
            else
                Builder.Append( ':' );
            Builder.Append( linkedPlanet.PlanetNumber );
        }
        Builder.Append( '|' );
        Builder.Append( DistanceFromFirstPlanet ).Append( '|' );
        Builder.Append( PlayerHomePlanet ).Append( '|' );
        Builder.Append( AIStrengthLevel ).Append( '|' );
        Builder.Append( IsCoreAIPlanet ).Append( '|' );
        Builder.Append( AIStrengthLevelFinal ).Append( '|' );
        first = true;
        foreach ( InboundWave wave in InboundWaves ) {
            if ( first )
                first = false;
            else
                Builder.Append( ':' );
            Builder.Append( wave.GetCommaString() );
        }
        Builder.Append( '|' );
        Builder.Append( AIOriginalTechLevel ).Append( '|' );
        Builder.Append( AIUpgradeTechLevelAmount ).Append( '|' );
        Builder.Append( LastScoutedGameSecond ).Append( '|' );
        first = true;
        foreach ( int i in PlanetPriorities ) {
            if ( first )
                first = false;
            else
                Builder.Append( ':' );
            Builder.Append( i );
        }
        Builder.Append( '|' );
        first = true;
        foreach ( int i in PlanetPriorityLastSetBy ) {
            if ( first )
                first = false;
            else
                Builder.Append( ':' );
            Builder.Append( i );
        }
        Builder.Append( '|' );
        first = true;
        foreach ( Flare flare in Flares ) {
            if ( first )
                first = false;
            else
                Builder.Append( ':' );
            Builder.Append( flare.CreateStateString() );
        }
        Builder.Append( '|' );
        Builder.Append( IsDestroyed ).Append( '|' );
        Builder.Append( ImageTypeAddendum ).Append( '|' );
        Builder.Append( 0 ).Append( '|' );
        Builder.Append( WasOriginallyHomePlanet ).Append( '|' );
        // Position 25 holds the notes gzip-compressed through Compressor, and ReadStateString
        // decompresses them with the same flag.
        Builder.Append( Compressor.CompressStringGZip( Notes, false ) ).Append( '|' );
        Builder.Append( AIDefensiveLevel ).Append( '|' );
        Builder.Append( HasEverBeenSeen ).Append( '|' );
        first = true;
        // Position 28 lists alternate layout centers. A center is skipped when it is the zero
        // point or matches the original center, so those slots are not restored on load.
        for ( int i = 0; i < DisplayOnly_MAX_ALTERNATE_GALAXY_LAYOUTS; i++ ) {
            if ( DisplayOnly_AlternateGalaxyLayoutLocationCenters[i] == Mat.ZeroPoint )
                continue;
            if ( DisplayOnly_AlternateGalaxyLayoutLocationCenters[i] == GalaxyLocationOriginalCenter )
                continue;
            // Coordinates are multiplied by the galaxy width and height scales before writing, and
            // ReadStateString divides by the same scales.
            int thisX = ( DisplayOnly_AlternateGalaxyLayoutLocationCenters[i].X * Game.Instance.WidthScaleFGalaxy ).IntValue;
            int thisY = ( DisplayOnly_AlternateGalaxyLayoutLocationCenters[i].Y * Game.Instance.HeightScaleFGalaxy ).IntValue;
            if ( first )
                first = false;
            else
                Builder.Append( ':' );
            // Each entry is written as "index;x,y". For example, slot 2 at (50, 80) after scaling
            // becomes "2;50,80".
            Builder.Append( i ).Append( ';' ).Append( thisX ).Append( ',' ).Append( thisY );
        }
        Builder.Append( '|' );
        // The data version sits at position 29. ReadStateString reads it first and uses it to
        // decide which of the later fields exist.
        Builder.Append( PLANET_DATA_VERSION ).Append( '|' );
        Builder.Append( this.DevelopmentLevel ).Append( '|' );
        // Position 31 is the bonus type count, followed by that many type values, and then one
        // remaining-unlock count for each of the 8 player slots.
        Builder.Append( this.AvailableBonusTypes.Count ).Append( '|' );
        for ( int i = 0; i < this.AvailableBonusTypes.Count; i++ ) {
            Builder.Append( (int)this.AvailableBonusTypes[i] ).Append( '|' );
        }
        for ( int i = 0; i < 8; i++ ) {
            Builder.Append( this.RemainingBonusShipTypeUnlocksByPlayer[i] ).Append( '|' );
        }
        Builder.Append( this.HasEverBeenControlledByHumanPlayer ).Append( '|' );
        Builder.Append( this.HumanCommandStationDeathRebuildStalledUntil ).Append( '|' );
        // From here on, each value is preceded by '|' rather than followed by it. The previous
        // field's trailing '|' makes this switch without leaving an empty field.
        Builder.Append( Configuration.WriteBool( IsOffroad ) );
        Builder.Append( '|' ).Append( Configuration.WriteBool( IsNomad ) );
        Builder.Append( '|' ).Append( NomadMapSeedUsedForPlacingWormholes);
        Builder.Append( '|' ).Append( (int)this.PrimaryReinforcementType );
        Builder.Append( '|' ).Append( (int)this.SecondaryReinforcementType );
        Builder.Append( '|' ).Append( (int)this.TertiaryReinforcementType );
        Builder.Append( '|' ).Append( (int)this.SubcommanderType );
        Builder.Append( '|' ).Append( this.LastCarrierDeployedSecondSim );
        // Count-prefixed list: with two tied types, this writes "|2|a|b".
        Builder.Append( '|' ).Append( this.AIBonusTypesTiedToThisPlanet.Count );
        for ( int i = 0; i < this.AIBonusTypesTiedToThisPlanet.Count; i++ ) {
            Builder.Append( '|' ).Append( (int)this.AIBonusTypesTiedToThisPlanet[i] );
        }
        Builder.Append( '|' ).Append( this.PreviouslyPerformedHackingTypes.Count );
        for ( int i = 0; i < this.PreviouslyPerformedHackingTypes.Count; i++ ) {
            Builder.Append('|').Append((int)this.PreviouslyPerformedHackingTypes[i]);
        }
        Builder.Append('|').Append(this.DecolonizingAtGameSecond);
        // Hacking expirations are written as a count followed by key and value pairs, key first,
        // which is the order ReadStateString consumes them.
        int numTypes = this.HackingExpirationGameSecondsByType.GetPairCount();
        Builder.Append('|').Append(numTypes);
        for ( int i = 0; i < numTypes; i++ ) {
            Builder.Append( '|' ).Append( (int)this.HackingExpirationGameSecondsByType.GetPairByIndex( i ).Key );
            Builder.Append( '|' ).Append( this.HackingExpirationGameSecondsByType.GetPairByIndex( i ).Value );
        }
        Builder.Append('|').Append(this.AvailableSalvage);
        // Fixed-point balances are saved as their raw long values, and ReadStateString rebuilds
        // them with FInt.Create.
        Builder.Append('|').Append(this.CurrentStarshipGuardianReinforcementBalance.RawValue);
        Builder.Append('|').Append(this.CurrentFleetshipReinforcementBalance.RawValue);
        Builder.Append( '|' ).Append( this.CurrentExperimentalReinforcementBalance.RawValue );
        Builder.Append( '|' ).Append( Configuration.WriteBool( IsRemovedFromGame ) );
        Builder.Append( '|' ).Append( this.SuperterminalTicksToDoAfterSuperterminalDies );
        Builder.Append( '|' ).Append( this.HackingResponseSecondsToDoAfterProvocationEnds);
        Builder.Append( '|' ).Append( this.DistanceFromHiddenExodianBlade);
        Builder.Append( '|' ).Append( Configuration.WriteBool( this.DistanceFromHiddenExodianBladeIsKnownToHumans ) );
        Builder.Append( '|' ).Append( Configuration.WriteBool( this.HasBeenCheckedForRevealingDistanceFromHiddenExodianBladeOnCapture ) );
        // A null capsule list is saved as count 0, so ReadStateString always finds a count here.
        if ( this.FgEnergyCapsules == null )
            Builder.Append( '|' ).Append( 0 );
        else {
            Builder.Append( '|' ).Append( FgEnergyCapsules.Count );
            for ( int i = 0; i < FgEnergyCapsules.Count; i++ ) {
                Builder.Append( '|' ).Append( FgEnergyCapsules[i].LocationCenter.X );
                Builder.Append( '|' ).Append( FgEnergyCapsules[i].LocationCenter.Y );
            }
        }

        // Wormholes use the same count-then-x,y layout as the energy capsules.
        if ( this.FgWormholes == null )
            Builder.Append( '|' ).Append( 0 );
        else {
            Builder.Append('|').Append(FgWormholes.Count);
            for ( int i = 0; i < FgWormholes.Count; i++ ) {
                Builder.Append( '|' ).Append( FgWormholes[i].LocationCenter.X );
                Builder.Append( '|' ).Append( FgWormholes[i].LocationCenter.Y );
            }
		}
}

    /// <summary>
    /// Restores the fields written by CreateStateString. The early fields are read by fixed index,
    /// and most of them are guarded by a length check, which lets shorter strings load with
    /// defaults. From position 31 on, a cursor advances through the fields, and each version
    /// threshold adds fields in the order the writer appends them.
    /// </summary>
    public void ReadStateString(string StateString)
    {
        // An empty string leaves every field unchanged, and InitializeDependentVariables is not
        // called.
        if (StateString == String.Empty)
            return;
        string[] parts = StateString.Split('|');
        int version = 0;
        // Strings too short to hold position 29 are treated as version 0.
        if ( parts.Length > 29 )
            version = Convert.ToInt32( parts[29] );
        PlanetNumber = Convert.ToInt32( parts[0] );
        GalaxyLocationOriginalCenter.X = Convert.ToInt32( parts[1] );
        GalaxyLocationOriginalCenter.Y = Convert.ToInt32( parts[2] );
        // For strings older than version 2, both coordinates of the original center are shifted by
        // 16.
        if ( version < 2 ) {
            GalaxyLocationOriginalCenter.X += 16;
            GalaxyLocationOriginalCenter.Y += 16;
        }
        Type = (PlanetType)Convert.ToInt32( parts[3] );
        ControllingPlayer = Convert.ToInt32( parts[5] );
        this.Name = parts[6];
        if ( parts.Length > 7 && parts[7].Length > 0 ) {
            string[] subParts = parts[7].Split( ':' );
            for ( int i = 0; i < subParts.Length; i++ ) {
                // Values are written into the existing array by index, so the array must be at
                // least as long as the number of saved entries.
                this.LastKnownControllingPlayers[i] = Convert.ToInt32( subParts[i] );
            }
        }
        if ( parts.Length > 8 && parts[8].Length > 0 ) {
            string[] subParts = parts[8].Split( ':' );
            for ( int i = 0; i < subParts.Length; i++ ) {
                LinkedPlanetIds.Add( Convert.ToInt32( subParts[i] ) );
            }
        }
        DistanceFromFirstPlanet = Convert.ToInt32( parts[9] );
        PlayerHomePlanet = Convert.ToInt32( parts[10] );
        if ( parts.Length > 11 )
            AIStrengthLevel = Convert.ToInt32( parts[11] );
        if ( parts.Length > 12 )
            IsCoreAIPlanet = Convert.ToBoolean( parts[12] );
        if ( parts.Length > 13 )
            AIStrengthLevelFinal = Convert.ToInt32( parts[13] );
        if ( parts.Length > 15 )
            AIOriginalTechLevel = Convert.ToInt32( parts[15] );
        if ( parts.Length > 16 )
            AIUpgradeTechLevelAmount = Convert.ToInt32( parts[16] );
        if ( parts.Length > 17 )
            LastScoutedGameSecond = Convert.ToInt32( parts[17] );
        // Waves that fail to parse are skipped. Each parsed wave is added both to this planet and
        // to the game-wide wave list.
        if ( parts.Length > 14 && parts[14].Length > 0 ) {
            string[] subParts = parts[14].Split( ':' );
            InboundWave wave = null;
            for ( int i = 0; i < subParts.Length; i++ ) {
                wave = InboundWave.ReadCommaString( subParts[i] );
                if ( wave == null )
                    continue;
                InboundWaves.Add( wave );
                Game.Instance.InboundWaves.Add( wave );
            }
        }
        if ( parts.Length > 18 && parts[18].Length > 0 ) {
            string[] subParts = parts[18].Split( ':' );
            for ( int i = 0; i < subParts.Length; i++ ) {
                PlanetPriorities[i] = Convert.ToInt32( subParts[i] );
            }
        }
        if ( parts.Length > 19 && parts[19].Length > 0 ) {
            string[] subParts = parts[19].Split( ':' );
            for ( int i = 0; i < subParts.Length; i++ ) {
                PlanetPriorityLastSetBy[i] = Convert.ToInt32( subParts[i] );
            }
        }
        if ( parts.Length > 20 && parts[20].Length > 0 ) {
            string[] subParts = parts[20].Split( ':' );
            foreach ( string subPart in subParts ) {
                this.Flares.Add( Flare.ReadFromStateString( subPart, this ) );
            }
        }
        if ( parts.Length > 21 )
            IsDestroyed = Convert.ToBoolean( parts[21] );
        if ( parts.Length > PLANET_DATA_VERSION )
            ImageTypeAddendum = Convert.ToInt32( parts[PLANET_DATA_VERSION] );
        // The galaxy rotation is not saved. It is drawn from NonSimRandom on every load.
        GalaxyRotationDegreesNonSim = Configuration.NonSimRandom.Next( 0, 360 );
        if ( parts.Length > 24 )
            this.WasOriginallyHomePlanet = Convert.ToBoolean( parts[24] );
        else
            this.WasOriginallyHomePlanet = this.PlayerHomePlanet >= 0;
        if ( parts.Length > 25 )
            this.Notes = Compressor.DecompressStringGZip( parts[25], false );
        else
            this.Notes = string.Empty;
        if ( parts.Length > 26 )
            this.AIDefensiveLevel = Convert.ToInt32( parts[26] );
        else
            this.AIDefensiveLevel = 7;
        if ( parts.Length > 27 )
            this.HasEverBeenSeen = Convert.ToBoolean( parts[27] );
        else
            this.HasEverBeenSeen = false;
        // Entries give a slot index and scaled coordinates, which are divided back by the galaxy
        // scales that CreateStateString multiplied by.
        if ( parts.Length > 28 && parts[28].Length > 0 ) {
            string[] strings = parts[28].Split(new char[] { ':' });
            foreach(string s in strings) {
                string[] subStrings = s.Split(new char[] { ';' });
                int index = Convert.ToInt32(subStrings[0]);
                string[] subSubStrings = subStrings[1].Split(new char[] { ',' });
                DisplayOnly_AlternateGalaxyLayoutLocationCenters[index] = ZenmevelPoint.Create( Convert.ToInt32(subSubStrings[0]), Convert.ToInt32(subSubStrings[1]));
                DisplayOnly_AlternateGalaxyLayoutLocationCenters[index].X = ( DisplayOnly_AlternateGalaxyLayoutLocationCenters[index].X / Game.Instance.WidthScaleFGalaxy ).IntValue;
                DisplayOnly_AlternateGalaxyLayoutLocationCenters[index].Y = ( DisplayOnly_AlternateGalaxyLayoutLocationCenters[index].Y / Game.Instance.HeightScaleFGalaxy ).IntValue;
            }
        }
        if ( parts.Length > 30 && parts[30].Length > 0 ) {
            this.DevelopmentLevel = Convert.ToInt32( parts[30] );
        }
        // The hacking list is cleared first, because both the old boolean flags and the newer
        // count-prefixed list add to it.
        this.PreviouslyPerformedHackingTypes.Clear();
        // The cursor starts at the bonus type count in position 31, right after the development
        // level.
        int partIndex = 31;
        if ( version >= 3 ) {
            // Each bonus type value is read only if it lies within the string, but the cursor
            // still advances by the full count.
            if ( parts.Length > partIndex ) {
                int bonusTypeCount = Convert.ToInt32( parts[partIndex] );
                partIndex++;
                for ( int i = 0; i < bonusTypeCount; i++ ) {
                    int subPartIndex = partIndex + i;
                    if ( parts.Length > subPartIndex )
                        AvailableBonusTypes.Add( (ShipType)Convert.ToInt32( parts[subPartIndex] ) );
                }
                partIndex += bonusTypeCount;
            }
            // Versions 3 to 12 store one flag for a ship-design hack at this point.
            if ( parts.Length > partIndex && version < 13 ) {
                if ( Convert.ToBoolean( parts[partIndex] ) )
                    PreviouslyPerformedHackingTypes.Add( HackerType.ShipDesignHacker );
                partIndex++;
            }
            if ( parts.Length > partIndex ) {
                // Versions below 4 store a single flag that applies to all 8 slots: true gives 0
                // remaining unlocks, and false gives 1.
                if ( version < 4 ) {
                    bool addValue = Convert.ToBoolean(parts[partIndex]);
                    for (int i = 0; i < 8; i++)
                    {
                        if (addValue)
                            RemainingBonusShipTypeUnlocksByPlayer[i] = 0;
                        else
                            RemainingBonusShipTypeUnlocksByPlayer[i] = 1;
                    }
                    partIndex++;
                } else {
					// Version 4 and later store one integer per slot, 8 in all, in slot order.
					for ( int i = 0; i < 8; i++ ) {
						RemainingBonusShipTypeUnlocksByPlayer[i] = Convert.ToInt32(parts[partIndex]);
						partIndex++;
					}
				}
            }
        }
        // From here on, fields are read without length checks, so a string that claims a version
        // must contain every field up to that version.
        if ( version >= 5 ) {
            this.HasEverBeenControlledByHumanPlayer = Convert.ToBoolean( parts[partIndex] );
            partIndex++;
        } else {
            // Older strings infer this flag from whether ControllingPlayer is between 0 and 7.
            this.HasEverBeenControlledByHumanPlayer = ( ControllingPlayer >= 0 && ControllingPlayer < 8 );
        }
        if (version >= 6)
        {
            this.HumanCommandStationDeathRebuildStalledUntil = Convert.ToInt32(parts[partIndex]);
            partIndex++;
        }
        if ( version >= 7 ) {
            this.IsOffroad = Configuration.ReadBool( parts[partIndex] );
            partIndex++;
        }
        // The nomad fields sit right after the offroad flag in the string, which is ahead of the
        // version 8 fields, so they must be read here to keep the cursor aligned.
        if ( version >= 17 ) {
            IsNomad = Configuration.ReadBool( parts[partIndex] );
            partIndex++;
            NomadMapSeedUsedForPlacingWormholes = Convert.ToInt32( parts[partIndex] );
            partIndex++;
		}
        if (version >= 8) {
            this.PrimaryReinforcementType = (ShipType)Convert.ToInt32(parts[partIndex]);
            partIndex++;
            this.SecondaryReinforcementType = (ShipType)Convert.ToInt32(parts[partIndex]);
            partIndex++;
            this.TertiaryReinforcementType = (ShipType)Convert.ToInt32(parts[partIndex]);
            partIndex++;
        }
        if ( version >= 9 ) {
            this.SubcommanderType = (AISubcommanderType)Convert.ToInt32( parts[partIndex] );
            partIndex++;
        }
        if ( version >= 10 ) {
            this.LastCarrierDeployedSecondSim = Convert.ToInt32( parts[partIndex] );
            partIndex++;
        }
        // Only versions 11 and 12 store these two hacker flags. Version 13 and later use the list
        // read further down instead.
        if ( version >= 11 && version < 13 ) {
            if ( Configuration.ReadBool( parts[partIndex++] ) )
                PreviouslyPerformedHackingTypes.Add( HackerType.FabricatorHacker );
            if ( Configuration.ReadBool( parts[partIndex++] ) )
                PreviouslyPerformedHackingTypes.Add( HackerType.AdvancedConstructorHacker );
        }
        // Version 12 has a count-prefixed list of tied bonus types, and that version alone adds
        // two more hacker flags after it.
        if ( version >= 12 ) {
            int count = Convert.ToInt32( parts[partIndex] );
            partIndex++;
            for ( int p = 0; p < count; p++ ) {
                AIBonusTypesTiedToThisPlanet.Add( (ShipType)Convert.ToInt32( parts[partIndex++] ) );
            }
            if ( version < 13 ) {
                if ( Configuration.ReadBool( parts[partIndex++] ) )
                    PreviouslyPerformedHackingTypes.Add( HackerType.ShipDesignCorruptor );
                if ( Configuration.ReadBool( parts[partIndex++] ) )
                    PreviouslyPerformedHackingTypes.Add( HackerType.ShipDesignDownloader );
            }
        }
        // Version 13 and later store hacker types as a count followed by one value per type.
        if ( version >= 13 ) {
            int newHackers = Convert.ToInt32( parts[partIndex++] );
            for ( int i = 0; i < newHackers; i++ ) {
                PreviouslyPerformedHackingTypes.Add( (HackerType)Convert.ToInt32( parts[partIndex++] ) );
            }
        }
        if ( version >= 14 ) {
            this.DecolonizingAtGameSecond = Convert.ToInt32( parts[partIndex++] );
            int numThings = Convert.ToInt32( parts[partIndex++] );
            for ( int p = 0; p < numThings; p++ ) {
                // C# evaluates arguments left to right, so the key is read first and then the
                // value, matching the writer's pair order.
                this.HackingExpirationGameSecondsByType.SetItemForKey( (HackerType)Convert.ToInt32( parts[partIndex++] ), Convert.ToInt32( parts[partIndex++] ) );
            }
        }
        if ( version >= 15 ) {
            this.AvailableSalvage = Convert.ToInt32( parts[partIndex++] );
        }
        if ( version >= 16) {
            // The value is a raw fixed-point long. For example, a stored value is passed to
            // FInt.Create with false rather than being treated as a whole number.
            this.CurrentStarshipGuardianReinforcementBalance= FInt.Create( Convert.ToInt64( parts[partIndex++] ), false);
        }
        if ( version >= 18 ) {
            CurrentFleetshipReinforcementBalance = FInt.Create( Convert.ToInt64( parts[partIndex++] ), false );
            CurrentExperimentalReinforcementBalance = FInt.Create( Convert.ToInt64( parts[partIndex++] ), false );
        }
        if ( version >= 19 ) {
            IsRemovedFromGame = Configuration.ReadBool( parts[partIndex++] );
        }
        if ( version >= 20 ) {
            this.SuperterminalTicksToDoAfterSuperterminalDies = Convert.ToInt32( parts[partIndex++] );
            this.HackingResponseSecondsToDoAfterProvocationEnds = FInt.Create( Convert.ToInt64( parts[partIndex++] ), false );
        }
        if ( version >= 21 ) {
            this.DistanceFromHiddenExodianBlade = Convert.ToInt32( parts[partIndex++] );
            this.DistanceFromHiddenExodianBladeIsKnownToHumans = Configuration.ReadBool( parts[partIndex++] );
            this.HasBeenCheckedForRevealingDistanceFromHiddenExodianBladeOnCapture = Configuration.ReadBool( parts[partIndex++] );
        }
        // Version 22 adds the energy capsule positions, which are stored in
        // OnLoadOnly_MetalDepositPoints, followed by the wormhole positions, which are stored in
        // OnLoadOnly_WormholePoints.
        if ( version >= 22 ) {
            int count = Convert.ToInt32(parts[partIndex++]);
            for (int i = 0; i < count; i++) {
                // The lists are created only when their count is above zero, so with a count of 0
                // they stay as they were, which may be null.
                if (OnLoadOnly_MetalDepositPoints == null)
                    OnLoadOnly_MetalDepositPoints = new List<ZenmevelPoint>();
                OnLoadOnly_MetalDepositPoints.Add(ZenmevelPoint.Create(Convert.ToInt32(parts[partIndex++]), Convert.ToInt32(parts[partIndex++])));
            }
			count = Convert.ToInt32(parts[partIndex++]);
			for (int i = 0; i < count; i++) {
				if (OnLoadOnly_WormholePoints == null)
					OnLoadOnly_WormholePoints = new List<ZenmevelPoint>();
				OnLoadOnly_WormholePoints.Add(ZenmevelPoint.Create(Convert.ToInt32(parts[partIndex++]), Convert.ToInt32(parts[partIndex++])));
			}
		}

        // A black hole takes a second draw from NonSimRandom, replacing the rotation set earlier.
        if ( this.Type == PlanetType.BlackHole )
            GalaxyRotationDegreesNonSim = Configuration.NonSimRandom.Next( 0, 360 );
        // This runs last, after every saved field has been restored.
        InitializeDependentVariables();
    }
#endregion
}
