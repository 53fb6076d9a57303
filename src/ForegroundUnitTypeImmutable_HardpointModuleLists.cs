using System.Collections.Generic;

public partial class ForegroundUnitTypeImmutable
{
    /// <summary>
    /// Gets a list containing all levelOneHardpointModules produced by a specific ship mark.
    /// </summary>
    public static List<ForegroundObjectType> GetListOfLevel1HardpointModulesForHero(int ShipMark, bool IncludeHumanStuff, bool IncludeZenithStuff, bool IncludeNeinzulStuff, bool IncludeSpireStuff)
    {
        // A fresh list is created on every call, so a caller may add, remove or reorder entries
        // without changing what later calls return. Entries go in family by family, with tiers in
        // ascending order inside each family, so a family's tiers always sit next to each other.
        List<ForegroundObjectType> toReturn = new List<ForegroundObjectType>();
        toReturn.Add(ForegroundObjectType.HeroNeedlerModule);
        toReturn.Add(ForegroundObjectType.HeroNeedlerModuleII);
        if (ShipMark >= 2) toReturn.Add(ForegroundObjectType.HeroNeedlerModuleIII);
        if (ShipMark >= 3) toReturn.Add(ForegroundObjectType.HeroNeedlerModuleIV);
        if (ShipMark >= 4) toReturn.Add(ForegroundObjectType.HeroNeedlerModuleV);

        toReturn.Add(ForegroundObjectType.HeroLaserModule);
        toReturn.Add(ForegroundObjectType.HeroLaserModuleII);
        if (ShipMark >= 2) toReturn.Add(ForegroundObjectType.HeroLaserModuleIII);
        if (ShipMark >= 3) toReturn.Add(ForegroundObjectType.HeroLaserModuleIV);
        if (ShipMark >= 4) toReturn.Add(ForegroundObjectType.HeroLaserModuleV);

        toReturn.Add(ForegroundObjectType.HeroMLRSModule);
        toReturn.Add(ForegroundObjectType.HeroMLRSModuleII);
        if (ShipMark >= 2) toReturn.Add(ForegroundObjectType.HeroMLRSModuleIII);
        if (ShipMark >= 3) toReturn.Add(ForegroundObjectType.HeroMLRSModuleIV);
        if (ShipMark >= 4) toReturn.Add(ForegroundObjectType.HeroMLRSModuleV);

        // Families from here on are gated by the flags. Because the flags are joined with ||
        // inside one check, setting both Human and Zenith still adds Flak exactly once, never
        // twice.
        if (IncludeHumanStuff||IncludeZenithStuff)
        {
            toReturn.Add(ForegroundObjectType.HeroFlakModule);
            toReturn.Add(ForegroundObjectType.HeroFlakModuleII);
            if (ShipMark >= 2) toReturn.Add(ForegroundObjectType.HeroFlakModuleIII);
            if (ShipMark >= 3) toReturn.Add(ForegroundObjectType.HeroFlakModuleIV);
            if (ShipMark >= 4) toReturn.Add(ForegroundObjectType.HeroFlakModuleV);
        }

        // Acid Jet needs Zenith or Neinzul; Human or Spire alone does not bring it in.
        if (IncludeZenithStuff||IncludeNeinzulStuff)
        {
            toReturn.Add(ForegroundObjectType.HeroAcidJetModule);
            toReturn.Add(ForegroundObjectType.HeroAcidJetModuleII);
            if (ShipMark >= 2) toReturn.Add(ForegroundObjectType.HeroAcidJetModuleIII);
            if (ShipMark >= 3) toReturn.Add(ForegroundObjectType.HeroAcidJetModuleIV);
            if (ShipMark >= 4) toReturn.Add(ForegroundObjectType.HeroAcidJetModuleV);
        }

        // Impulse Reaction and the Polarizer block below test the same pair of flags, so they are
        // present or absent together, with all Impulse Reaction tiers ahead of all Polarizer
        // tiers.
        if (IncludeZenithStuff||IncludeSpireStuff)
        {
            toReturn.Add(ForegroundObjectType.HeroImpulseReactionModule);
            toReturn.Add(ForegroundObjectType.HeroImpulseReactionModuleII);
            if (ShipMark >= 2) toReturn.Add(ForegroundObjectType.HeroImpulseReactionModuleIII);
            if (ShipMark >= 3) toReturn.Add(ForegroundObjectType.HeroImpulseReactionModuleIV);
            if (ShipMark >= 4) toReturn.Add(ForegroundObjectType.HeroImpulseReactionModuleV);
        }

        if (IncludeZenithStuff||IncludeSpireStuff)
        {
            toReturn.Add(ForegroundObjectType.HeroPolarizerModule);
            toReturn.Add(ForegroundObjectType.HeroPolarizerModuleII);
            if (ShipMark >= 2) toReturn.Add(ForegroundObjectType.HeroPolarizerModuleIII);
            if (ShipMark >= 3) toReturn.Add(ForegroundObjectType.HeroPolarizerModuleIV);
            if (ShipMark >= 4) toReturn.Add(ForegroundObjectType.HeroPolarizerModuleV);
        }

        // Paralyzer uses the same Human-or-Zenith pair as Flak but sits later in the list, after
        // the families linked to Spire.
        if (IncludeZenithStuff||IncludeHumanStuff)
        {
            toReturn.Add(ForegroundObjectType.HeroParalyzerModule);
            toReturn.Add(ForegroundObjectType.HeroParalyzerModuleII);
            if (ShipMark >= 2) toReturn.Add(ForegroundObjectType.HeroParalyzerModuleIII);
            if (ShipMark >= 3) toReturn.Add(ForegroundObjectType.HeroParalyzerModuleIV);
            if (ShipMark >= 4) toReturn.Add(ForegroundObjectType.HeroParalyzerModuleV);
        }

        // Nanosubverter and Doom Accelerator share the Neinzul-or-Human test, with Insanity
        // Inducer between them. With only Human set they sit back to back; with Neinzul set, the
        // Insanity Inducer tiers separate them.
        if (IncludeNeinzulStuff||IncludeHumanStuff)
        {
            toReturn.Add(ForegroundObjectType.HeroNanosubverterModule);
            toReturn.Add(ForegroundObjectType.HeroNanosubverterModuleII);
            if (ShipMark >= 2) toReturn.Add(ForegroundObjectType.HeroNanosubverterModuleIII);
            if (ShipMark >= 3) toReturn.Add(ForegroundObjectType.HeroNanosubverterModuleIV);
            if (ShipMark >= 4) toReturn.Add(ForegroundObjectType.HeroNanosubverterModuleV);
        }

        // Insanity Inducer is the only family in this method tied to a single flag, so it appears
        // only when Neinzul is set.
        if (IncludeNeinzulStuff)
        {
            toReturn.Add(ForegroundObjectType.HeroInsanityInducerModule);
            toReturn.Add(ForegroundObjectType.HeroInsanityInducerModuleII);
            if (ShipMark >= 2) toReturn.Add(ForegroundObjectType.HeroInsanityInducerModuleIII);
            if (ShipMark >= 3) toReturn.Add(ForegroundObjectType.HeroInsanityInducerModuleIV);
            if (ShipMark >= 4) toReturn.Add(ForegroundObjectType.HeroInsanityInducerModuleV);
        }

        if (IncludeNeinzulStuff||IncludeHumanStuff)
        {
            toReturn.Add(ForegroundObjectType.HeroDoomAcceleratorModule);
            toReturn.Add(ForegroundObjectType.HeroDoomAcceleratorModuleII);
            if (ShipMark >= 2) toReturn.Add(ForegroundObjectType.HeroDoomAcceleratorModuleIII);
            if (ShipMark >= 3) toReturn.Add(ForegroundObjectType.HeroDoomAcceleratorModuleIV);
            if (ShipMark >= 4) toReturn.Add(ForegroundObjectType.HeroDoomAcceleratorModuleV);
        }

        // Translocator needs Neinzul or Spire.
        if (IncludeNeinzulStuff||IncludeSpireStuff)
        {
            toReturn.Add(ForegroundObjectType.HeroTranslocatorModule);
            toReturn.Add(ForegroundObjectType.HeroTranslocatorModuleII);
            if (ShipMark >= 2) toReturn.Add(ForegroundObjectType.HeroTranslocatorModuleIII);
            if (ShipMark >= 3) toReturn.Add(ForegroundObjectType.HeroTranslocatorModuleIV);
            if (ShipMark >= 4) toReturn.Add(ForegroundObjectType.HeroTranslocatorModuleV);
        }

        // Rail Cannon closes the list. With every flag true and ShipMark 4, all thirteen families
        // contribute five tiers each, giving 65 entries.
        if (IncludeSpireStuff||IncludeHumanStuff)
        {
            toReturn.Add(ForegroundObjectType.HeroRailCannonModule);
            toReturn.Add(ForegroundObjectType.HeroRailCannonModuleII);
            if (ShipMark >= 2) toReturn.Add(ForegroundObjectType.HeroRailCannonModuleIII);
            if (ShipMark >= 3) toReturn.Add(ForegroundObjectType.HeroRailCannonModuleIV);
            if (ShipMark >= 4) toReturn.Add(ForegroundObjectType.HeroRailCannonModuleV);
        }

        // The length is the number of included families times the tiers the mark unlocks: 2 at
        // mark 1 or below, then 3, 4 and 5 for marks 2, 3 and 4.
        return toReturn;
    }

