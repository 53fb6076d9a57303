using System.Collections.Generic;

public partial class Game
{
    /// <summary>
    /// Runs each drawn frame and on a read of the selection summary: when the selection changed,
    /// selectedObjs is rebuilt from the selected units of the planet on view, in that planet's
    /// order, so the first of them is the one the buy and tech menus act for.
    /// </summary>
    public void RefreshSelectionIfChanged()
    {
        if ( !this.SelectedChangedNonSim )
            return;
        this.SelectedChangedNonSim = false;

        this.selectedObjs.Clear();
        if ( this.LocalCurrentPlanetNonSim != null )
        {
            List<ForegroundObject> units = this.LocalCurrentPlanetNonSim.FgPlayerUnits;
            for ( int i = 0; i < units.Count; i++ )
            {
                if ( units[i].IsSelectedNonSim )
                    this.selectedObjs.Add( units[i] );
            }
        }
        this.RefreshSelectionSummary();
        if ( this.BuyTechButton != null )
            this.RefreshSelectionButtons();
    }

    /// <summary>
    /// BuyTechButton is never drawn: it takes the type the first selected unit calls for, Buy for
    /// a builder and Tech for a unit with techs, and enabling it builds that menu in the rows above
    /// the global row; disabling it clears them. Clearing those rows also clears the row of the
    /// production, give and unload buttons, so they get their types back afterwards and are
    /// enabled when the selection has something they act on.
    /// </summary>
    private void RefreshSelectionButtons()
    {
        this.BuyTechButton.IsEnabled = false;
        ForegroundObject first = this.selectedObjs.Count > 0 ? this.selectedObjs[0] : null;
        if ( first != null && first.UnitData.Immutable.BuyCategories.Length > 0 )
            this.BuyTechButton.Type = GameButtonType.Buy;
        else if ( first != null && first.UnitData.Immutable.AvailableTechTypes.Length > 0 )
            this.BuyTechButton.Type = GameButtonType.Tech;
        else
            first = null;
        if ( first != null )
            this.BuyTechButton.IsEnabled = true;

        ForegroundObject pausable = null;
        bool anyGivable = false;
        bool anyTransport = false;
        foreach ( ForegroundObject obj in this.selectedObjs )
        {
            if ( pausable == null && obj.GetEffectiveCanPause() )
                pausable = obj;
            anyGivable |= obj.UnitData.Immutable.CanGive;
            anyTransport |= obj.UnitData.Immutable.TransportCapacity > 0;
        }
        this.ProductionPlayPauseButton.Type = GameButtonType.ProductionPlayPause;
        this.ProductionPlayPauseButton.Tag = pausable;
        this.ProductionPlayPauseButton.IsEnabled = pausable != null;
        this.GiveButton.Type = GameButtonType.Give;
        this.GiveButton.IsEnabled = anyGivable;
        this.UnloadButton.Type = GameButtonType.Unload;
        this.UnloadButton.IsEnabled = anyTransport;
    }

    /// <summary>
    /// The selection context menu's scrap: asks first, a second time when the selection holds a
    /// unit flagged for double confirmation, and offers decolonizing the planet as the third
    /// button when the selection calls for it.
    /// </summary>
    public void ScrapSelectionAfterConfirming()
    {
        ZenmevelButtonClickDelegate decolonize = null;
        if ( this.GetDoesCurrentSelectionIncludeShipsThatShouldOfferDecolonizeOption() )
            decolonize = this.ActuallyPerformDecolonizeOperationHelper;
        ConfirmPopup.Instance.Show( Language.Current.GetValue( "ConfirmScrap" ), this.ConfirmScrapOnce, null, null, null,
            decolonize, Language.Current.GetValue( "ContextMenu_Decolonize" ) );
    }

    private void ConfirmScrapOnce()
    {
        if ( !this.GetDoesCurrentSelectionIncludeShipsThatShouldCauseDoubleConfirmationOfScrapping() )
        {
            this.ActuallyPerformScrapOperationHelper();
            return;
        }
        ConfirmPopup.Instance.ShouldStayShowingAfterProcessingConfirmClick = true;
        ConfirmPopup.Instance.Content = Language.Current.GetValue( "ConfirmScrapAgain" );
        ConfirmPopup.Instance.ConfirmClickedDelegate = this.ActuallyPerformScrapOperationHelper;
        ConfirmPopup.Instance.PerformLayoutFromContent();
    }
}
