/// <summary>
/// A technology that can be researched. The value indexes the tech tables of DatabaseContent (Length
/// slots) and is written to save files. Loops over real techs start at UnlockSensor.
/// </summary>
public enum TechType
{
    None = 0,
    UnlockSensor = 1,
    UnlockEngineerDroneII,
    UnlockEngineerDroneIII,
    UnlockHeroAcidJetModule,
    UnlockHeroBomberBayModule,
    UnlockHeroDoomAcceleratorModule,
    UnlockHeroFlakModule,
    UnlockHeroHeatBeamModule,
    UnlockHeroHeavyBeamModule,
    UnlockHeroHumanBattleship,
    UnlockHeroHumanCruiser,
    UnlockHeroHumanDestroyer,
    UnlockHeroImpulseReactionModule,
    UnlockHeroInsanityInducerModule,
    UnlockHeroInterceptorBayModule,
    UnlockHeroNanosubverterModule,
    UnlockHeroNeinzulBattleship,
    UnlockHeroNeinzulCruiser,
    UnlockHeroNeinzulDestroyer,
    UnlockHeroNeinzulFrigate,
    UnlockHeroParalyzerModule,
    UnlockHeroPhotonLanceModule,
    UnlockHeroPlasmaSiegeCannonModule,
    UnlockHeroPolarizerModule,
    UnlockHeroRailCannonModule,
    UnlockHeroRailClusterModule,
    UnlockHeroSlicerBayModule,
    UnlockHeroSpireBattleship,
    UnlockHeroSpireCruiser,
    UnlockHeroSpireDestroyer,
    UnlockHeroSpireFrigate,
    UnlockHeroTranslocatorModule,
    UnlockHeroZenithBattleship,
    UnlockHeroZenithCruiser,
    UnlockHeroZenithDestroyer,
    UnlockHeroZenithFrigate,
    UnlockMetalHarvesterII,
    UnlockMetalHarvesterIII,
    UnlockModularNeinzulFortress,
    UnlockModularSpireFortress,
    UnlockModularZenithFortress,
    UnlockProjectedShadowAttackBooster,
    UnlockProjectedShadowDecoy,
    UnlockProjectedShadowTachyonPulseEmitter,

    // The category the science lab's tech menu opens: every tech that costs knowledge.
    Research,

    // Table size; also the "not set" marker of ForegroundUnitTypeImmutable.DropsOnDeath.
    Length,
}