    /// <summary>
    /// Builds the second hero hardpoint level with the same tier thresholds and flag gating as the
    /// first level. Shield is the only family here that ignores the flags. A call with all flags
    /// false therefore returns just Shield tiers: two at mark 1 and five at mark 4.
    /// </summary>
    public static List<ForegroundObjectType> GetListOfLevel2HardpointModulesForHero(int ShipMark, bool IncludeHumanStuff, bool IncludeZenithStuff, bool IncludeNeinzulStuff, bool IncludeSpireStuff)
    {
        List<ForegroundObjectType> toReturn = new List<ForegroundObjectType>();

        toReturn.Add(ForegroundObjectType.HeroShieldModule);
        toReturn.Add(ForegroundObjectType.HeroShieldModuleII);
        if (ShipMark >= 2) toReturn.Add(ForegroundObjectType.HeroShieldModuleIII);
        if (ShipMark >= 3) toReturn.Add(ForegroundObjectType.HeroShieldModuleIV);
        if (ShipMark >= 4) toReturn.Add(ForegroundObjectType.HeroShieldModuleV);

        // Missile needs Human, Neinzul or Zenith, so a call with only Spire set leaves it out.
        if (IncludeHumanStuff||IncludeNeinzulStuff||IncludeZenithStuff)
        {
            toReturn.Add(ForegroundObjectType.HeroMissileModule);
            toReturn.Add(ForegroundObjectType.HeroMissileModuleII);
            if (ShipMark >= 2) toReturn.Add(ForegroundObjectType.HeroMissileModuleIII);
            if (ShipMark >= 3) toReturn.Add(ForegroundObjectType.HeroMissileModuleIV);
            if (ShipMark >= 4) toReturn.Add(ForegroundObjectType.HeroMissileModuleV);
        }

        // Heavy Beam is the only family in this method gated on Human alone.
        if (IncludeHumanStuff)
        {
            toReturn.Add(ForegroundObjectType.HeroHeavyBeamModule);
            toReturn.Add(ForegroundObjectType.HeroHeavyBeamModuleII);
            if (ShipMark >= 2) toReturn.Add(ForegroundObjectType.HeroHeavyBeamModuleIII);
            if (ShipMark >= 3) toReturn.Add(ForegroundObjectType.HeroHeavyBeamModuleIV);
            if (ShipMark >= 4) toReturn.Add(ForegroundObjectType.HeroHeavyBeamModuleV);
        }

        // One check guards all three bay families, so Bomber, Slicer and Interceptor bays are
        // either all present or all absent. When present they always follow each other in that
        // order.
        if (IncludeHumanStuff||IncludeNeinzulStuff||IncludeZenithStuff)
        {
            toReturn.Add(ForegroundObjectType.HeroBomberBayModule);
            toReturn.Add(ForegroundObjectType.HeroBomberBayModuleII);
            if (ShipMark >= 2) toReturn.Add(ForegroundObjectType.HeroBomberBayModuleIII);
            if (ShipMark >= 3) toReturn.Add(ForegroundObjectType.HeroBomberBayModuleIV);
            if (ShipMark >= 4) toReturn.Add(ForegroundObjectType.HeroBomberBayModuleV);

            toReturn.Add(ForegroundObjectType.HeroSlicerBayModule);
            toReturn.Add(ForegroundObjectType.HeroSlicerBayModuleII);
            if (ShipMark >= 2) toReturn.Add(ForegroundObjectType.HeroSlicerBayModuleIII);
            if (ShipMark >= 3) toReturn.Add(ForegroundObjectType.HeroSlicerBayModuleIV);
            if (ShipMark >= 4) toReturn.Add(ForegroundObjectType.HeroSlicerBayModuleV);

            toReturn.Add(ForegroundObjectType.HeroInterceptorBayModule);
            toReturn.Add(ForegroundObjectType.HeroInterceptorBayModuleII);
            if (ShipMark >= 2) toReturn.Add(ForegroundObjectType.HeroInterceptorBayModuleIII);
            if (ShipMark >= 3) toReturn.Add(ForegroundObjectType.HeroInterceptorBayModuleIV);
            if (ShipMark >= 4) toReturn.Add(ForegroundObjectType.HeroInterceptorBayModuleV);
        }

        // Heat Beam depends on Zenith alone.
        if(IncludeZenithStuff)
        {
            toReturn.Add(ForegroundObjectType.HeroHeatBeamModule);
            toReturn.Add(ForegroundObjectType.HeroHeatBeamModuleII);
            if (ShipMark >= 2) toReturn.Add(ForegroundObjectType.HeroHeatBeamModuleIII);
            if (ShipMark >= 3) toReturn.Add(ForegroundObjectType.HeroHeatBeamModuleIV);
            if (ShipMark >= 4) toReturn.Add(ForegroundObjectType.HeroHeatBeamModuleV);
        }

        // Photon Lance and Plasma Siege Cannon both need only Spire, but they are added in
        // separate blocks with Rail Cluster between them. With Spire alone at ShipMark 2, the list
        // holds Shield, Photon Lance, Rail Cluster and Plasma Siege Cannon, three tiers each, for
        // 12 entries.
        if (IncludeSpireStuff)
        {
            toReturn.Add(ForegroundObjectType.HeroPhotonLanceModule);
            toReturn.Add(ForegroundObjectType.HeroPhotonLanceModuleII);
            if (ShipMark >= 2) toReturn.Add(ForegroundObjectType.HeroPhotonLanceModuleIII);
            if (ShipMark >= 3) toReturn.Add(ForegroundObjectType.HeroPhotonLanceModuleIV);
            if (ShipMark >= 4) toReturn.Add(ForegroundObjectType.HeroPhotonLanceModuleV);
        }

        // Rail Cluster accepts Spire or Zenith, so it appears in both a Spire-only list and a
        // Zenith-only list.
        if (IncludeSpireStuff||IncludeZenithStuff)
        {
            toReturn.Add(ForegroundObjectType.HeroRailClusterModule);
            toReturn.Add(ForegroundObjectType.HeroRailClusterModuleII);
            if (ShipMark >= 2) toReturn.Add(ForegroundObjectType.HeroRailClusterModuleIII);
            if (ShipMark >= 3) toReturn.Add(ForegroundObjectType.HeroRailClusterModuleIV);
            if (ShipMark >= 4) toReturn.Add(ForegroundObjectType.HeroRailClusterModuleV);
        }

        if (IncludeSpireStuff)
        {
            toReturn.Add(ForegroundObjectType.HeroPlasmaSiegeCannonModule);
            toReturn.Add(ForegroundObjectType.HeroPlasmaSiegeCannonModuleII);
            if (ShipMark >= 2) toReturn.Add(ForegroundObjectType.HeroPlasmaSiegeCannonModuleIII);
            if (ShipMark >= 3) toReturn.Add(ForegroundObjectType.HeroPlasmaSiegeCannonModuleIV);
            if (ShipMark >= 4) toReturn.Add(ForegroundObjectType.HeroPlasmaSiegeCannonModuleV);
        }
        

        return toReturn;
    }

