/*
 * Defines one small square game button: a type value picks its icon, label, popup text and click
 * sound, and a click turns into a camera, input-mode, popup-list or settings change on the shared
 * Game instance. The constructor fixes the side length and draw offset from the size, then calls
 * InitializeType, which fills the per-type fields and stores this instance in a matching static
 * slot on Game for some types. DoTypeClicked reads the same Type to act, and plays the sound
 * InitializeType chose. The three panel images are static, loaded once and shared by every button.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameSmallButton : IGameButton
{
    /// <summary>
    /// Side length in pixels for the Normal size; the Half size uses 14 instead.
    /// </summary>
    public const int BUTTON_SIDE_LENGTH = 23;
    public static Color GrayedOutButton = ColorMath.A80Gray;
    /// <summary>
    /// These three panel images are shared by all buttons; they stay null until the first
    /// constructor runs and loads them.
    /// </summary>
    public static GameImage panelTop = null;
    public static GameImage panelCenter = null;
    public static GameImage panelBottom = null;

    /// <summary>
    /// Offset for drawing the icon inside the button; the Half size adds 4 on each axis to the
    /// Normal offset of 4.
    /// </summary>
    public ZenmevelPoint DrawTopOffset;
    /// <summary>
    /// Panel piece drawn behind the button; InitializeType resets it to None, and only the priority
    /// and galaxy tool types set it.
    /// </summary>
    public ButtonPanel PanelDisplay;

    public GameImage Image;
    public GameImage ImageAlt;

    public bool hasMouseOver;
    public bool IsFlashing;
    public bool IsEnabled = true;

    public string CenterText = string.Empty;
    public String PopupText;
    /// <summary>
    /// Measured with the MediumInfo font at the end of each InitializeType call, so it always
    /// matches the current PopupText.
    /// </summary>
    public ZenmevelSize PopupTextSize;
    /// <summary>
    /// Top-left point for CenterText, computed only when CenterText is not empty.
    /// </summary>
    public ZenmevelPoint CenterTextPoint;
    /// <summary>
    /// Square side in pixels, set by the constructor from Size.
    /// </summary>
    public int WidthHeight;

    public GameSmallButtonType Type;
    private GameSmallButtonSize Size;

    //Sound Addition: Adding ClickSound
    private string ClickSound = string.Empty;

    /// <summary>
    /// Visibility depends only on Image, so a Type that InitializeType does not list leaves the
    /// button invisible and clicks on it are ignored.
    /// </summary>
    public bool IsVisible
    {
        get
        {
            return (this.Image != null);
        }
    }

    /// <summary>
    /// Size must be set before InitializeType runs. Any Size other than Normal or Half leaves
    /// WidthHeight at 0 and DrawTopOffset at its default value. R must be non-null, because
    /// InitializeType uses it to measure the popup text.
    /// </summary>
    public GameSmallButton( int X, int Y, GameSmallButtonType Type, UnityRenderer R, GameSmallButtonSize Size )
    {
        this.Size = Size;
        switch ( this.Size )
        {
            case GameSmallButtonSize.Normal:
                this.WidthHeight = BUTTON_SIDE_LENGTH;
                this.DrawTopOffset = ZenmevelPoint.Create( 4 + 0, 4 + 0 );
                break;
            case GameSmallButtonSize.Half:
                this.WidthHeight = 14;
                this.DrawTopOffset = ZenmevelPoint.Create( 4 + 4, 4 + 4 );
                break;
        }

        this.Type = Type;

        // Runs before the static panel images are loaded, so per-type setup does not rely on them.
        this.InitializeType( R );

        //static images
        if ( GameSmallButton.panelTop == null )
            GameSmallButton.panelTop = Game.Instance.GetGameImage( "ButtonSmallPanelTop", TextureWrapMode.Clamp );
        if ( GameSmallButton.panelCenter == null )
            GameSmallButton.panelCenter = Game.Instance.GetGameImage( "ButtonSmallPanelCenter", TextureWrapMode.Clamp );
        if ( GameSmallButton.panelBottom == null )
            GameSmallButton.panelBottom = Game.Instance.GetGameImage( "ButtonSmallPanelBottom", TextureWrapMode.Clamp );
    }

    /// <summary>
    /// Can be called again after Type changes. It clears Image, PanelDisplay and CenterText first,
    /// so fields left over from the old type do not stay, then fills them for the new type. The
    /// zoom, priority, flare and notes cases also store this instance in a static field on Game, so
    /// the button made or re-initialised last for those types is the one Game holds.
    /// </summary>
    public void InitializeType( UnityRenderer R )
    {
        this.Image = null;
        this.PanelDisplay = ButtonPanel.None;
        this.CenterText = string.Empty;
        switch ( this.Type )
        {
            // The four zoom buttons share one icon and have no popup text; they differ only in
            // which Game slot they fill and which zoom DoTypeClicked applies.
            case GameSmallButtonType.Zoom0:
                this.Image = Game.Instance.GetGameImage( "MapButton", TextureWrapMode.Clamp );
                this.PopupText = string.Empty;
                Game.zoom0 = this;
                //Sound Addition: Click Sound
                ClickSound = "TabChange";
                break;
            case GameSmallButtonType.Zoom1:
                this.Image = Game.Instance.GetGameImage( "MapButton", TextureWrapMode.Clamp );
                this.PopupText = string.Empty;
                Game.zoom1 = this;
                //Sound Addition: Click Sound
                ClickSound = "TabChange";
                break;
            case GameSmallButtonType.Zoom2:
                this.Image = Game.Instance.GetGameImage( "MapButton", TextureWrapMode.Clamp );
                this.PopupText = string.Empty;
                Game.zoom2 = this;
                //Sound Addition: Click Sound
                ClickSound = "TabChange";
                break;
            case GameSmallButtonType.Zoom3:
                this.Image = Game.Instance.GetGameImage( "MapButton", TextureWrapMode.Clamp );
                this.PopupText = string.Empty;
                Game.zoom3 = this;
                //Sound Addition: Click Sound
                ClickSound = "TabChange";
                break;

            // Priority0 is the only type that uses the Top panel piece; the other priority buttons
            // use Center, which puts Priority0 at the head of the stacked panel.
            case GameSmallButtonType.Priority0:
                this.PanelDisplay = ButtonPanel.Top;
                this.CenterText = Language.BPriority0;
                this.Image = Game.Instance.GetGameImage( "ButtonGalaxyBlank", TextureWrapMode.Clamp );
                this.PopupText = Language.DPriority0;
                Game.priority0 = this;
                //Sound Addition: Click Sound
                ClickSound = "TabChange";
                break;
            case GameSmallButtonType.Priority1:
                this.PanelDisplay = ButtonPanel.Center;
                this.CenterText = Language.BPriority1;
                this.Image = Game.Instance.GetGameImage( "ButtonGalaxyBlank", TextureWrapMode.Clamp );
                this.PopupText = Language.DPriority1;
                Game.priority1 = this;
                //Sound Addition: Click Sound
                ClickSound = "TabChange";
                break;
            case GameSmallButtonType.Priority2:
                this.PanelDisplay = ButtonPanel.Center;
                this.CenterText = Language.BPriority2;
                this.Image = Game.Instance.GetGameImage( "ButtonGalaxyBlank", TextureWrapMode.Clamp );
                this.PopupText = Language.DPriority2;
                Game.priority2 = this;
                //Sound Addition: Click Sound
                ClickSound = "TabChange";
                break;
            case GameSmallButtonType.Priority3:
                this.PanelDisplay = ButtonPanel.Center;
                this.CenterText = Language.BPriority3;
                this.Image = Game.Instance.GetGameImage( "ButtonGalaxyBlank", TextureWrapMode.Clamp );
                this.PopupText = Language.DPriority3;
                Game.priority3 = this;
                //Sound Addition: Click Sound
                ClickSound = "TabChange";
                break;
            case GameSmallButtonType.Priority4:
                this.PanelDisplay = ButtonPanel.Center;
                this.CenterText = Language.BPriority4;
                this.Image = Game.Instance.GetGameImage( "ButtonGalaxyBlank", TextureWrapMode.Clamp );
                this.PopupText = Language.DPriority4;
                Game.priority4 = this;
                //Sound Addition: Click Sound
                ClickSound = "TabChange";
                break;
            case GameSmallButtonType.Priority5:
                this.PanelDisplay = ButtonPanel.Center;
                this.CenterText = Language.BPriority5;
                this.Image = Game.Instance.GetGameImage( "ButtonGalaxyBlank", TextureWrapMode.Clamp );
                this.PopupText = Language.DPriority5;
                Game.priority5 = this;
                //Sound Addition: Click Sound
                ClickSound = "TabChange";
                break;
            case GameSmallButtonType.Priority6:
                this.PanelDisplay = ButtonPanel.Center;
                this.CenterText = Language.BPriority6;
                this.Image = Game.Instance.GetGameImage( "ButtonGalaxyBlank", TextureWrapMode.Clamp );
                this.PopupText = Language.DPriority6;
                Game.priority6 = this;
                //Sound Addition: Click Sound
                ClickSound = "TabChange";
                break;
            case GameSmallButtonType.Priority7:
                this.PanelDisplay = ButtonPanel.Center;
                this.CenterText = Language.BPriority7;
                this.Image = Game.Instance.GetGameImage( "ButtonGalaxyBlank", TextureWrapMode.Clamp );
                this.PopupText = Language.DPriority7;
                Game.priority7 = this;
                //Sound Addition: Click Sound
                ClickSound = "TabChange";
                break;
            case GameSmallButtonType.Priority8:
                this.PanelDisplay = ButtonPanel.Center;
                this.CenterText = Language.BPriority8;
                this.Image = Game.Instance.GetGameImage( "ButtonGalaxyBlank", TextureWrapMode.Clamp );
                this.PopupText = Language.DPriority8;
                Game.priority8 = this;
                //Sound Addition: Click Sound
                ClickSound = "TabChange";
                break;
            case GameSmallButtonType.Priority9:
                this.PanelDisplay = ButtonPanel.Center;
                this.CenterText = Language.BPriority9;
                this.Image = Game.Instance.GetGameImage( "ButtonGalaxyBlank", TextureWrapMode.Clamp );
                this.PopupText = Language.DPriority9;
                Game.priority9 = this;
                //Sound Addition: Click Sound
                ClickSound = "TabChange";
                break;

            // FlareGalaxy and Flare share one action in DoTypeClicked; they differ only in icon,
            // popup text, panel piece and Game slot.
            case GameSmallButtonType.FlareGalaxy:
                this.PanelDisplay = ButtonPanel.Center;
                this.Image = Game.Instance.GetGameImage( "ButtonFlareGalaxy", TextureWrapMode.Clamp );
                this.PopupText = Language.DFlareGalMap;
                Game.flareGalaxy = this;
                //Sound Addition: Click Sound
                ClickSound = "TabChange";
                break;
            case GameSmallButtonType.Flare:
                this.Image = Game.Instance.GetGameImage( "ButtonFlare", TextureWrapMode.Clamp );
                this.PopupText = Language.DFlarePlanet;
                Game.flare = this;
                //Sound Addition: Click Sound
                ClickSound = "TabChange";
                break;
            // The popup text adds the name of the current effective minimap mode to the base text,
            // so it only shows a new mode after InitializeType runs again.
            case GameSmallButtonType.DisplayMinimap:
                this.Image = Game.Instance.GetGameImage( "ButtonDisplayMinimap", TextureWrapMode.Clamp );
                MiniMapDisplayMode display = Game.Instance.MiniMapDisplayEffective;
                // The mode's enum name is the key used to look up its display name.
                this.PopupText = Language.DMinimapModes + Language.CurrentMinimapDisplay.GetValue(display.ToString());
                //Sound Addition: Click Sound
                ClickSound = "TabChange";
                break;
            // FindGalaxy does not store itself on Game, unlike the other galaxy tool buttons here.
            case GameSmallButtonType.FindGalaxy:
                this.PanelDisplay = ButtonPanel.Center;
                this.Image = Game.Instance.GetGameImage( "ButtonFindGalaxy", TextureWrapMode.Clamp );
                this.PopupText = Language.DFind;
                //Sound Addition: Click Sound
                ClickSound = "TabChange";
                break;
            case GameSmallButtonType.NotesGalaxy:
                this.PanelDisplay = ButtonPanel.Center;
                this.Image = Game.Instance.GetGameImage( "ButtonNotesGalaxy", TextureWrapMode.Clamp );
                this.PopupText = Language.DNotes;
                //Sound Addition: Click Sound
                ClickSound = "TabChange";
                Game.notes = this;
                break;

            case GameSmallButtonType.Map:
                this.Image = Game.Instance.GetGameImage( "MapButton", TextureWrapMode.Clamp );
                this.PopupText = Language.DGalMap;
                //Sound Addition: Click Sound
                ClickSound = "TabChange";
                break;
            case GameSmallButtonType.MinimapPlus:
                this.Image = Game.Instance.GetGameImage( "MiniMapPlus", TextureWrapMode.Clamp );
                this.PopupText = Language.DMinimapPlus;
                //Sound Addition: Click Sound
                ClickSound = "TabChange";
                break;
            case GameSmallButtonType.MinimapMinus:
                this.Image = Game.Instance.GetGameImage( "MiniMapMinus", TextureWrapMode.Clamp );
                this.PopupText = Language.DMinimapMinus;
                //Sound Addition: Click Sound
                ClickSound = "TabChange";
                break;
        }

        // Only priority buttons set CenterText, so only they get a text position.
        if (this.CenterText != String.Empty)
        {
            // When Game has no renderer yet, a fixed 10 by 14 size stands in for measuring the
            // label, so construction still works before rendering starts.
            ZenmevelSize size = Game.Instance.renderer == null ? ZenmevelSize.Create(10, 14) :
                Game.Instance.renderer.MeasureGUIText(this.CenterText, FontType.SmallBold);
            // Centers the label in a 32 pixel square with integer division: a 10 by 14 size gives
            // (32-10)/2 = 11 and (32-14)/2 = 9, so the point is (11, 9). A label wider than 32
            // pixels gets a negative x.
            CenterTextPoint = ZenmevelPoint.Create((32 - size.Width) / 2, (32 - size.Height) / 2);
        }

        this.PopupTextSize = R.MeasureGUIText(this.PopupText, FontType.MediumInfo);
    }
    
    /// <summary>
    /// Handles a click in order: a guard, a reset of the input mode for player clicks, a stop for
    /// right clicks, then an action chosen by Type and finally the click sound. Calls with
    /// IsPlayerClick false skip the mode reset.
    /// </summary>
    public void DoTypeClicked( bool IsLeftClick, bool IsPlayerClick )
    {
        // Nothing happens without an image, while disabled, or when there is no current planet,
        // and in those cases no sound plays either.
        if ( !this.IsVisible || !this.IsEnabled ||
                Game.Instance.LocalCurrentPlanetNonSim == null )
            return;

        // A player click drops any pending input mode, even on a right click. The priority, flare
        // and notes cases below then set their own mode again.
        if ( IsPlayerClick )
            Game.Instance.InputMode = InputMode.Normal;

        // Right clicks end here, after the mode reset, so they play no click sound.
        if ( !IsLeftClick )
            return;

        switch ( this.Type )
        {
            #region Zoom Buttons
            case GameSmallButtonType.Zoom0:
                // The third argument is true when ZoomInHotkeysCenterOnCursor is off or when the
                // player clicked, so it is false only for a non-player click with that setting on.
                Game.Instance.SetZoomWithSpeed( Mat.One, false,
                        !Game.Instance.GameSettings.ZoomInHotkeysCenterOnCursor || IsPlayerClick,
                        Game.Instance.GameSettings.WheelZoomSpeed );
                break;
            case GameSmallButtonType.Zoom1:
                Game.Instance.SetZoomWithSpeed( FInt.FromParts( 0, 290 ), false,
                        !Game.Instance.GameSettings.ZoomInHotkeysCenterOnCursor || IsPlayerClick,
                        Game.Instance.GameSettings.WheelZoomSpeed );
                break;
            case GameSmallButtonType.Zoom2:
                Game.Instance.SetZoomWithSpeed( FInt.FromParts( 0, 25 ), false,
                        !Game.Instance.GameSettings.ZoomInHotkeysCenterOnCursor || IsPlayerClick,
                        Game.Instance.GameSettings.WheelZoomSpeed );
                break;
            case GameSmallButtonType.Zoom3:
                // Zoom3 uses Game's MaxZoom rather than a fixed value, so it follows whatever
                // limit Game reports.
                Game.Instance.SetZoomWithSpeed( Game.Instance.MaxZoom, false,
                        !Game.Instance.GameSettings.ZoomInHotkeysCenterOnCursor || IsPlayerClick,
                        Game.Instance.GameSettings.WheelZoomSpeed );
                break;
            #endregion

            #region Priority Buttons
            case GameSmallButtonType.Priority0:
                // Priority buttons only arm a mode; the level stays in PlanetPriorityLevel for
                // whatever handles PlanetPriority input next.
                Game.Instance.InputMode = InputMode.PlanetPriority;
                Game.Instance.PlanetPriorityLevel = 0;
                break;
            case GameSmallButtonType.Priority1:
                Game.Instance.InputMode = InputMode.PlanetPriority;
                Game.Instance.PlanetPriorityLevel = 1;
                break;
            case GameSmallButtonType.Priority2:
                Game.Instance.InputMode = InputMode.PlanetPriority;
                Game.Instance.PlanetPriorityLevel = 2;
                break;
            case GameSmallButtonType.Priority3:
                Game.Instance.InputMode = InputMode.PlanetPriority;
                Game.Instance.PlanetPriorityLevel = 3;
                break;
            case GameSmallButtonType.Priority4:
                Game.Instance.InputMode = InputMode.PlanetPriority;
                Game.Instance.PlanetPriorityLevel = 4;
                break;
            case GameSmallButtonType.Priority5:
                Game.Instance.InputMode = InputMode.PlanetPriority;
                Game.Instance.PlanetPriorityLevel = 5;
                break;
            case GameSmallButtonType.Priority6:
                Game.Instance.InputMode = InputMode.PlanetPriority;
                Game.Instance.PlanetPriorityLevel = 6;
                break;
            case GameSmallButtonType.Priority7:
                Game.Instance.InputMode = InputMode.PlanetPriority;
                Game.Instance.PlanetPriorityLevel = 7;
                break;
            case GameSmallButtonType.Priority8:
                Game.Instance.InputMode = InputMode.PlanetPriority;
                Game.Instance.PlanetPriorityLevel = 8;
                break;
            case GameSmallButtonType.Priority9:
                Game.Instance.InputMode = InputMode.PlanetPriority;
                Game.Instance.PlanetPriorityLevel = 9;
                break;
            #endregion

            #region Flare Button
            // Both flare types fall through to the same action.
            case GameSmallButtonType.Flare:
            case GameSmallButtonType.FlareGalaxy:
                Game.Instance.InputMode = InputMode.Flare;
                break;
            #endregion

            #region Minimap Display Buttons
            case GameSmallButtonType.DisplayMinimap:
                // Passing this as the list owner, and again on each item, links the chosen entry
                // back to this button.
                Game.Instance.PopupListbox.StartAddingItems(Language.MMinimapModes, false, this);
                // Walks the enum from Normal up to, but not including, Length. This needs Length
                // to stay the last member and the modes to be numbered in a row starting at
                // Normal.
                for (MiniMapDisplayMode display = MiniMapDisplayMode.Normal; display < MiniMapDisplayMode.Length; display++)
                {
                    Game.Instance.PopupListbox.AddItem(new GameListboxItem(ListboxItemType.ChangeMinimapDisplay,
                        display, this, Language.CurrentMinimapDisplay.GetValue(display.ToString())));
                }
                // Bounds must be recalculated before EndAddingItems, because the position below
                // reads the list's new width and height.
                Game.Instance.PopupListbox.RecalculateBounds();
                // Places the list to the left of the button window with a 10 pixel gap: for a
                // window at x = 500 and a list 120 wide, x = 500 - 10 - 120 = 370. The y value is
                // the window's top plus the list's height.
                Game.Instance.PopupListbox.EndAddingItems(ZenmevelPoint.Create(
                    Mathf.RoundToInt(GameSmallButtonWindow.Instance.Bounds.x) - 10 - Game.Instance.PopupListbox.Bounds.Width,
                    Mathf.RoundToInt(GameSmallButtonWindow.Instance.Bounds.y) + Game.Instance.PopupListbox.Bounds.Height), false);
                break;
            #endregion

            #region Find Button
            case GameSmallButtonType.FindGalaxy:
                Game.Instance.PopupListbox.StartAddingItems(Language.MFind, false, this);

                //military types
                Player player = Game.Instance.GetLocalPlayer(GetLocalPlayerCallType.WhichPlayerIsThisProcessShowingTheUIFor);
                List<ShipTypeText> sortShipTypeText = new List<ShipTypeText>();
                bool containsMilitaryShips = false;
                // The index into ShipTypeCounts is also used in MobileMilitaryShipTypes and
                // ShipTypeData.Dictionary, and is cast to ShipType. Those must all cover the same
                // index range.
                for ( int typeIndex = 0; typeIndex < player.ShipTypeCounts.Length; typeIndex++ )
                {
                    // Only types the player owns at least one of are listed; with none, the list
                    // opens holding only its title.
                    if ( player.ShipTypeCounts[typeIndex] <= 0 )
                        continue;
                    // Once a mobile military type is found, the flag stays set; it only decides
                    // whether the group entry is added.
                    if ( !containsMilitaryShips && DatabaseContent.MobileMilitaryShipTypes[typeIndex] )
                        containsMilitaryShips = true;
                    sortShipTypeText.Add( new ShipTypeText( (ShipType)typeIndex,
                            ShipTypeData.Dictionary[typeIndex].Name ) );
                }

                // Sorts by display name with string.CompareTo, which compares by culture, not by
                // ordinal.
                sortShipTypeText.Sort(
                    (ShipTypeText s1, ShipTypeText s2) =>
                    {
                        return s1.Text.CompareTo( s2.Text );
                    } );

                // The combined military entry, when present, is added first, so it sits above the
                // sorted ship types.
                if ( containsMilitaryShips )
                    Game.Instance.PopupListbox.AddItem( new GameListboxItem(
                        ListboxItemType.GalaxyFindMobileMilitary, null, this,
                        Language.MFindMilitary ) );

                foreach ( ShipTypeText type in sortShipTypeText )
                    Game.Instance.PopupListbox.AddItem( new GameListboxItem(
                        ListboxItemType.GalaxyFindShipType,
                            type.Type, this, type.Text ) );

                Game.Instance.PopupListbox.RecalculateBounds();

                // Anchors the list at the bottom-right corner of the button window; the cast to
                // int drops any fractional part.
                Game.Instance.PopupListbox.EndAddingItems( ZenmevelPoint.Create(
                        (int)GameSmallButtonWindow.Instance.Bounds.xMax,
                        (int)GameSmallButtonWindow.Instance.Bounds.yMax ), false );
                break;
            #endregion
            #region Notes Button
            case GameSmallButtonType.NotesGalaxy:
                Game.Instance.InputMode = InputMode.PlanetNotes;
                break;
            #endregion
            #region Map Button
            case GameSmallButtonType.Map:
                if ( !IsLeftClick )
                    return;
                // Only switching into the galaxy view closes the alert and context menu windows;
                // clicking while already in the galaxy view changes nothing.
                if ( !Game.Instance.ShowGalaxyView )
                {
                    Game.Instance.ShowGalaxyView = true;
                    AlertsWindow.Instance.ShouldBeDrawnNextGUIFrame = false;
                    ContextMenuWindow.Instance.ShouldBeDrawnNextGUIFrame = false;
                }
                break;
            #endregion

            #region Minimap Plus/Minus Buttons
            case GameSmallButtonType.MinimapPlus:
                if ( !IsLeftClick )
                    return;
                // MinimapSize stays within 1 to 3. Each change is written to disk at once, and a
                // click at either limit plays Buzz instead.
                if ( Game.Instance.GameSettings.MinimapSize < 3 )
                {
                    Game.Instance.GameSettings.MinimapSize++;
                    Game.Instance.GameSettings.SaveToDisk();
                }
                else
                    Game.Instance.PlaySound( "Buzz", SoundType.Interface );
                break;
            case GameSmallButtonType.MinimapMinus:
                if ( !IsLeftClick )
                    return;
                if ( Game.Instance.GameSettings.MinimapSize > 1 )
                {
                    Game.Instance.GameSettings.MinimapSize--;
                    Game.Instance.GameSettings.SaveToDisk();
                }
                else
                    Game.Instance.PlaySound( "Buzz", SoundType.Interface );
                break;
            #endregion
        }

        //Sound Addition: Play Click Sound
        if(ClickSound != string.Empty)
            Game.Instance.PlaySound(ClickSound, SoundType.Interface);

        return;
    }

    public void RenderTypeMouseOver( UnityRenderer R )
    {
        if ( ContextMenuWindow.Instance.ShouldBeDrawnNextGUIFrame )
            return;
    }

    /// <summary>
    /// Says which panel piece is drawn behind a button. InitializeType gives Top to Priority0,
    /// Center to the other priorities and the galaxy tool buttons, and None to the rest.
    /// </summary>
    public enum ButtonPanel
    {
        None,
        Center,
        Top,
        Bottom
    }
}
