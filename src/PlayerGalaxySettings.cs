/*
 * Per-player settings at galaxy, planet and control-group scope, plus per-planet alerts, each
 * turned into and back from delimited text. Top-level values are joined by ','; ship designs and
 * planet alerts are nested inside one comma slot as lists joined by '$', and each alert's two
 * values are joined by '%'. Readers take values by fixed position and guard later positions with
 * length checks, so shorter strings leave those fields at their defaults. The difference checks
 * compare the persisted values, and GetCopy copies through a full text round trip. Alerts update
 * their trigger state in per-second logic, which rendering then reads.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Galaxy-wide settings for one player, stored as a 45-slot comma-separated string whose slot order
/// is fixed by SerializeToString and DeserializeFromString together.
/// </summary>
public class PlayerGalaxySettings
{
    public bool PauseAllConstructors;
    public bool IsShipMovementGrouped;
    public bool AllowTeamControlOfShips;
    public int AutoBuildEngineerI;
    public int AutoBuildEngineerII;
    public int AutoBuildEngineerIII;
    public int AutoBuildRebuilder;
    public bool AutoFRDMilitary;
    public bool AutoFRDEngineers;
    public bool AutoFRDRebuilders;
    public bool FRDLimitedTo80000;
    public bool EngineersDoNotAutoAssistAllies;
    public bool EngineersDoNotAutoAssistQueues ;
    public bool MakeFormationOffsetsSticky;
    public bool NoEvadeBehaviorOnFriendlyPlanets;
    public bool MRSRepairedShipsStayAtMRS;
    public bool EngineersPreferNonMilitary;
    public bool SniperFocusFire;
    public bool NonSniperFocusFire;
    public bool NoRallyingToAlliedRallyPost;
    public bool ReclaimedShipsRallyToRallyPost;
    public bool EngineersDoNotAutoAssistLowPowerShips;
    /// <summary>
    /// Nested in slot 22 as a '$'-joined list; after DeserializeFromString it is an empty list
    /// rather than null when that slot is empty or missing.
    /// </summary>
    public List<PlayerShipDesign> ShipDesigns;
    /// <summary>
    /// Keeps 400 when DeserializeFromString gets 28 or fewer slots, because the initializer runs
    /// before any slot is read.
    /// </summary>
    public int EngineersDoNotAutoAssistSelfBuildingProjectsThisLarge = 400;
    public bool NonMilitaryDoesNotRallyToRallyPost;
    public int UseAutoRetreatBehaviorForShipsWithAtLeastThisRange;
    public bool MobileTractorsRally;
    public bool PreventWarheadFRD;
    public bool AllowAllyRebuildersToRebuildMyRemains;
    public bool PreventGalaxyAutoBuildOnAllyPlanets;
    public bool AutoTargetCarriers;
    /// <summary>
    /// Defaults to true, so strings with 34 or fewer slots leave it on rather than off.
    /// </summary>
    public bool MakeMultiPlanetFRDPatrol = true;
    public bool MakeScoutsBrave;
    public bool MakeCloakerStarshipsBrave;
    public bool AutoBuildEnergyCollector;
    public int AutoBuildMatterConverter;
    public int EnergyBufferToMaintain;
    public bool HarvesterAutobuildIgnoresCloakedShips;
    public bool MakeEnclaveStarshipsBrave;
    public bool MakeMobileSpaceDocksBrave;
    public PlayerGalaxySettings()
    {

    }
    /// <summary>
    /// Writes every field at a fixed comma position, and DeserializeFromString reads the same
    /// indexes, so adding or moving a value means changing both at the same index. New values go at
    /// the end so that shorter, older strings still parse through the length guards.
    /// </summary>
    public string SerializeToString()
    {
        StringBuilder builder = new StringBuilder();
        // Slot 0 has no leading comma, so the string holds exactly one fewer comma than slots.
        builder.Append( Configuration.WriteBool(PauseAllConstructors) );
        builder.Append( "," ).Append( Configuration.WriteBool(IsShipMovementGrouped) );
        builder.Append( "," ).Append( Configuration.WriteBool(AllowTeamControlOfShips) );
        builder.Append( "," ).Append( AutoBuildEngineerI );
        builder.Append( "," ).Append( AutoBuildEngineerII );
        builder.Append( "," ).Append( AutoBuildEngineerIII );
        builder.Append( "," ).Append( AutoBuildRebuilder );
        builder.Append( "," ).Append( Configuration.WriteBool(AutoFRDMilitary) );
        builder.Append( "," ).Append( Configuration.WriteBool(AutoFRDEngineers) );
        builder.Append( "," ).Append( Configuration.WriteBool(FRDLimitedTo80000) );
        builder.Append( "," ).Append( Configuration.WriteBool(EngineersDoNotAutoAssistAllies) );
        builder.Append( "," ).Append( Configuration.WriteBool(EngineersDoNotAutoAssistQueues) );
        builder.Append( "," ).Append( Configuration.WriteBool(MakeFormationOffsetsSticky) );
        builder.Append( "," ).Append( Configuration.WriteBool(NoEvadeBehaviorOnFriendlyPlanets) );
        builder.Append( "," ).Append( Configuration.WriteBool(MRSRepairedShipsStayAtMRS) );
        builder.Append( "," ).Append( Configuration.WriteBool(EngineersPreferNonMilitary) );
        // Slot 16 gets a constant false that the reader never reads; it jumps from index 15 to 17,
        // so this slot must stay to keep SniperFocusFire and everything after it at the right
        // index.
        builder.Append( "," ).Append( false );
        builder.Append( "," ).Append( Configuration.WriteBool(SniperFocusFire) );
        builder.Append( "," ).Append( Configuration.WriteBool(NonSniperFocusFire) );
        builder.Append( "," ).Append( Configuration.WriteBool(NoRallyingToAlliedRallyPost) );
        builder.Append( "," ).Append( Configuration.WriteBool(ReclaimedShipsRallyToRallyPost) );
        builder.Append( "," ).Append( Configuration.WriteBool(EngineersDoNotAutoAssistLowPowerShips) );
        // Slot 22 always gets its comma even with no designs, leaving an empty slot that the
        // reader treats as an empty list.
        builder.Append( "," );
        // A null or empty list writes nothing here. Because the whole string is later split on
        // ',', any comma in a serialized design would shift every later index.
        if ( ShipDesigns != null && ShipDesigns.Count > 0 )
        {
            PlayerShipDesign.SerializeListToStringBuilder( ShipDesigns, builder );
        }
        builder.Append( "," ).Append( Configuration.WriteBool(NonMilitaryDoesNotRallyToRallyPost) );
        builder.Append( "," ).Append( UseAutoRetreatBehaviorForShipsWithAtLeastThisRange );
        // Slots 25 to 27 are constant zeros that the reader skips, which keeps
        // EngineersDoNotAutoAssistSelfBuildingProjectsThisLarge at index 28.
        builder.Append( "," ).Append( 0 );
        builder.Append( "," ).Append( 0 );
        builder.Append( "," ).Append( 0 );
        builder.Append( ',' ).Append( EngineersDoNotAutoAssistSelfBuildingProjectsThisLarge );
        // This and the next value go through StringBuilder's bool overload, giving the bool's own
        // text, while most bools here go through Configuration.WriteBool.
        builder.Append( ',' ).Append( MobileTractorsRally );
        builder.Append( ',' ).Append( PreventWarheadFRD );
        builder.Append( ',' ).Append( Configuration.WriteBool( AllowAllyRebuildersToRebuildMyRemains ) );
        builder.Append( ',' ).Append( Configuration.WriteBool( PreventGalaxyAutoBuildOnAllyPlanets ) );
        builder.Append( ',' ).Append( Configuration.WriteBool( AutoTargetCarriers ) );
        builder.Append( ',' ).Append( Configuration.WriteBool( MakeMultiPlanetFRDPatrol ) );
        builder.Append( ',' ).Append( Configuration.WriteBool( MakeScoutsBrave ) );
        builder.Append( ',' ).Append( Configuration.WriteBool( AutoBuildEnergyCollector ) );
        builder.Append( ',' ).Append( AutoBuildMatterConverter );
        builder.Append( ',' ).Append( EnergyBufferToMaintain );
        builder.Append( ',' ).Append( Configuration.WriteBool( MakeCloakerStarshipsBrave ) );
        // Slot 40 is a constant zero; the reader goes from index 39 to 41.
        builder.Append( ',' ).Append( 0 );
        builder.Append( ',' ).Append( Configuration.WriteBool( HarvesterAutobuildIgnoresCloakedShips) );
        builder.Append( ',' ).Append( Configuration.WriteBool( MakeEnclaveStarshipsBrave ) );
        builder.Append( ',' ).Append( Configuration.WriteBool( MakeMobileSpaceDocksBrave ) );
        // AutoFRDRebuilders sits last, at slot 44, even though it is declared near the other FRD
        // flags; its position must stay here to match the reader.
        builder.Append( "," ).Append( Configuration.WriteBool(AutoFRDRebuilders));
        return builder.ToString();
    }
    /// <summary>
    /// Returns true on the first field that differs. It covers every persisted field except
    /// ShipDesigns, so two settings that differ only in designs compare as equal. Other must be
    /// non-null.
    /// </summary>
    public bool GetHasNonShipDesignDifferencesWith( PlayerGalaxySettings Other )
    {
        if ( this.PauseAllConstructors != Other.PauseAllConstructors ) return true;
        if ( this.IsShipMovementGrouped != Other.IsShipMovementGrouped ) return true;
        if ( this.AllowTeamControlOfShips != Other.AllowTeamControlOfShips ) return true;
        if ( this.AutoBuildEngineerI != Other.AutoBuildEngineerI ) return true;
        if ( this.AutoBuildEngineerII != Other.AutoBuildEngineerII ) return true;
        if ( this.AutoBuildEngineerIII != Other.AutoBuildEngineerIII ) return true;
        if ( this.AutoBuildRebuilder != Other.AutoBuildRebuilder ) return true;
        if ( this.AutoFRDMilitary != Other.AutoFRDMilitary ) return true;
        if ( this.AutoFRDEngineers != Other.AutoFRDEngineers ) return true;
        if ( this.AutoFRDRebuilders != Other.AutoFRDRebuilders ) return true;
        if ( this.FRDLimitedTo80000 != Other.FRDLimitedTo80000 ) return true;
        if ( this.EngineersDoNotAutoAssistAllies != Other.EngineersDoNotAutoAssistAllies ) return true;
        if ( this.EngineersDoNotAutoAssistQueues != Other.EngineersDoNotAutoAssistQueues ) return true;
        if ( this.MakeFormationOffsetsSticky != Other.MakeFormationOffsetsSticky ) return true;
        if ( this.NoEvadeBehaviorOnFriendlyPlanets != Other.NoEvadeBehaviorOnFriendlyPlanets ) return true;
        if ( this.MRSRepairedShipsStayAtMRS != Other.MRSRepairedShipsStayAtMRS ) return true;
        if ( this.EngineersPreferNonMilitary != Other.EngineersPreferNonMilitary ) return true;
        if ( this.SniperFocusFire != Other.SniperFocusFire ) return true;
        if ( this.NonSniperFocusFire != Other.NonSniperFocusFire ) return true;
        if ( this.NoRallyingToAlliedRallyPost != Other.NoRallyingToAlliedRallyPost ) return true;
        if ( this.ReclaimedShipsRallyToRallyPost != Other.ReclaimedShipsRallyToRallyPost ) return true;
        if ( this.EngineersDoNotAutoAssistLowPowerShips != Other.EngineersDoNotAutoAssistLowPowerShips ) return true;
        if ( this.NonMilitaryDoesNotRallyToRallyPost != Other.NonMilitaryDoesNotRallyToRallyPost ) return true;
        if ( this.UseAutoRetreatBehaviorForShipsWithAtLeastThisRange != Other.UseAutoRetreatBehaviorForShipsWithAtLeastThisRange ) return true;
        if ( this.EngineersDoNotAutoAssistSelfBuildingProjectsThisLarge != Other.EngineersDoNotAutoAssistSelfBuildingProjectsThisLarge ) return true;
        if ( this.MobileTractorsRally != Other.MobileTractorsRally ) return true;
        if ( this.PreventWarheadFRD != Other.PreventWarheadFRD ) return true;
        if ( this.AllowAllyRebuildersToRebuildMyRemains != Other.AllowAllyRebuildersToRebuildMyRemains ) return true;
        if ( this.PreventGalaxyAutoBuildOnAllyPlanets != Other.PreventGalaxyAutoBuildOnAllyPlanets ) return true;
        if ( this.AutoTargetCarriers != Other.AutoTargetCarriers ) return true;
        if ( this.MakeMultiPlanetFRDPatrol != Other.MakeMultiPlanetFRDPatrol ) return true;
        if ( this.MakeScoutsBrave != Other.MakeScoutsBrave ) return true;
        if ( this.AutoBuildEnergyCollector != Other.AutoBuildEnergyCollector ) return true;
        if ( this.AutoBuildMatterConverter != Other.AutoBuildMatterConverter ) return true;
        if ( this.EnergyBufferToMaintain != Other.EnergyBufferToMaintain ) return true;
        if ( this.MakeCloakerStarshipsBrave != Other.MakeCloakerStarshipsBrave ) return true;
        if ( this.HarvesterAutobuildIgnoresCloakedShips != Other.HarvesterAutobuildIgnoresCloakedShips ) return true;
        if ( this.MakeEnclaveStarshipsBrave != Other.MakeEnclaveStarshipsBrave ) return true;
        if ( this.MakeMobileSpaceDocksBrave != Other.MakeMobileSpaceDocksBrave ) return true;
        return false;
    }
    /// <summary>
    /// Rebuilds settings from the text written by SerializeToString. Slots 0 to 21 are read without
    /// checks, so input with fewer than 22 comma-separated parts throws; each later slot is read
    /// only when the array is long enough. For example, a 30-slot string sets everything up to
    /// MobileTractorsRally, while PreventWarheadFRD stays false and MakeMultiPlanetFRDPatrol stays
    /// true.
    /// </summary>
    public static PlayerGalaxySettings DeserializeFromString(string data)
    {
        PlayerGalaxySettings settings = new PlayerGalaxySettings();
        string[] elements = data.Split( ',' );
        settings.PauseAllConstructors = Configuration.ReadBool(elements[0]);
        settings.IsShipMovementGrouped = Configuration.ReadBool(elements[1]);
        settings.AllowTeamControlOfShips = Configuration.ReadBool( elements[2] );
        settings.AutoBuildEngineerI = Convert.ToInt32( elements[3] );
        settings.AutoBuildEngineerII = Convert.ToInt32( elements[4] );
        settings.AutoBuildEngineerIII = Convert.ToInt32( elements[5] );
        settings.AutoBuildRebuilder = Convert.ToInt32( elements[6] );
        settings.AutoFRDMilitary = Configuration.ReadBool( elements[7] );
        settings.AutoFRDEngineers = Configuration.ReadBool( elements[8] );
        settings.FRDLimitedTo80000 = Configuration.ReadBool( elements[9] );
        settings.EngineersDoNotAutoAssistAllies = Configuration.ReadBool( elements[10] );
        settings.EngineersDoNotAutoAssistQueues = Configuration.ReadBool( elements[11] );
        settings.MakeFormationOffsetsSticky = Configuration.ReadBool(elements[12]);
        settings.NoEvadeBehaviorOnFriendlyPlanets = Configuration.ReadBool( elements[13] );
        settings.MRSRepairedShipsStayAtMRS = Configuration.ReadBool( elements[14] );
        settings.EngineersPreferNonMilitary = Configuration.ReadBool( elements[15] );
        // Index 16 is skipped here because the writer puts a constant there.
        settings.SniperFocusFire = Configuration.ReadBool( elements[17] );
        settings.NonSniperFocusFire = Configuration.ReadBool( elements[18] );
        settings.NoRallyingToAlliedRallyPost = Configuration.ReadBool( elements[19] );
        settings.ReclaimedShipsRallyToRallyPost = Configuration.ReadBool( elements[20] );
        settings.EngineersDoNotAutoAssistLowPowerShips = Configuration.ReadBool( elements[21] );
        // An empty slot 22, written when there were no designs, becomes an empty list instead of
        // going to the design parser.
        if ( elements.Length > 22 && elements[22].Length > 0 )
        {
            settings.ShipDesigns = PlayerShipDesign.DeserializeListFromString( elements[22] ); 
        }
        else
        {
            settings.ShipDesigns = new List<PlayerShipDesign>();
        }
        if ( elements.Length > 23 )
        {
            settings.NonMilitaryDoesNotRallyToRallyPost = Configuration.ReadBool( elements[23] );
        }
        if ( elements.Length > 24 )
        {
            settings.UseAutoRetreatBehaviorForShipsWithAtLeastThisRange = Convert.ToInt32( elements[24] );
        }

        // Indexes 25 to 27 are skipped; they hold the writer's constant zeros.
        if ( elements.Length > 28 )
        {
            settings.EngineersDoNotAutoAssistSelfBuildingProjectsThisLarge = Convert.ToInt32( elements[28] );
        }
        if ( elements.Length > 29 )
        {
            settings.MobileTractorsRally = Configuration.ReadBool( elements[29] );
        }
        if ( elements.Length > 30 )
        {
            settings.PreventWarheadFRD = Configuration.ReadBool( elements[30] );
        }
        // Indexes 31 and 32 are read as a pair, so a string with exactly 32 slots sets neither.
        if ( elements.Length > 32 )
        {
            settings.AllowAllyRebuildersToRebuildMyRemains = Configuration.ReadBool( elements[31] );
            settings.PreventGalaxyAutoBuildOnAllyPlanets = Configuration.ReadBool( elements[32] );
        }
        if (elements.Length > 33)
        {
            settings.AutoTargetCarriers = Configuration.ReadBool(elements[33] );
        }
        if (elements.Length > 34)
        {
            settings.MakeMultiPlanetFRDPatrol = Configuration.ReadBool( elements[34] );
        }
        if ( elements.Length > 35 )
        {
            settings.MakeScoutsBrave = Configuration.ReadBool( elements[35] );
        }
        // Indexes 36 and 37 are read together, guarded by the higher index.
        if ( elements.Length > 37 )
        {
            settings.AutoBuildEnergyCollector = Configuration.ReadBool( elements[36] );
            settings.AutoBuildMatterConverter = Convert.ToInt32( elements[37] );
        }
        if ( elements.Length > 38 )
        {
            settings.EnergyBufferToMaintain = Convert.ToInt32(elements[38]);
        }
        if (elements.Length > 39)
        {
            settings.MakeCloakerStarshipsBrave = Configuration.ReadBool(elements[39]);
        }
        // Index 40 is skipped to match the constant zero the writer puts there.
        if (elements.Length > 41)
        {
            settings.HarvesterAutobuildIgnoresCloakedShips = Configuration.ReadBool(elements[41]);
        }
        if (elements.Length > 42)
        {
            settings.MakeEnclaveStarshipsBrave = Configuration.ReadBool(elements[42]);
        }
        if (elements.Length > 43)
        {
            settings.MakeMobileSpaceDocksBrave = Configuration.ReadBool(elements[43]);
        }
        if (elements.Length > 44)
        {
            settings.AutoFRDRebuilders = Configuration.ReadBool(elements[44]);
        }
        return settings;
    }
    /// <summary>
    /// Copies through a full serialize and parse round trip, so the copy holds freshly parsed
    /// ShipDesigns, and a null ShipDesigns comes back as an empty list. The cost grows with the
    /// size of the design text.
    /// </summary>
    public PlayerGalaxySettings GetCopy()
    {
        return DeserializeFromString( SerializeToString() );
    }
}
/// <summary>
/// Wraps one ModularShipTemplate and handles turning lists of designs into '$'-joined text and
/// back.
/// </summary>
public class PlayerShipDesign
{

    public ModularShipTemplate Design;


    private PlayerShipDesign( ModularShipTemplate Design )
    {
        this.Design = Design;
    }

    /// <summary>
    /// The constructor is private, so instances are made only here or through
    /// DeserializeFromString.
    /// </summary>
    public static PlayerShipDesign Create( ModularShipTemplate Design )
    {
        return new PlayerShipDesign( Design );
    }

    /// <summary>
    /// Passes straight to the template's own serializer, writing into the shared builder with no
    /// delimiter of its own.
    /// </summary>
    public void SerializeToStringBuilder( StringBuilder Builder )
    {
        this.Design.SerializeToStringBuilder( Builder );
    }

    public static PlayerShipDesign DeserializeFromString( string Data )
    {
        return new PlayerShipDesign( ModularShipTemplate.DeserializeFromString( Data ) );
    }

    /// <summary>
    /// Puts '$' only between items, never before or after them, so three designs A, B and C become
    /// "A$B$C" and an empty list writes nothing.
    /// </summary>
    public static void SerializeListToStringBuilder( List<PlayerShipDesign> List, StringBuilder Builder )
    {
        bool isFirst = true;
        for ( int i = 0; i < List.Count; i++ )
        {
            if ( isFirst )
                isFirst = false;
            else
                Builder.Append( "$" );

            List[i].SerializeToStringBuilder( Builder );
        }
    }

    /// <summary>
    /// Splits on '$' and parses each piece as a template. String.Split always returns at least one
    /// element, so the list is always created; an empty input yields one entry parsed from an empty
    /// string, which is why PlayerGalaxySettings calls this only for a non-empty slot.
    /// </summary>
    public static List<PlayerShipDesign> DeserializeListFromString( string Data )
    {
        List<PlayerShipDesign> ToReturn = null;
        string[] elements = Data.Split( '$' );
        for ( int i = 0; i < elements.Length; i++ )
        {
            if ( ToReturn == null )
                ToReturn = new List<PlayerShipDesign>();

            ToReturn.Add( PlayerShipDesign.DeserializeFromString( elements[i] ) );
        }
        return ToReturn;
    }
}
/// <summary>
/// Per-planet overrides for one player: auto-build counts, rally and military thresholds, pathing
/// avoidance and a list of alerts, stored as a 15-slot comma-separated string.
/// </summary>
public class PlayerPlanetSettings
{
    public int AutoBuildEngineerI;
    public int AutoBuildEngineerII;
    public int AutoBuildEngineerIII;
    public int AutoBuildRebuilder;
    public int SuppressRedirectIfLessThanThisManyAlliedMobileMilitary;
    public int SuppressLocalMilitaryBuildQueuesIfMoreThanThisManyAlliedMobileMilitary;
    public bool PlanetSpecificNonMilitaryDoesNotRallyToRallyPost;
    /// <summary>
    /// Has no initializer, so it defaults to 0 here even though the galaxy-level field of the same
    /// name starts at 400.
    /// </summary>
    public int EngineersDoNotAutoAssistSelfBuildingProjectsThisLarge;
    public bool AutoBuildEnergyCollector;
    public int AutoBuildMatterConverter;
    public bool AvoidThisPlanetDuringAutoPathing;
    /// <summary>
    /// May be null; DeserializeFromString leaves it null when the alerts slot is empty or missing.
    /// </summary>
    public List<PlayerPlanetAlert> Alerts;


    public PlayerPlanetSettings()
    {

    }
    /// <summary>
    /// Runs each alert's check in list order. It must run before RenderToAlertsWindowList for the
    /// render to reflect current counts, because rendering only reads the state the check stored.
    /// </summary>
    public void PerformPerGameSecondLogic( Player Player, Planet Planet )
    {
        if ( this.Alerts != null )
        {
            for ( int i = 0; i < this.Alerts.Count; i++ )
            {
                this.Alerts[i].PerformPerGameSecondLogic( Player, Planet );
            }
        }
    }
    /// <summary>
    /// Each alert adds at most one entry to the list, and only if its last check triggered.
    /// </summary>
    public void RenderToAlertsWindowList( List<IncomingWaveInfo> List, Planet Planet )
    {
        if ( this.Alerts != null )
        {
            for ( int i = 0; i < this.Alerts.Count; i++ )
            {
                this.Alerts[i].RenderToAlertsWindowList( List, Planet );
            }
        }
    }

    /// <summary>
    /// Slot order is 0 to 3 auto-build counts, 4 alerts, 5 and 6 thresholds, 7 rally flag, 8 to 10
    /// constant zeros, 11 self-building size, 12 and 13 energy and matter, and 14 avoid-pathing.
    /// The reader uses the same indexes.
    /// </summary>
    public void SerializeToStringBuilder( StringBuilder Builder )
    {
        Builder.Append( this.AutoBuildEngineerI );
        Builder.Append( ',' ).Append( this.AutoBuildEngineerII );
        Builder.Append( ',' ).Append( this.AutoBuildEngineerIII );
        Builder.Append( ',' ).Append( this.AutoBuildRebuilder );
        // The alerts slot always gets its comma, so a null Alerts leaves it empty. Alert text uses
        // '$' and '%', not ',', so it stays within this one slot.
        Builder.Append( ',' );
        if ( this.Alerts != null )
        {
            PlayerPlanetAlert.SerializeListToStringBuilder( this.Alerts, Builder );
        }
        Builder.Append( ',' ).Append( this.SuppressRedirectIfLessThanThisManyAlliedMobileMilitary );
        Builder.Append( ',' ).Append( this.SuppressLocalMilitaryBuildQueuesIfMoreThanThisManyAlliedMobileMilitary );
        Builder.Append( "," ).Append( Configuration.WriteBool( this.PlanetSpecificNonMilitaryDoesNotRallyToRallyPost ) );
        // Slots 8 to 10 are constant zeros that the reader skips, keeping the next value at index
        // 11.
        Builder.Append( "," ).Append( 0 );
        Builder.Append( "," ).Append( 0 );
        Builder.Append( "," ).Append( 0 );
        Builder.Append( "," ).Append( this.EngineersDoNotAutoAssistSelfBuildingProjectsThisLarge );
        Builder.Append( "," ).Append( Configuration.WriteBool( AutoBuildEnergyCollector ) );
        Builder.Append( "," ).Append( AutoBuildMatterConverter );
        // Uses StringBuilder's bool overload, giving the bool's own text, rather than
        // Configuration.WriteBool.
        Builder.Append( "," ).Append( AvoidThisPlanetDuringAutoPathing );
    }

    /// <summary>
    /// Slots 0 to 3 are read without checks, so fewer than four parts throws; the other slots are
    /// read only when the array is long enough and otherwise keep their defaults.
    /// </summary>
    public static PlayerPlanetSettings DeserializeFromString( string Data )
    {
        PlayerPlanetSettings ToReturn = new PlayerPlanetSettings();
        string[] elements = Data.Split( ',' );
        ToReturn.AutoBuildEngineerI = Convert.ToInt32( elements[0] );
        ToReturn.AutoBuildEngineerII = Convert.ToInt32( elements[1] );
        ToReturn.AutoBuildEngineerIII = Convert.ToInt32( elements[2] );
        ToReturn.AutoBuildRebuilder = Convert.ToInt32( elements[3] );
        // An empty alerts slot leaves Alerts null rather than an empty list.
        if ( elements.Length > 4 && elements[4].Length > 0 )
        {
            ToReturn.Alerts = PlayerPlanetAlert.DeserializeListFromString( elements[4] );
        }
        if ( elements.Length > 5 )
        {
            ToReturn.SuppressRedirectIfLessThanThisManyAlliedMobileMilitary = Convert.ToInt32( elements[5] );
        }
        if ( elements.Length > 6 )
        {
            ToReturn.SuppressLocalMilitaryBuildQueuesIfMoreThanThisManyAlliedMobileMilitary = Convert.ToInt32( elements[6] );
        }
        if ( elements.Length > 7 )
        {
            ToReturn.PlanetSpecificNonMilitaryDoesNotRallyToRallyPost = Configuration.ReadBool( elements[7] );
        }
        if ( elements.Length > 11 )
        {
            ToReturn.EngineersDoNotAutoAssistSelfBuildingProjectsThisLarge = Convert.ToInt32( elements[11] );
        }
        // Indexes 12 and 13 are read as a pair, guarded by the higher index.
        if ( elements.Length > 13 )
        {
            ToReturn.AutoBuildEnergyCollector = Configuration.ReadBool( elements[12] );
            ToReturn.AutoBuildMatterConverter = Convert.ToInt32( elements[13] );
        }
        if ( elements.Length > 14 )
        {
            ToReturn.AvoidThisPlanetDuringAutoPathing = Configuration.ReadBool( elements[14] );
        }
        return ToReturn;
    }

    /// <summary>
    /// Compares every persisted value, including alerts: a null list and a non-null list count as
    /// different, and non-null lists must match in length and, item by item in the same order, in
    /// type and threshold.
    /// </summary>
    public bool GetHasNonShipDesignDifferencesWith( PlayerPlanetSettings Other )
    {
        if ( this.AutoBuildEngineerI != Other.AutoBuildEngineerI ) return true;
        if ( this.AutoBuildEngineerII != Other.AutoBuildEngineerII ) return true;
        if ( this.AutoBuildEngineerIII != Other.AutoBuildEngineerIII ) return true;
        if ( this.AutoBuildRebuilder != Other.AutoBuildRebuilder ) return true;
        if ( this.SuppressRedirectIfLessThanThisManyAlliedMobileMilitary != Other.SuppressRedirectIfLessThanThisManyAlliedMobileMilitary ) return true;
        if ( this.SuppressLocalMilitaryBuildQueuesIfMoreThanThisManyAlliedMobileMilitary != Other.SuppressLocalMilitaryBuildQueuesIfMoreThanThisManyAlliedMobileMilitary ) return true;
        if ( this.PlanetSpecificNonMilitaryDoesNotRallyToRallyPost != Other.PlanetSpecificNonMilitaryDoesNotRallyToRallyPost ) return true;
        if ( this.EngineersDoNotAutoAssistSelfBuildingProjectsThisLarge != Other.EngineersDoNotAutoAssistSelfBuildingProjectsThisLarge ) return true;
        if ( this.AutoBuildEnergyCollector != Other.AutoBuildEnergyCollector ) return true;
        if ( this.AutoBuildMatterConverter != Other.AutoBuildMatterConverter ) return true;
        if ( this.AvoidThisPlanetDuringAutoPathing != Other.AvoidThisPlanetDuringAutoPathing ) return true;
        if ( ( this.Alerts == null ) != ( Other.Alerts == null ) ) return true;
        if ( this.Alerts != null )
        {
            if ( this.Alerts.Count != Other.Alerts.Count ) return true;
            for ( int i = 0; i < this.Alerts.Count; i++ )
            {
                if ( this.Alerts[i].GetHasDifferencesWith( Other.Alerts[i] ) ) return true;
            }
        }
        return false;
    }
}
/// <summary>
/// Per-control-group overrides, most of them TernarySetting values stored as their integer values
/// in a 9-slot comma-separated string.
/// </summary>
public class PlayerControlGroupSettings
{
    public TernarySetting AutoFRDMilitary;
    public TernarySetting AutoFRDEngineer;
    public TernarySetting AutoFRDRebuilder;
    public TernarySetting AutoKite;
    public TernarySetting IsShipMovementGrouped;
    public TernarySetting MakeFormationOffsetsSticky;
    public int SuspendBuildingIfMPlusCLessThan;
    public bool BatchAutoExplore;
    public bool BatchAutoScoutPicket;

    public PlayerControlGroupSettings()
    {

    }

    /// <summary>
    /// Write order differs from declaration order: AutoFRDRebuilder goes to slot 6, after
    /// SuspendBuildingIfMPlusCLessThan, and the reader uses the same indexes.
    /// </summary>
    public void SerializeToStringBuilder( StringBuilder Builder )
    {
        Builder.Append( (int)this.AutoFRDMilitary );
        Builder.Append( ',' ).Append((int)this.AutoFRDEngineer );
        Builder.Append( ',' ).Append( (int)this.AutoKite );
        Builder.Append( ',' ).Append( (int)this.IsShipMovementGrouped );
        Builder.Append( ',' ).Append( (int)this.MakeFormationOffsetsSticky );
        Builder.Append( ',' ).Append( this.SuspendBuildingIfMPlusCLessThan );
        Builder.Append( ',' ).Append( (int)this.AutoFRDRebuilder );
        Builder.Append( ',' ).Append( Configuration.WriteBool(this.BatchAutoExplore) );
        Builder.Append( ',' ).Append( Configuration.WriteBool(this.BatchAutoScoutPicket) );
    }

    /// <summary>
    /// Slots 0 to 2 are read without checks. Slots 3 and 4 are read together only when there are
    /// more than 4 parts, and slots 7 and 8 together only when there are more than 8. Anything not
    /// read keeps its default.
    /// </summary>
    public static PlayerControlGroupSettings DeserializeFromString( string Data )
    {
        PlayerControlGroupSettings ToReturn = new PlayerControlGroupSettings();
        string[] elements = Data.Split( ',' );
        // Casting an int to the enum accepts any integer and does not check it against
        // TernarySetting's named members.
        ToReturn.AutoFRDMilitary = (TernarySetting)Convert.ToInt32( elements[0] );
        ToReturn.AutoFRDEngineer = (TernarySetting)Convert.ToInt32( elements[1] );
        ToReturn.AutoKite = (TernarySetting)Convert.ToInt32( elements[2] );
        if ( elements.Length > 4 )
        {
            ToReturn.IsShipMovementGrouped = (TernarySetting)Convert.ToInt32( elements[3] );
            ToReturn.MakeFormationOffsetsSticky = (TernarySetting)Convert.ToInt32( elements[4] );
        }
        if ( elements.Length > 5 )
        {
            ToReturn.SuspendBuildingIfMPlusCLessThan = Convert.ToInt32( elements[5] );
        }
        if ( elements.Length > 6 )
        {
            ToReturn.AutoFRDRebuilder = (TernarySetting)Convert.ToInt32( elements[6] );
        }
        if ( elements.Length > 8 )
        {
            ToReturn.BatchAutoExplore = Configuration.ReadBool( elements[7] );
            ToReturn.BatchAutoScoutPicket = Configuration.ReadBool( elements[8] );
        }
        return ToReturn;
    }

    /// <summary>
    /// Compares all nine persisted fields; Other must be non-null.
    /// </summary>
    public bool GetHasNonShipDesignDifferencesWith( PlayerControlGroupSettings Other )
    {
        if ( this.AutoFRDMilitary != Other.AutoFRDMilitary ) return true;
        if ( this.AutoFRDEngineer != Other.AutoFRDEngineer ) return true;
        if ( this.AutoFRDRebuilder != Other.AutoFRDRebuilder ) return true;
        if ( this.AutoKite != Other.AutoKite ) return true;
        if ( this.IsShipMovementGrouped != Other.IsShipMovementGrouped ) return true;
        if ( this.MakeFormationOffsetsSticky != Other.MakeFormationOffsetsSticky ) return true;
        if ( this.SuspendBuildingIfMPlusCLessThan != Other.SuspendBuildingIfMPlusCLessThan ) return true;
        if ( this.BatchAutoExplore != Other.BatchAutoExplore ) return true;
        if ( this.BatchAutoScoutPicket != Other.BatchAutoScoutPicket ) return true;
        return false;
    }
}
/// <summary>
/// An alert on a planet that fires when a counted number of units reaches the threshold Int1. Only
/// AlertType and Int1 are persisted; the trigger state and last count are rebuilt by the per-second
/// check.
/// </summary>
public class PlayerPlanetAlert
{
    public readonly PlanetAlertType AlertType;
    /// <summary>
    /// Threshold compared with &gt;= against the count, so a value of 0 or less fires on every
    /// check that gets past the visibility and scouting guards.
    /// </summary>
    public int Int1;
    public bool WasTriggeredLastCheck;

    private const int GAME_SECONDS_PER_CHECK = 1;
    /// <summary>
    /// Starts at 0, so the first check runs once GameSecond reaches GAME_SECONDS_PER_CHECK.
    /// </summary>
    private int GameSecondOfLastCheck;

    /// <summary>
    /// Count from the most recent check that got past the guards; rendering prints it.
    /// </summary>
    private int LastCheckTempInt1;

    /// <summary>
    /// Created on the first render and reused after that, cleared before each message.
    /// </summary>
    private ZenmevelCharacterDoubleBuffer messageBuffer;

    private PlayerPlanetAlert( PlanetAlertType AlertType, int Int1 )
    {
        this.AlertType = AlertType;
        this.Int1 = Int1;
    }

    public static PlayerPlanetAlert Create( PlanetAlertType AlertType, int Int1 )
    {
        return new PlayerPlanetAlert( AlertType, Int1 );
    }

    /// <summary>
    /// Throttled to one check per GAME_SECONDS_PER_CHECK: after a check at second 10, a call at 10
    /// returns at once and a call at 11 runs. The trigger flag is reset before the switch, so an
    /// unknown planet, stale scouting or an unhandled alert type all leave the alert off.
    /// </summary>
    public void PerformPerGameSecondLogic( Player Player, Planet Planet )
    {
        if ( Game.Instance.GameSecond - this.GameSecondOfLastCheck < GAME_SECONDS_PER_CHECK ) return;
        this.WasTriggeredLastCheck = false;
        this.GameSecondOfLastCheck = Game.Instance.GameSecond;
        
        switch ( this.AlertType )
        {
            case PlanetAlertType.X_ENEMY_UNITS_PRESENT:
                if (Planet.KnownToHumans() == false) break;
                // Scouting data more than 5 seconds old skips the count; scouted at 100 and
                // checked at 106 gives 6 > 5, so the alert stays off and LastCheckTempInt1 keeps
                // its earlier value.
                if ( Game.Instance.GameSecond - Planet.LastScoutedGameSecond > 5 ) break;
                // Looks up the unit rollup for this player's team; a missing rollup leaves the
                // alert off.
                PlanetUnitRollup rollup = Planet.TeamUnits[global::Player.PlayerToTeam( Player.Number, false )];
                if ( rollup == null ) break;
                int Count = rollup.EnemyUnits.Count;
                // Cold-storage dangerous units are added to the enemies seen; with Int1 = 10, 7
                // enemies plus 4 stored gives 11 >= 10, so the alert fires.
                Count += Planet.FgColdStorageDangerousUnits.Count;
                this.LastCheckTempInt1 = Count;
                if ( Count >= this.Int1 )
                {
                    this.WasTriggeredLastCheck = true;
                }
                break;
            case PlanetAlertType.X_THREAT_UNITS_PRESENT:
                if (Planet.KnownToHumans() == false) break;
                if ( Game.Instance.GameSecond - Planet.LastScoutedGameSecond > 5 ) break;
                // Threat ships and attacking ships are summed; with Int1 = 5, 3 threat plus 2
                // attacking gives 5 and fires.
                int Count2 = Planet.ThreatShipsCountSim + Planet.AttackingShipsCountSim;
                this.LastCheckTempInt1 = Count2;
                if ( Count2 >= this.Int1 )
                {
                    this.WasTriggeredLastCheck = true;
                }
                break;
        }
    }

    /// <summary>
    /// Adds one entry, and only when the last check triggered: the localized prefix, ": ", the
    /// stored count, the localized text for the alert type, then the planet name, filed under
    /// PRESENCE_ALERTS for this planet.
    /// </summary>
    public void RenderToAlertsWindowList( List<IncomingWaveInfo> List, Planet Planet )
    {
        if ( this.WasTriggeredLastCheck == false ) return;
        if ( this.messageBuffer == null ) this.messageBuffer = new ZenmevelCharacterDoubleBuffer();
        this.messageBuffer.Clear();
        switch ( this.AlertType )
        {
            case PlanetAlertType.X_ENEMY_UNITS_PRESENT:
                this.messageBuffer.Add( Language.Current.GetValue( "Alerts_AlertPrefix" ) );
                this.messageBuffer.Add( ": " );
                this.messageBuffer.Add( this.LastCheckTempInt1 );
                this.messageBuffer.Add( ' ' );
                this.messageBuffer.Add( Language.Current.GetValue( "Alerts_EnemyShipsOn" ) );
                this.messageBuffer.Add( ' ' );
                this.messageBuffer.Add( Planet.Name );
                break;
            case PlanetAlertType.X_THREAT_UNITS_PRESENT:
                this.messageBuffer.Add( Language.Current.GetValue("Alerts_AlertPrefix") );
                this.messageBuffer.Add( ": " );
                this.messageBuffer.Add( this.LastCheckTempInt1 );
                this.messageBuffer.Add( ' ' );
                this.messageBuffer.Add( Language.Current.GetValue("Alerts_ThreatUnitsOn") );
                this.messageBuffer.Add( ' ' );
                this.messageBuffer.Add( Planet.Name );
                break;
        }
        List.Add( new IncomingWaveInfo( this.messageBuffer.GetStringAndResetForNextUpdate(), AlertsWindow.PRESENCE_ALERTS, Planet ) );
    }

    /// <summary>
    /// Writes the type's integer value, '%', then Int1; a type with integer value 1 and Int1 = 10
    /// gives "1%10".
    /// </summary>
    public void SerializeToStringBuilder( StringBuilder Builder )
    {
        Builder.Append( (int)this.AlertType ).Append( "%" );
        Builder.Append( this.Int1 );
    }

    /// <summary>
    /// Needs both parts of the '%' pair, otherwise it throws. The new alert starts untriggered with
    /// a last-check second of 0.
    /// </summary>
    public static PlayerPlanetAlert DeserializeFromString( string Data )
    {
        string[] elements = Data.Split( '%' );
        PlayerPlanetAlert ToReturn = new PlayerPlanetAlert( (PlanetAlertType)Convert.ToInt32( elements[0] ), Convert.ToInt32( elements[1] ) );
        return ToReturn;
    }

    /// <summary>
    /// Joins alerts with '$' only between items, so two alerts give text such as "1%10$0%3", and an
    /// empty list writes nothing.
    /// </summary>
    public static void SerializeListToStringBuilder( List<PlayerPlanetAlert> List, StringBuilder Builder )
    {
        bool isFirst = true;
        for ( int i = 0; i < List.Count; i++ )
        {
            if ( isFirst )
                isFirst = false;
            else
                Builder.Append( "$" );

            List[i].SerializeToStringBuilder( Builder );
        }
    }

    /// <summary>
    /// Split always returns at least one element, so the list is always created.
    /// PlayerPlanetSettings calls this only for a non-empty slot, since an empty string would fail
    /// the two-part parse.
    /// </summary>
    public static List<PlayerPlanetAlert> DeserializeListFromString( string Data )
    {
        List<PlayerPlanetAlert> ToReturn = null;
        string[] elements = Data.Split( '$' );
        for ( int i = 0; i < elements.Length; i++ )
        {
            if ( ToReturn == null )
                ToReturn = new List<PlayerPlanetAlert>();

            ToReturn.Add( PlayerPlanetAlert.DeserializeFromString( elements[i] ) );
        }
        return ToReturn;
    }

    /// <summary>
    /// Looks only at the persisted type and threshold and ignores trigger state and the last count,
    /// so a freshly parsed alert equals a running one with the same settings.
    /// </summary>
    public bool GetHasDifferencesWith( PlayerPlanetAlert Other )
    {
        if ( this.AlertType != Other.AlertType ) return true;
        if ( this.Int1 != Other.Int1 ) return true;
        return false;
    }
}
