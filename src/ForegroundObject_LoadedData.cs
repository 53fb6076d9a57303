public partial class ForegroundObject {
    /// <summary>
    /// What a unit's saved text says about other objects, kept as object numbers while loading,
    /// since the objects they point to may not be loaded yet.
    /// </summary>
    public class LoadedForegroundObjectData {
        public Planet LoadedPlanet;
        public int LoadedGuardingObjectNumber = -1;
        public bool LoadedGuardingIsObjectCoordinator;
        public int LoadedObjectToKillNumber = -1;
        public int LoadedObjectToAssistNumber = -1;
        public int LoadedObjectToTransportNumber = -1;
        public int LoadedTargetOfGalaxyWideChaseFGObjectNumber = -1;
        public int[] LoadedTractorBeamObjects;
        public int[] LoadedTransportObjects;
        public UnitCommand[] LoadedUnitCommands;
        /// <summary>
        /// The object number of the module in each attachment point, -1 where there is none.
        /// </summary>
        public int[] LoadingState_ShipAttachmentPointToFGObjectMappings;
    }
}
