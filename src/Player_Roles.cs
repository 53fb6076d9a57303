using System;
using System.Collections.Generic;

/// <summary>
/// What a player takes part in, from its slot type and, for humans, its role: Normal players hold
/// a homeworld and run an economy, helpers build and are supplied by the others without a
/// homeworld of their own, free agents play a champion that gains experience (Ancient Shadows),
/// and NormalAndFreeAgent does both.
/// </summary>
public partial class Player
{
    /// <summary>
    /// A human seat: a player at the table, one run by this machine's CPU, or a slot reserved in
    /// the lobby for someone joining later.
    /// </summary>
    public bool GetIsHumanPlayerInTheGame()
    {
        switch ( this.Type )
        {
            case PlayerType.Player:
            case PlayerType.LocalPlayer:
            case PlayerType.PlayerCPUOnly:
                return true;
            case PlayerType.Closed:
                return this.SlotIsReservedInLobby;
            default:
                return false;
        }
    }

    /// <summary>
    /// A human seat someone plays from now, not one reserved for later.
    /// </summary>
    private bool GetIsSeatedHumanPlayer()
    {
        return this.Type == PlayerType.Player || this.Type == PlayerType.LocalPlayer || this.Type == PlayerType.PlayerCPUOnly;
    }

    public bool GetIsHumanOrAIPlayerInTheGame()
    {
        return this.Type == PlayerType.AI || this.GetIsHumanPlayerInTheGame();
    }

    private bool GetRoleHasHomeworld( HumanPlayerRole Role )
    {
        return Role == HumanPlayerRole.Normal || Role == HumanPlayerRole.NormalAndFreeAgent;
    }

    private bool GetRoleHasChampion( HumanPlayerRole Role )
    {
        return Role == HumanPlayerRole.FreeAgent || Role == HumanPlayerRole.NormalAndFreeAgent;
    }

    /// <summary>
    /// Only the roles that hold a homeworld; the lobby needs at least one such human.
    /// </summary>
    public bool GetMaySelectHomeworlds()
    {
        if ( this.Type == PlayerType.AI )
            return false;
        return this.GetRoleHasHomeworld( this.HumanPlayerRole );
    }

    public bool GetStartsWithHumanHomeCommandStation()
    {
        return this.GetIsSeatedHumanPlayer() && this.GetMaySelectHomeworlds();
    }

    /// <summary>
    /// Whether the player whose UI this process shows may select and order this player's units:
    /// its own, or a teammate's who allows team control of ships.
    /// </summary>
    public bool GetEffectiveAllowsLocalControl()
    {
        int localPlayerNumber = Game.Instance.GetLocalPlayerNumber( GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor );
        if ( this.Number == localPlayerNumber )
            return true;
        if ( !this.GetIsHumanPlayerInTheGame() )
            return false;
        return this.GalaxySettings != null && this.GalaxySettings.AllowTeamControlOfShips && AreSameTeam( this.Number, localPlayerNumber );
    }

    /// <summary>
    /// A free agent has no economy to receive metal or ships into.
    /// </summary>
    public bool GetMayBeGivenResourcesOrShips()
    {
        return this.GetIsHumanPlayerInTheGame() && this.HumanPlayerRole != HumanPlayerRole.FreeAgent;
    }

    /// <summary>
    /// Metal given from the give-resources menu is paid as DeductMetalCosts pays: all of it, or
    /// nothing when the stock cannot cover it.
    /// </summary>
    public void GiveMetalTo( Player Receiver, FInt Amount )
    {
        FInt given;
        this.DeductMetalCosts( Amount, out given );
        Receiver.StoredMetal += given;
    }

    public bool GetShouldShowMetalEnergyKnowledgeOnResourceWindow()
    {
        return this.HumanPlayerRole != HumanPlayerRole.FreeAgent;
    }

    public bool GetShouldShowFreeAgentResources()
    {
        return this.GetShouldReceiveExperiencePoints();
    }

    /// <summary>
    /// The champion's experience and unlock points belong to the Ancient Shadows roles.
    /// </summary>
    public bool GetShouldReceiveExperiencePoints()
    {
        if ( !Game.Instance.Options.EnabledExpansions[(int)Expansion.AncientShadows] )
            return false;
        return this.GetIsSeatedHumanPlayer() && this.GetRoleHasChampion( this.HumanPlayerRole );
    }

