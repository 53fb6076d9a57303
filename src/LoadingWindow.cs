/*
 * Shows a centered, always-on-top progress window while items are still loading or a multi-stage
 * process runs. PerformPreGUILogic decides each frame whether the window should appear and stores
 * that in WouldBeShownIfNotBlocked. It then hides the window while a confirm popup, license keys,
 * profile or connection status window is drawn. SubclassPreRender rewrites the label only when the
 * tracked values change, and logs each multi-stage progress line.
 */
using System;
using UnityEngine;

public class LoadingWindow : AbstractZenmevelWindow
{
    public static LoadingWindow Instance = new LoadingWindow();
    public bool WouldBeShownIfNotBlocked;

    private ZenmevelLabel label;

    private LoadingWindow() : base( WindowOrderTier.Bottom )
    {
        IsInterruptWindow = true;
        IsCenteredDarkness = true;
        IsPaletteStyleWindow = true;
    }

    protected override void SubclassReinitializeForNewGame()
    {
    }

    protected override void SubclassInit()
    {
        label = AddLabel( 450, 75, string.Empty );

        IsAlwaysOnTop = true;
        // Set so the loading window cannot be closed automatically while loading is still under
        // way.
        CanBeAutoClosed = false;
        SetFromControls();
        CenterWindow();
    }

    protected override void SubclassPreShow()
    {
        label.SetText( string.Empty, FontType.LightNormal );
        SetFromControls();
    }

    public override void PerformPreGUILogic()
    {
        // Shown when more than 100 items remain, when a multi-stage process runs, or when any
        // items remain at GameStart; 50 items remaining during a game does not show it.
        if ( Game.Instance.RemainingItems > 100 || Game.Instance.CurrentMultiStageProcess != MultiStageProcessType.None || ( Game.Instance.RemainingItems > 0 && Game.Instance.RunStatus == RunStatus.GameStart ) )
            WouldBeShownIfNotBlocked = true;
        else
            WouldBeShownIfNotBlocked = false;

        if ( ConfirmPopup.Instance.ShouldBeDrawnNextGUIFrame || LicenseKeysWindow.Instance.ShouldBeDrawnNextGUIFrame || ProfileMenu.Instance.ShouldBeDrawnNextGUIFrame || ConnectionStatusWindow.Instance.ShouldBeDrawnNextGUIFrame )
            ShouldBeDrawnNextGUIFrame = false;
        else
            ShouldBeDrawnNextGUIFrame = WouldBeShownIfNotBlocked;
    }


    /// <summary>
    /// These cached values from the last render let the label and Debug.Log update only when
    /// something changes.
    /// </summary>
    private int lastMultiStageProcessStep = -1;
    private string lastLabelText = string.Empty;
    private MultiStageProcessType lastMultiStageProcess;
    int lastRemainingItems;
    protected override bool SubclassPreRender()
    {
        if ( Game.Instance.CurrentMultiStageProcess != MultiStageProcessType.None )
        {
            if ( lastLabelText != Game.Instance.CurrentMultiStageProcessMessage || lastMultiStageProcess != Game.Instance.CurrentMultiStageProcess || lastMultiStageProcessStep != Game.Instance.CurrentMultiStageProcessStep )
            {
                lastLabelText = Game.Instance.CurrentMultiStageProcessMessage;
                lastMultiStageProcess = Game.Instance.CurrentMultiStageProcess;
                lastMultiStageProcessStep = Game.Instance.CurrentMultiStageProcessStep;
                // The line includes DateTime.Now, so each logged step carries the time it was
                // reached.
                string progressText = lastLabelText + "\n" + lastMultiStageProcess + " (" + lastMultiStageProcessStep + " - " + DateTime.Now + ")";
                Debug.Log( progressText );
                label.SetText( progressText, FontType.LightNormal );
            }
        }
        else if ( Game.Instance.RemainingItems > 0 && lastRemainingItems != Game.Instance.RemainingItems )
            label.SetText( Language.Current.GetValue( "Start_Loading" ) + Game.Instance.RemainingItems, FontType.LightNormal );
        // Recorded every frame, even during multi-stage processes, so the loading text is
        // rewritten only when the count changes.
        lastRemainingItems = Game.Instance.RemainingItems;

        CenterWindow();
        return true;
    }
}
