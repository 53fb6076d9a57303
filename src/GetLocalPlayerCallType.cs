/// <summary>
/// Which local player number Game.GetLocalPlayerNumber answers: the one this process is logged
/// in as, or the one whose view the UI shows (they differ when a player looks at an ally's view).
/// </summary>
public enum GetLocalPlayerCallType
{
    WhichPlayerIsThisProcessLoggedInAs,
    WhichPlayerIsThisProcessShowingTheUIFor,
}
