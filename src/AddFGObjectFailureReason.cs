/// <summary>
/// Why a unit could not be placed (Game.AddForegroundObject).
/// </summary>
public enum AddFGObjectFailureReason
{
    /// <summary>
    /// None is 0, the default for the enum, so a reason that was never set reads as no failure.
    /// </summary>
    None,
    /// <summary>
    /// The members after None are kept in alphabetical order and take their values from their
    /// position, so inserting one renumbers every member after it.
    /// </summary>
    AnExoShieldTryingToProtectSomethingThatAlreadyHasAnExoShield,
    AnExoShieldWithNothingToProtect,
    CannotPlaceWhenNotControllingPlayer,
    CannotPlaceWhenNotOnSameTeamAsController,
    CollidedWithWormhole,
    CollisionWithExistingUnit,
    CouldNotFindThingMustBeBuiltOn,
    DisabledShipType,
    FGObjectNumberAlreadyInUse,
    InsufficientEnergyOrShipCap,
    InsufficientShipCap,
    LockedShipType,
    NoNearbyEnergyCapsule,
    NoParentShipForModule,
    NotAllowedToPlaceAdditionalWarpGateAfterGameStart,
    PlanetRemovedFromGame,
    RequiresDisabledExpansion,
    TooFarFromPlanetCenter,
    TriedToPlaceCommandStationOnNonPlanet,
    TriedToPlaceCommandStationWhenOneAlreadyPresent,
    TriedToPlaceHarvesterOnAlreadyHarvestedSpot,
    TriedToPlaceHarvesterTooCloseToGuardPost,
    TriedToPlaceHarvesterTooFarFromResourceSpot,
    TriedToPlaceMoreHarvestersThanResourceSpots,
    TriedToPlaceNonHarvesterTooCloseToResourceSpot,
    UnitDataWasNull,
}