    public bool GetShouldReceiveKnowledge()
    {
        return this.GetIsHumanPlayerInTheGame() && this.HumanPlayerRole != HumanPlayerRole.FreeAgent;
    }

    /// <summary>
    /// Metal a teammate cannot store goes to those who run an economy.
    /// </summary>
    public bool GetShouldGetResourceOverflowAllocation()
    {
        return this.GetIsHumanPlayerInTheGame() && this.HumanPlayerRole != HumanPlayerRole.FreeAgent;
    }

    /// <summary>
    /// A helper starts without a homeworld to gather from, so it is granted its starting metal and
    /// knowledge instead.
    /// </summary>
    private bool GetShouldGetInitialResourceAllocation()
    {
        return this.HumanPlayerRole == HumanPlayerRole.HelperOnly;
    }

    public bool GetIgnoresEnergyConstraints()
    {
        return this.Type != PlayerType.AI && this.HumanPlayerRole == HumanPlayerRole.FreeAgent;
    }

    /// <summary>
    /// Only players who build get a foldout of a structure on their planets.
    /// </summary>
    public bool GetIsEligibleForFoldouts()
    {
        return this.GetIsHumanPlayerInTheGame() && this.HumanPlayerRole != HumanPlayerRole.FreeAgent;
    }

    /// <summary>
    /// The role must be available with the enabled expansions, a seated human needs a role, and a
    /// player who still holds a home command station keeps a role with a homeworld.
    /// </summary>
    public bool GetMayChangeToRole( HumanPlayerRoleData RoleData, PlayerType NewType )
    {
        if ( RoleData.AssociatedExpansion != Expansion.None && !Game.Instance.Options.EnabledExpansions[(int)RoleData.AssociatedExpansion] )
            return false;
        if ( NewType == PlayerType.Player && RoleData.Role == HumanPlayerRole.None )
            return false;
        if ( this.CommandStationsHome.Count > 0 && !this.GetRoleHasHomeworld( RoleData.Role ) )
            return false;
        return true;
    }

    /// <summary>
    /// The line the resource window shows in place of the economy for a role without one.
    /// </summary>
    public string GetResourceWindowAlternateRoleTextOrEmpty()
    {
        if ( !this.GetIsHumanPlayerInTheGame() )
            return string.Empty;
        if ( this.HumanPlayerRole == HumanPlayerRole.HelperOnly || this.HumanPlayerRole == HumanPlayerRole.FreeAgent )
            return Language.Current.GetValue( "ResourceWindow_AlternateRole_" + this.HumanPlayerRole );
        return string.Empty;
    }

    public bool GetShouldCountAsNormalHumanPlayerForSpecialDifficulty()
    {
        return this.GetIsHumanPlayerInTheGame() && this.GetRoleHasHomeworld( this.HumanPlayerRole );
    }

    /// <summary>
    /// A human without a homeworld still adds to the AI's difficulty, half as much as one with.
    /// </summary>
    public FInt GetExtraSpecialDifficultyDueToRole()
    {
        if ( !this.GetIsHumanPlayerInTheGame() )
            return Mat.Zero;
        if ( this.HumanPlayerRole == HumanPlayerRole.HelperOnly || this.HumanPlayerRole == HumanPlayerRole.FreeAgent )
            return FInt.FromParts( 0, 500 );
        return Mat.Zero;
    }

    /// <summary>
    /// Each human with a homeworld adds a mining golem per spawn.
    /// </summary>
    public bool GetShouldCountForNumberOfMiningGolemsPerSpawn()
    {
        return this.GetShouldCountAsNormalHumanPlayerForSpecialDifficulty();
    }

    /// <summary>
    /// The highest difficulty among the AI players.
    /// </summary>
    public static FInt GetHighestAIPlayerDifficulty()
    {
        FInt result = Mat.Zero;
        for ( int i = 0; i < Game.Instance.players.Length; i++ )
        {
            Player player = Game.Instance.players[i];
            if ( player.Type != PlayerType.AI )
                continue;
            if ( player.AIDifficulty > result )
                result = player.AIDifficulty;
        }
        return result;
    }
}
