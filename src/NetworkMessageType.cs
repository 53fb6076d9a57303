/// <summary>
/// The header of every network message and of every line of a save. C_ messages go from the host
/// to the clients, S_ messages from a client to the host. Sent as a byte, so the values must stay
/// below 256, and saves store the number, so new values go at the end.
/// </summary>
public enum NetworkMessageType : byte
{
    //full sync, in the order DoFullSync writes them
    C_ClearEntireGame,
    C_SyncOptions,
    C_SyncPlayer,
    C_SyncPlanet,
    C_SyncLegacyJournalEntry,
    C_SyncJournalEntry,
    C_SyncGalaxyWideStateVariables,
    C_StartSyncForegroundObjects,
    C_SyncSingleForegroundObject,
    C_FinishSyncForegroundObjects,
    C_SyncComplete,
    C_BeginGameFromLobby,
    C_IExpect,

    //host to clients: seats, lobby and chat
    C_ReconnectPlayer,
    C_LobbyGameIsFull,
    C_LobbyPlayerNumberAssigned,
    C_LobbyPlayerUpdate,
    C_LobbyReadinessUpdate,
    C_LobbyMapUpdate,
    C_LobbyGameOptionUpdate,
    C_LobbyPlayerKicked,
    C_GameChat,
    C_PlayerChat,
    C_PlanetControlChangeSuccess,
    C_PlanetBonusShipChangeNotice,
    HideLobby,
    ServerHasHadDesync,
    ServerSentNextTurnData,

    //clients to host
    S_RememberPlayerConnection,
    S_LobbyPlayerUpdate,
    S_LobbyReadinessUpdate,
    S_LobbyChatMessage,
    S_ChatMessage,
    S_PlanetControlChangeRequest,
    S_PlanetBonusShipChangeRequest,
    S_LobbyQueryAllPlanetControl,
    S_LobbyQueryAllData,
    S_ReportPause,
    S_SendingSync,
    S_TurnStarting,
    S_PingServer,
    S_RequestGameSpeedChange,
}
