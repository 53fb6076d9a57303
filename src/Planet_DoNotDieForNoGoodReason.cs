/*
 * Releases a planet's memory at two strengths. During play, TrimHeapUsageDuringPlay asks
 * Configuration.SafelyTrim to shrink every unit list and bookkeeping collection the planet holds,
 * and passes the same request down into its per-team and per-player rollups. When the planet is
 * torn down, ClearAllReferencesToTheHeap empties those collections and then sets their fields to
 * null. It reaches into the rollups through the private SafelyClearArray overloads and empties
 * dictionaries through SafelyClearDictionary. The trim path leaves every collection in place and
 * usable. The clear path leaves most fields null, so any code run on the planet afterwards has to
 * cope with those nulls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zenmevel.Universal;


public partial class Planet
{
    /// <summary>
    /// Shrinks the planet's collections without removing their contents. TrimAggressively is passed
    /// unchanged to every SafelyTrim call and to each rollup, so one flag governs the whole planet.
    /// </summary>
    public void TrimHeapUsageDuringPlay( bool TrimAggressively )
    {
        // A game setting can switch mid-game trimming off entirely; when it is set, nothing below
        // runs, including the rollup trimming.
        if ( Game.Instance.GameSettings.SuppressMidgameMemoryTrimming )
            return;

        // AllUnitLists is an array of lists, so each inner list is trimmed on its own. The null
        // check covers a planet whose lists were already released by ClearAllReferencesToTheHeap.
        if ( AllUnitLists != null )
        {
            for ( int i = 0; i < AllUnitLists.Length; i++ )
            {
                Configuration.SafelyTrim( AllUnitLists[ i ], TrimAggressively );
            }
        }
        // From here each named collection is handed to SafelyTrim one by one. A collection added
        // to Planet later has to be listed both here and in ClearAllReferencesToTheHeap, or one of
        // the two passes skips it.
        Configuration.SafelyTrim( CommandPosts, TrimAggressively );
        Configuration.SafelyTrim( FgAIBarracks, TrimAggressively );
        Configuration.SafelyTrim( FgAICommandShieldingGuardPosts, TrimAggressively );
        Configuration.SafelyTrim( FgAIWormholes, TrimAggressively );
        Configuration.SafelyTrim( FgAlarms, TrimAggressively );
        Configuration.SafelyTrim( FgNonWormholeNonSpecialForcesGuardPosts, TrimAggressively );
        Configuration.SafelyTrim( FgCapturablesBad, TrimAggressively );
        Configuration.SafelyTrim( FgCapturablesGood, TrimAggressively );
        Configuration.SafelyTrim( FgColdStorageDangerousUnits, TrimAggressively );
        Configuration.SafelyTrim( FgColdStorageExtendedMobileMilitary, TrimAggressively );
        Configuration.SafelyTrim( FgColdStorageUnits, TrimAggressively );
        Configuration.SafelyTrim( FgOtherResources, TrimAggressively );
        Configuration.SafelyTrim( FgDevourers, TrimAggressively );
        Configuration.SafelyTrim( FgEnergyCapsules, TrimAggressively );
        Configuration.SafelyTrim( FgEnergyProducers, TrimAggressively );
        Configuration.SafelyTrim( FgEnergyCollectors, TrimAggressively );
        Configuration.SafelyTrim( FgMatterConverters, TrimAggressively );
        Configuration.SafelyTrim( FgEventFlareCreators, TrimAggressively );
        Configuration.SafelyTrim( FgFoldouts, TrimAggressively );
        Configuration.SafelyTrim( FgGravityDrills, TrimAggressively );
        Configuration.SafelyTrim( FgHarvesters, TrimAggressively );
        Configuration.SafelyTrim( FgMetalHarvesters, TrimAggressively );
        Configuration.SafelyTrim( FgMetalProducers, TrimAggressively );
        Configuration.SafelyTrim( FgMiningGolems, TrimAggressively );
        Configuration.SafelyTrim( FgOther, TrimAggressively );
        Configuration.SafelyTrim( FgOtherMoving, TrimAggressively );
        Configuration.SafelyTrim( FgPlanetaryCloakers, TrimAggressively );
        Configuration.SafelyTrim( FgPlayerUnits, TrimAggressively );
        Configuration.SafelyTrim( FgRebellingColonies, TrimAggressively );
        Configuration.SafelyTrim( FgResources, TrimAggressively );
        Configuration.SafelyTrim( FgTraders, TrimAggressively );
        Configuration.SafelyTrim( FgWarpGates, TrimAggressively );
        Configuration.SafelyTrim( FgWarpGatesReinforce, TrimAggressively );
        Configuration.SafelyTrim( FgWarpGatesWave, TrimAggressively );
        Configuration.SafelyTrim( FgWarpJammers, TrimAggressively );
        Configuration.SafelyTrim( FgWormholes, TrimAggressively );
        Configuration.SafelyTrim( FgExperienceGainingUnits, TrimAggressively );
        Configuration.SafelyTrim( FgPerPlanetShipCapUnits, TrimAggressively );
        Configuration.SafelyTrim( FgBugsForBugsprayPurposesUnits, TrimAggressively );
        Configuration.SafelyTrim( FgAITachyonJammers, TrimAggressively );
        Configuration.SafelyTrim( FgAITractorJammers, TrimAggressively );
        Configuration.SafelyTrim( FgAIGravityJammers, TrimAggressively );
        Configuration.SafelyTrim( FgAIForcefieldJammers, TrimAggressively );
        Configuration.SafelyTrim( FgAISupplyJammers, TrimAggressively );
        Configuration.SafelyTrim( FgShowdownDevices, TrimAggressively );
        Configuration.SafelyTrim( FgDesignBackupServers, TrimAggressively );
        Configuration.SafelyTrim( FgCanBeSabotagedUnits, TrimAggressively );
        Configuration.SafelyTrim( FgNomadBeacons, TrimAggressively );
        Configuration.SafelyTrim( FgWarpRelays, TrimAggressively );
        Configuration.SafelyTrim( FgExodianBlades, TrimAggressively );
        Configuration.SafelyTrim( FgSpireHubs, TrimAggressively );
        // Beyond the foreground unit groups, the same trimming covers flares, inbound waves, the
        // intel summary lists, both link lists, the planet summary and the presence alert value
        // lists.
        Configuration.SafelyTrim( Flares, TrimAggressively );
        Configuration.SafelyTrim( InboundWaves, TrimAggressively );
        Configuration.SafelyTrim( IntelSummaryBottomList, TrimAggressively );
        Configuration.SafelyTrim( IntelSummaryTopList, TrimAggressively );
        Configuration.SafelyTrim( LinkedPlanetIds, TrimAggressively );
        Configuration.SafelyTrim( LinkedPlanets, TrimAggressively );
        Configuration.SafelyTrim( planetSummary, TrimAggressively );
        Configuration.SafelyTrim( ClickablePresenceAlertLocaValues, TrimAggressively );
        Configuration.SafelyTrim( NonClickablePresenceAlertLocaValues, TrimAggressively );
        // Each rollup trims its own internals through its own TrimHeapUsageDuringPlay. Null slots
        // are skipped, since entries in these arrays may be unset.
        if ( TeamUnits != null )
        {
            for ( int i = 0; i < TeamUnits.Length; i++ )
            {
                if ( TeamUnits[ i ] != null )
                    TeamUnits[ i ].TrimHeapUsageDuringPlay( TrimAggressively );
            }
        }
        // Same walk for the per-player rollups, which are a separate type from the team rollups
        // but expose the same trimming call.
        if ( PlayerUnits != null )
        {
            for ( int i = 0; i < PlayerUnits.Length; i++ )
            {
                if ( PlayerUnits[ i ] != null )
                    PlayerUnits[ i ].TrimHeapUsageDuringPlay( TrimAggressively );
            }
        }
    }
    /// <summary>
    /// Tear-down counterpart of TrimHeapUsageDuringPlay. Each collection is first emptied through a
    /// Safely helper and then its field is set to null, so anything else still pointing at one of
    /// these lists sees it empty, and the planet no longer keeps it reachable.
    /// </summary>
    public void ClearAllReferencesToTheHeap()
    {
        // Each inner unit list is emptied and its slot unset before the outer array is dropped, so
        // the array holds no list references even if something else still holds the array.
        if ( this.AllUnitLists != null )
        {
            for ( int i = 0; i < this.AllUnitLists.Length; i++ )
            {
                Configuration.SafelyClear( this.AllUnitLists[ i ] );
                this.AllUnitLists[ i ] = null;
            }
        }
        this.AllUnitLists = null;
        Configuration.SafelyClear( this.CommandPosts );
        this.CommandPosts = null;
        // This field is only set to null; unlike the collections around it, it gets no clearing
        // call first.
        this.DisplayOnly_AlternateGalaxyLayoutLocationCenters = null;
        Configuration.SafelyClear( this.FgAIBarracks );
        this.FgAIBarracks = null;
        Configuration.SafelyClear( this.FgAICommandShieldingGuardPosts );
        this.FgAICommandShieldingGuardPosts = null;
        Configuration.SafelyClear( this.FgAIWormholes );
        this.FgAIWormholes = null;
        Configuration.SafelyClear( this.FgAlarms );
        this.FgAlarms = null;
        Configuration.SafelyClear( this.FgNonWormholeNonSpecialForcesGuardPosts );
        this.FgNonWormholeNonSpecialForcesGuardPosts = null;
        Configuration.SafelyClear( this.FgCapturablesBad );
        this.FgCapturablesBad = null;
        Configuration.SafelyClear( this.FgCapturablesGood );
        this.FgCapturablesGood = null;
        Configuration.SafelyClear( this.FgColdStorageDangerousUnits );
        this.FgColdStorageDangerousUnits = null;
        Configuration.SafelyClear( this.FgColdStorageExtendedMobileMilitary );
        this.FgColdStorageExtendedMobileMilitary = null;
        Configuration.SafelyClear( this.FgColdStorageUnits );
        this.FgColdStorageUnits = null;
        Configuration.SafelyClear( this.FgOtherResources );
        this.FgOtherResources = null;
        Configuration.SafelyClear( this.FgDevourers );
        this.FgDevourers = null;
        Configuration.SafelyClear( this.FgEnergyCapsules );
        this.FgEnergyCapsules = null;
        Configuration.SafelyClear( this.FgEnergyProducers );
        this.FgEnergyProducers = null;
        Configuration.SafelyClear( this.FgEnergyCollectors );
        this.FgEnergyCollectors = null;
        Configuration.SafelyClear( this.FgMatterConverters );
        this.FgMatterConverters = null;
        Configuration.SafelyClear( this.FgEventFlareCreators );
        this.FgEventFlareCreators = null;
        Configuration.SafelyClear( this.FgFoldouts );
        this.FgFoldouts = null;
        Configuration.SafelyClear( this.FgGravityDrills );
        this.FgGravityDrills = null;
        Configuration.SafelyClear( this.FgHarvesters );
        this.FgHarvesters = null;
        Configuration.SafelyClear( this.FgMetalHarvesters );
        this.FgMetalHarvesters = null;
        Configuration.SafelyClear( this.FgMetalProducers );
        this.FgMetalProducers = null;
        Configuration.SafelyClear( this.FgMiningGolems );
        this.FgMiningGolems = null;
        Configuration.SafelyClear( this.FgOther );
        this.FgOther = null;
        Configuration.SafelyClear( this.FgOtherMoving );
        this.FgOtherMoving = null;
        Configuration.SafelyClear( this.FgPlanetaryCloakers );
        this.FgPlanetaryCloakers = null;
        Configuration.SafelyClear( this.FgPlayerUnits );
        this.FgPlayerUnits = null;
        Configuration.SafelyClear( this.FgRebellingColonies );
        this.FgRebellingColonies = null;
        Configuration.SafelyClear( this.FgResources );
        this.FgResources = null;
        Configuration.SafelyClear( this.FgTraders );
        this.FgTraders = null;
        Configuration.SafelyClear( this.FgWarpGates );
        this.FgWarpGates = null;
        Configuration.SafelyClear( this.FgWarpGatesReinforce );
        this.FgWarpGatesReinforce = null;
        Configuration.SafelyClear( this.FgWarpGatesWave );
        this.FgWarpGatesWave = null;
        Configuration.SafelyClear( this.FgWarpJammers );
        this.FgWarpJammers = null;
        Configuration.SafelyClear( this.FgWormholes );
        this.FgWormholes = null;
        Configuration.SafelyClear( this.FgExperienceGainingUnits );
        this.FgExperienceGainingUnits = null;
        Configuration.SafelyClear( this.FgPerPlanetShipCapUnits );
        this.FgPerPlanetShipCapUnits = null;
        Configuration.SafelyClear( this.FgBugsForBugsprayPurposesUnits );
        this.FgBugsForBugsprayPurposesUnits = null;
        Configuration.SafelyClear( this.FgAITachyonJammers );
        this.FgAITachyonJammers = null;
        Configuration.SafelyClear( this.FgAITractorJammers );
        this.FgAITractorJammers = null;
        Configuration.SafelyClear( this.FgAIGravityJammers );
        this.FgAIGravityJammers = null;
        Configuration.SafelyClear( this.FgAIForcefieldJammers );
        this.FgAIForcefieldJammers = null;
        Configuration.SafelyClear( this.FgAISupplyJammers );
        this.FgAISupplyJammers = null;
        Configuration.SafelyClear( this.FgShowdownDevices );
        this.FgShowdownDevices = null;
        Configuration.SafelyClear( this.FgDesignBackupServers );
        this.FgDesignBackupServers = null;
        Configuration.SafelyClear( this.FgCanBeSabotagedUnits );
        this.FgCanBeSabotagedUnits = null;
        Configuration.SafelyClear( this.FgNomadBeacons );
        this.FgNomadBeacons = null;
        Configuration.SafelyClear( this.FgWarpRelays );
        this.FgWarpRelays = null;
        Configuration.SafelyClear( this.FgExodianBlades );
        this.FgExodianBlades = null;
        Configuration.SafelyClear( this.FgSpireHubs );
        this.FgSpireHubs = null;
        this.firedOnCounter = null;
        Configuration.SafelyClear( this.Flares );
        this.Flares = null;
        // This array is cleared in place through the matching SafelyClearArray overload and,
        // unlike most fields here, is not set to null afterwards.
        this.SafelyClearArray( this.GameSecondOfLastViolentUnitDeathByControllingPlayer );
        this.Image = null;
        Configuration.SafelyClear( this.InboundWaves );
        this.InboundWaves = null;
        // Each intel summary dictionary is emptied through SafelyClearDictionary, which nulls the
        // stored display objects before clearing. The field is then dropped together with its
        // companion list.
        this.SafelyClearDictionary( this.IntelSummaryBottomIndex );
        this.IntelSummaryBottomIndex = null;
        Configuration.SafelyClear( this.IntelSummaryBottomList );
        this.IntelSummaryBottomList = null;
        this.SafelyClearDictionary( this.IntelSummaryTopIndex );
        this.IntelSummaryTopIndex = null;
        Configuration.SafelyClear( this.IntelSummaryTopList );
        this.IntelSummaryTopList = null;
        // Arrays of rollups and counters go through SafelyClearArray, with the overload picked by
        // element type. Rollup arrays have each element torn down and unset, while int arrays are
        // only zeroed.
        this.SafelyClearArray( this.LastKnownControllingPlayers );
        this.LastKnownControllingPlayers = null;
        Configuration.SafelyClear( this.LinkedPlanetIds );
        this.LinkedPlanetIds = null;
        Configuration.SafelyClear( this.LinkedPlanets );
        // Name and notes are dropped outright, since strings have no contents to clear first.
        this.name = null;
        this.Notes = null;
        // Only the reference is dropped here; the station object itself is not torn down by this
        // method.
        this.OrbitalCommandStation = null;
        this.SafelyClearArray( this.PlanetPriorities );
        this.PlanetPriorities = null;
        this.SafelyClearArray( this.PlanetPriorityLastSetBy );
        this.PlanetPriorityLastSetBy = null;
        Configuration.SafelyClear( this.planetSummary );
        this.planetSummary = null;
        this.SafelyClearArray( this.playerIncomingWaveCount );
        this.playerIncomingWaveCount = null;
        Configuration.SafelyClear( this.ClickablePresenceAlertLocaValues );
        this.ClickablePresenceAlertLocaValues = null;
        Configuration.SafelyClear( this.NonClickablePresenceAlertLocaValues );
        this.NonClickablePresenceAlertLocaValues = null;
        this.StartingBonusShipTypeBorderImage = null;
        this.StartingBonusShipTypeImage = null;
        // The per-team and per-player rollups come last. Each rollup's own
        // ClearAllReferencesToTheHeap runs before its slot is unset.
        this.SafelyClearArray( this.TeamUnits );
        this.TeamUnits = null;
        this.SafelyClearArray( this.PlayerUnits );
        this.PlayerUnits = null;
        // This cache is emptied but the field stays set, so code that reads or fills it later,
        // such as GetStandardWaitPoint, still finds a usable object.
        this.tempComputed_GetNonCommandStationWaitPoint.Clear();
    }

    /// <summary>
    /// Tears down each non-null team rollup through its own ClearAllReferencesToTheHeap and then
    /// unsets the slot. A null array or null entries are skipped, and the array keeps its length.
    /// </summary>
    private void SafelyClearArray( PlanetUnitRollup[] Array )
    {
        if ( Array != null )
        {
            for ( int i = 0; i < Array.Length; i++ )
            {
                if ( Array[ i ] != null )
                {
                    Array[ i ].ClearAllReferencesToTheHeap();
                    Array[ i ] = null;
                }
            }
        }
    }

    /// <summary>
    /// Same as the overload above, for the per-player rollup type; the two exist separately because
    /// the element types differ.
    /// </summary>
    private void SafelyClearArray( PlanetUnitHumanRollup[] Array )
    {
        if ( Array != null )
        {
            for ( int i = 0; i < Array.Length; i++ )
            {
                if ( Array[ i ] != null )
                {
                    Array[ i ].ClearAllReferencesToTheHeap();
                    Array[ i ] = null;
                }
            }
        }
    }

    /// <summary>
    /// Nulls every stored value and then empties the dictionary; a null dictionary is ignored.
    /// </summary>
    private void SafelyClearDictionary( Dictionary<ForegroundObjectAnimator, ForegroundObjectAnimatorDisplay> Dictionary )
    {
        if ( Dictionary != null )
        {
            // The keys are copied into an array first, so the dictionary is not written to while
            // its Keys collection is being enumerated.
            ForegroundObjectAnimator[] Keys = new ForegroundObjectAnimator[ Dictionary.Keys.Count ];
            Dictionary.Keys.CopyTo( Keys, 0 );
            for ( int i = 0; i < Keys.Length; i++ )
            {
                Dictionary[ Keys[ i ] ] = null;
            }
            Dictionary.Clear();
        }
    }

    /// <summary>
    /// Zeroes every element in place instead of releasing the array, since int elements hold no
    /// references; a null array is ignored.
    /// </summary>
    private void SafelyClearArray( int[] Array )
    {
        if ( Array != null )
        {
            for ( int i = 0; i < Array.Length; i++ )
            {
                Array[ i ] = 0;
            }
        }
    }
}