    /// <summary>
    /// Gets a list containing all levelOneHardpointModules produced by a specific ship mark.
    /// </summary>
    public static List<ForegroundObjectType> GetListOfLevel1HardpointModulesForCorvette(int ShipMark)
    {
        // Corvette lists take no flags, so the result depends on the mark alone: Laser, then Rail
        // Cannon, each with the same tier thresholds as the hero lists. ShipMark 1 gives four
        // entries and ShipMark 4 gives ten.
        List<ForegroundObjectType> toReturn = new List<ForegroundObjectType>();
        toReturn.Add(ForegroundObjectType.CorvetteLaserModule);
        toReturn.Add(ForegroundObjectType.CorvetteLaserModuleII);
        if (ShipMark >= 2) toReturn.Add(ForegroundObjectType.CorvetteLaserModuleIII);
        if (ShipMark >= 3) toReturn.Add(ForegroundObjectType.CorvetteLaserModuleIV);
        if (ShipMark >= 4) toReturn.Add(ForegroundObjectType.CorvetteLaserModuleV);

        toReturn.Add(ForegroundObjectType.CorvetteRailCannonModule);
        toReturn.Add(ForegroundObjectType.CorvetteRailCannonModuleII);
        if (ShipMark >= 2) toReturn.Add(ForegroundObjectType.CorvetteRailCannonModuleIII);
        if (ShipMark >= 3) toReturn.Add(ForegroundObjectType.CorvetteRailCannonModuleIV);
        if (ShipMark >= 4) toReturn.Add(ForegroundObjectType.CorvetteRailCannonModuleV);

        return toReturn;
    }

    /// <summary>
    /// Builds the second corvette level from Shield, Heavy Beam and Plasma Siege Cannon, added in
    /// that order and limited only by the mark checks. ShipMark 3 gives four tiers of each, for 12
    /// entries.
    /// </summary>
    public static List<ForegroundObjectType> GetListOfLevel2HardpointModulesForCorvette(int ShipMark)
    {
        List<ForegroundObjectType> toReturn = new List<ForegroundObjectType>();
        toReturn.Add(ForegroundObjectType.CorvetteShieldModule);
        toReturn.Add(ForegroundObjectType.CorvetteShieldModuleII);
        if (ShipMark >= 2) toReturn.Add(ForegroundObjectType.CorvetteShieldModuleIII);
        if (ShipMark >= 3) toReturn.Add(ForegroundObjectType.CorvetteShieldModuleIV);
        if (ShipMark >= 4) toReturn.Add(ForegroundObjectType.CorvetteShieldModuleV);

        toReturn.Add(ForegroundObjectType.CorvetteHeavyBeamModule);
        toReturn.Add(ForegroundObjectType.CorvetteHeavyBeamModuleII);
        if (ShipMark >= 2) toReturn.Add(ForegroundObjectType.CorvetteHeavyBeamModuleIII);
        if (ShipMark >= 3) toReturn.Add(ForegroundObjectType.CorvetteHeavyBeamModuleIV);
        if (ShipMark >= 4) toReturn.Add(ForegroundObjectType.CorvetteHeavyBeamModuleV);

        toReturn.Add(ForegroundObjectType.CorvettePlasmaSiegeCannonModule);
        toReturn.Add(ForegroundObjectType.CorvettePlasmaSiegeCannonModuleII);
        if (ShipMark >= 2) toReturn.Add(ForegroundObjectType.CorvettePlasmaSiegeCannonModuleIII);
        if (ShipMark >= 3) toReturn.Add(ForegroundObjectType.CorvettePlasmaSiegeCannonModuleIV);
        if (ShipMark >= 4) toReturn.Add(ForegroundObjectType.CorvettePlasmaSiegeCannonModuleV);

        return toReturn;
    }

    /// <summary>
    /// Gets a list containing all levelOneHardpointOptions produced by a specific ship mark.
    /// </summary>
    public static List<ForegroundObjectType> GetListOfLevel1HardpointOptionsForFortress(int ShipMark, bool IncludeHumanStuff, bool IncludeZenithStuff, bool IncludeNeinzulStuff, bool IncludeSpireStuff)
    {
        // Fortress lists follow the hero families and flag gating but stop at three tiers. Every
        // family adds I, II and III together with no mark check. With all flags false the result
        // holds nine entries: three tiers each of Needler, Laser and MLRS.
        List<ForegroundObjectType> toReturn = new List<ForegroundObjectType>();
        toReturn.Add(ForegroundObjectType.FortressNeedlerModule);
        toReturn.Add(ForegroundObjectType.FortressNeedlerModuleII);
        toReturn.Add(ForegroundObjectType.FortressNeedlerModuleIII);

        toReturn.Add(ForegroundObjectType.FortressLaserModule);
        toReturn.Add(ForegroundObjectType.FortressLaserModuleII);
        toReturn.Add(ForegroundObjectType.FortressLaserModuleIII);

        toReturn.Add(ForegroundObjectType.FortressMLRSModule);
        toReturn.Add(ForegroundObjectType.FortressMLRSModuleII);
        toReturn.Add(ForegroundObjectType.FortressMLRSModuleIII);

        // Unlike the hero lists, Missile is offered on the first fortress level, gated on Human,
        // Zenith or Neinzul, and it does not appear on the second fortress level.
        if (IncludeHumanStuff||IncludeZenithStuff||IncludeNeinzulStuff)
        {
            toReturn.Add(ForegroundObjectType.FortressMissileModule);
            toReturn.Add(ForegroundObjectType.FortressMissileModuleII);
            toReturn.Add(ForegroundObjectType.FortressMissileModuleIII);
        }

        if (IncludeHumanStuff||IncludeZenithStuff)
        {
            toReturn.Add(ForegroundObjectType.FortressFlakModule);
            toReturn.Add(ForegroundObjectType.FortressFlakModuleII);
            toReturn.Add(ForegroundObjectType.FortressFlakModuleIII);
        }

        if (IncludeZenithStuff||IncludeNeinzulStuff)
        {
            toReturn.Add(ForegroundObjectType.FortressAcidJetModule);
            toReturn.Add(ForegroundObjectType.FortressAcidJetModuleII);
            toReturn.Add(ForegroundObjectType.FortressAcidJetModuleIII);
        }

        if (IncludeZenithStuff||IncludeSpireStuff)
        {
            toReturn.Add(ForegroundObjectType.FortressImpulseReactionModule);
            toReturn.Add(ForegroundObjectType.FortressImpulseReactionModuleII);
            toReturn.Add(ForegroundObjectType.FortressImpulseReactionModuleIII);
        }

        if (IncludeZenithStuff||IncludeSpireStuff)
        {
            toReturn.Add(ForegroundObjectType.FortressPolarizerModule);
            toReturn.Add(ForegroundObjectType.FortressPolarizerModuleII);
            toReturn.Add(ForegroundObjectType.FortressPolarizerModuleIII);
        }

        if (IncludeZenithStuff||IncludeHumanStuff)
        {
            toReturn.Add(ForegroundObjectType.FortressParalyzerModule);
            toReturn.Add(ForegroundObjectType.FortressParalyzerModuleII);
            toReturn.Add(ForegroundObjectType.FortressParalyzerModuleIII);
        }

        if (IncludeNeinzulStuff||IncludeHumanStuff)
        {
            toReturn.Add(ForegroundObjectType.FortressNanosubverterModule);
            toReturn.Add(ForegroundObjectType.FortressNanosubverterModuleII);
            toReturn.Add(ForegroundObjectType.FortressNanosubverterModuleIII);
        }

        // Insanity Inducer again depends on Neinzul alone.
        if (IncludeNeinzulStuff)
        {
            toReturn.Add(ForegroundObjectType.FortressInsanityInducerModule);
            toReturn.Add(ForegroundObjectType.FortressInsanityInducerModuleII);
            toReturn.Add(ForegroundObjectType.FortressInsanityInducerModuleIII);
        }

        if (IncludeNeinzulStuff||IncludeHumanStuff)
        {
            toReturn.Add(ForegroundObjectType.FortressDoomAcceleratorModule);
            toReturn.Add(ForegroundObjectType.FortressDoomAcceleratorModuleII);
            toReturn.Add(ForegroundObjectType.FortressDoomAcceleratorModuleIII);
        }

        if (IncludeNeinzulStuff||IncludeSpireStuff)
        {
            toReturn.Add(ForegroundObjectType.FortressTranslocatorModule);
            toReturn.Add(ForegroundObjectType.FortressTranslocatorModuleII);
            toReturn.Add(ForegroundObjectType.FortressTranslocatorModuleIII);
        }

        // With all four flags true, fourteen families contribute three tiers each, for 42 entries.
        if (IncludeSpireStuff||IncludeHumanStuff)
        {
            toReturn.Add(ForegroundObjectType.FortressRailCannonModule);
            toReturn.Add(ForegroundObjectType.FortressRailCannonModuleII);
            toReturn.Add(ForegroundObjectType.FortressRailCannonModuleIII);
        }

        return toReturn;
    }

    /// <summary>
    /// Builds the second fortress level from the hero second-level families minus Missile, each
    /// added as a fixed three-tier group. Shield is always added, so the list holds at least three
    /// entries.
    /// </summary>
    public static List<ForegroundObjectType> GetListOfLevel2HardpointOptionsForFortress(int ShipMark, bool IncludeHumanStuff, bool IncludeZenithStuff, bool IncludeNeinzulStuff, bool IncludeSpireStuff)
    {
        List<ForegroundObjectType> toReturn = new List<ForegroundObjectType>();

        toReturn.Add(ForegroundObjectType.FortressShieldModule);
        toReturn.Add(ForegroundObjectType.FortressShieldModuleII);
        toReturn.Add(ForegroundObjectType.FortressShieldModuleIII);

        // Heavy Beam is gated on Human alone, as in the hero list.
        if (IncludeHumanStuff)
        {
            toReturn.Add(ForegroundObjectType.FortressHeavyBeamModule);
            toReturn.Add(ForegroundObjectType.FortressHeavyBeamModuleII);
            toReturn.Add(ForegroundObjectType.FortressHeavyBeamModuleIII);
        }

        // The three bay families share one check and stay together in Bomber, Slicer, Interceptor
        // order. With Zenith alone, the list holds Shield, the three bays, Heat Beam and Rail
        // Cluster: six families times three tiers, for 18 entries.
        if (IncludeHumanStuff||IncludeNeinzulStuff||IncludeZenithStuff)
        {
            toReturn.Add(ForegroundObjectType.FortressBomberBayModule);
            toReturn.Add(ForegroundObjectType.FortressBomberBayModuleII);
            toReturn.Add(ForegroundObjectType.FortressBomberBayModuleIII);

            toReturn.Add(ForegroundObjectType.FortressSlicerBayModule);
            toReturn.Add(ForegroundObjectType.FortressSlicerBayModuleII);
            toReturn.Add(ForegroundObjectType.FortressSlicerBayModuleIII);

            toReturn.Add(ForegroundObjectType.FortressInterceptorBayModule);
            toReturn.Add(ForegroundObjectType.FortressInterceptorBayModuleII);
            toReturn.Add(ForegroundObjectType.FortressInterceptorBayModuleIII);
        }

        if(IncludeZenithStuff)
        {
            toReturn.Add(ForegroundObjectType.FortressHeatBeamModule);
            toReturn.Add(ForegroundObjectType.FortressHeatBeamModuleII);
            toReturn.Add(ForegroundObjectType.FortressHeatBeamModuleIII);
        }

        if (IncludeSpireStuff)
        {
            toReturn.Add(ForegroundObjectType.FortressPhotonLanceModule);
            toReturn.Add(ForegroundObjectType.FortressPhotonLanceModuleII);
            toReturn.Add(ForegroundObjectType.FortressPhotonLanceModuleIII);
        }

        // Rail Cluster accepts Spire or Zenith, while Photon Lance above and Plasma Siege Cannon
        // below accept only Spire.
        if (IncludeSpireStuff||IncludeZenithStuff)
        {
            toReturn.Add(ForegroundObjectType.FortressRailClusterModule);
            toReturn.Add(ForegroundObjectType.FortressRailClusterModuleII);
            toReturn.Add(ForegroundObjectType.FortressRailClusterModuleIII);
        }

        if (IncludeSpireStuff)
        {
            toReturn.Add(ForegroundObjectType.FortressPlasmaSiegeCannonModule);
            toReturn.Add(ForegroundObjectType.FortressPlasmaSiegeCannonModuleII);
            toReturn.Add(ForegroundObjectType.FortressPlasmaSiegeCannonModuleIII);
        }
        

        return toReturn;
    }

    /// <summary>
    /// Returns the fixed set of five protector modules in a new list. There are no tiers and no
    /// parameters, so every call yields the same five entries in the same order.
    /// </summary>
    public static List<ForegroundObjectType> GetListOfModulesForProtectorStarship()
    {
        List<ForegroundObjectType> toReturn = new List<ForegroundObjectType>();
        toReturn.Add(ForegroundObjectType.ProtectorForcefieldModule);
        toReturn.Add(ForegroundObjectType.ProtectorCounterMissileModule);
        toReturn.Add(ForegroundObjectType.ProtectorCounterLaserModule);
        toReturn.Add(ForegroundObjectType.ProtectorCounterShellModule);
        toReturn.Add(ForegroundObjectType.ProtectorCounterEnergyShotModule);
        return toReturn;
    }

}
