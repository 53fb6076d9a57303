/*
 * Draws the game's button bars, with one window per GameButtonCategory, created by Initialize and
 * kept in Instances. Each window owns MaxRows self-rendering button sets. PerformPreGUILogic shows
 * a window only when a row offers a visible button of its category. SubclassPreRender copies that
 * category's buttons from Game.Instance.ButtonRows into the sets and sizes the window to its
 * widest row. It then stacks the window above the windows that come earlier in Instances. Clicks
 * and mouseovers are passed on to the GameButton behind the cell.
 */
using System.Collections.Generic;

public class GameButtonWindow : AbstractZenmevelWindow
{
    public readonly GameButtonCategory GameButtonCategory;
    /// <summary>
    /// The number of button sets this window creates, which is 6 for BuyOrTech and 1 for each other
    /// category.
    /// </summary>
    private readonly int MaxRows;
    private readonly List<ZenmevelButtonSetSelfRender> buttonSets = new List<ZenmevelButtonSetSelfRender>();

    private GameButtonWindow(GameButtonCategory GameButtonCategory)
        : base(WindowOrderTier.Bottom)
    {
        IsPaletteStyleWindow = true;
        AllowsDragging = false;

 
       this.GameButtonCategory = GameButtonCategory;
        switch (GameButtonCategory)
        {
            case GameButtonCategory.Global:
                MaxRows = 1;
                
                break;
            case GameButtonCategory.ShipSpecific:
                MaxRows = 1;
                
                break;
            case GameButtonCategory.BuyOrTech:
                MaxRows = 6;
                
                break;
            case GameButtonCategory.BuyQueue:
                MaxRows = 1;
                
                break;
            default:
                // Any other category, including Length, throws.
                throw new System.Exception("GameButtonWindow.ctor: invalid GameButtonCategory");
        }
    }

    /// <summary>
    /// Holds one window per category, in enum order from Global. SubclassPreRender uses this order
    /// to decide which window stacks above which.
    /// </summary>
    public static List<GameButtonWindow> Instances = new List<GameButtonWindow>();

    public static void Initialize()
    {
        // Makes Initialize safe to call more than once, because later calls add nothing.
        if (Instances.Count > 0)
            return;
        for (GameButtonCategory cur = GameButtonCategory.Global; cur < GameButtonCategory.Length; cur++)
            Instances.Add(new GameButtonWindow(cur));
    }

    protected override void SubclassReinitializeForNewGame()
    {
    }

    protected override void SubclassInit()
    {

        ZenmevelButtonSetSelfRender set;
        // Creates exactly MaxRows sets, each with 40 px cells. The scrollbar is always off and the
        // width is reset each frame.
        for (int i = MaxRows - 1; i >= 0; i--)
        {
            set = AddButtonSetSelfRender(800, 48, 35, null, HandleButtonClick);
            set.SetWidthPerItem(40);
            set.AlwaysShowScrollbar = false;
            set.NeverShowScrollbar = true;
            set.MouseoverCorrectionType = ZenmevelButtonSetSelfRenderMouseoverCorrectionType.ForGameButtonWindow;
            set.SetItemMouseoverDelegate(HandleButtonMouseover);
            buttonSets.Add(set);
        }

        SetFromControls();
    }

    /// <summary>
    /// Decides whether to display the window or not. Once decided, GameButtonWindow.PreRender can calculate the correct width.
    /// </summary>
    public override void PerformPreGUILogic()
    {
        // In the galaxy view only the Global window stays eligible. The other conditions hide
        // every category.
        if (Game.Instance == null ||
            Game.Instance.InLobby ||
            Game.Instance.IsExportingUnitRelativeChart ||
            Game.Instance.RunStatus == RunStatus.GameStart ||
            ZenmevelGUIManager.Instance.GetHasOpenGameHUDSuppressingWindow() ||
            (Game.Instance.ShowGalaxyView && GameButtonCategory != GameButtonCategory.Global))
        {
            ShouldBeDrawnNextGUIFrame = false;
        }
        else
        {
            bool AtLeastOneVisibleButton = false;
            for (int i = 0; i < Game.Instance.ButtonRows.Count; i++)
            {
                // Only the first visible button of each row is checked, and the inner loop stops
                // there whether or not its category matches.
                foreach (GameButton gameButton in Game.Instance.ButtonRows[i])
                    if (gameButton.IsVisible)
                    {
                        if (GameButtonTypeData.Dictionary[(int)(gameButton.Type)].Category == GameButtonCategory)
                            AtLeastOneVisibleButton = true;

                        break;
                    }

                // We don't need to keep looking once we've found a visible one we care about
                if (AtLeastOneVisibleButton)
                    break;
            }

            // The flag is written only when the result changes.
            if (AtLeastOneVisibleButton != ShouldBeDrawnNextGUIFrame)
                ShouldBeDrawnNextGUIFrame = AtLeastOneVisibleButton;
        }
    }

    private static readonly List<IBoundedSelfRenderer> tempButtonList = new List<IBoundedSelfRenderer>();

    /// <summary>
    /// Actually arranges the buttons and resizes the window
    /// </summary>
    protected override bool SubclassPreRender()
    {
        // Step 1: iterate through the button rows, checking for the correct category
        int gameButtonRowIndex = 0, buttonSetIndex = 0;
        // Holds the widest row, counted in cells including inner gaps, and later sets the window
        // width.
        int largestButtonCountInARow = 0;
        // Once any row of this category has been found, later rows keep their hidden buttons as
        // gaps from their first cell onward.
        bool AtLeastOnePreviouslyUncompactedRowFound = false;
        while (gameButtonRowIndex < Game.Instance.ButtonRows.Count && buttonSetIndex < buttonSets.Count)
        {
            GameButton[] buttonRow = Game.Instance.ButtonRows[gameButtonRowIndex];
            ZenmevelButtonSetSelfRender buttonSet = buttonSets[buttonSetIndex];
            tempButtonList.Clear();
            int visibleCategory = 0;
            int consecutiveBlanks = 0;
            bool visibleCategoryFoundInThisRow = false;
            foreach (GameButton gameButton in buttonRow)
            {
                // Rather than looping through the array once to check if anything will be in it and a second time to assign the buttons,
                // this is combining the two, though it means we have to get creative when it comes to using the array index.
                if (!gameButton.IsVisible)
                {
                    // A hidden button becomes a null gap only after this window has started a row,
                    // so leading blanks of the first matching row are dropped. Visible buttons of
                    // other categories leave no gap.
                    if (tempButtonList.Count > 0 || AtLeastOnePreviouslyUncompactedRowFound)
                    {
                        tempButtonList.Add(null);
                        consecutiveBlanks++;
                    }
                }
                else
                {
                    if (GameButtonTypeData.Dictionary[(int)(gameButton.Type)].Category == GameButtonCategory)
                    {
                        tempButtonList.Add(gameButton);
                        visibleCategory++;
                        // Gaps count toward the width only when a matching button follows them.
                        // For the row [A, hidden, B, hidden], the list is [A, null, B, null] but
                        // visibleCategory is 3, so the set is 120 px wide.
                        visibleCategory += consecutiveBlanks;
                        consecutiveBlanks = 0;
                        AtLeastOnePreviouslyUncompactedRowFound = true;
                        visibleCategoryFoundInThisRow = true;
                    }
                }
            }
            // Only rows that contain a button of this category use up a set. Once the sets run
            // out, the remaining rows are ignored.
            if(tempButtonList.Count > 0 && visibleCategoryFoundInThisRow)
            {
                buttonSet.SetItems(tempButtonList);
                buttonSet.SetWidth(40*visibleCategory);
                buttonSetIndex++;
                if (largestButtonCountInARow < visibleCategory)
                    largestButtonCountInARow = visibleCategory;
            }
            gameButtonRowIndex++;
        }
        // Step 2: hide any excess sets and reposition the ones that are in use
        int verticalOffset = 10 + 50 * (buttonSetIndex - 1);
        for (int i = 0; i < buttonSets.Count; i++)
        {
            ZenmevelButtonSetSelfRender set = buttonSets[i];
            if (i >= buttonSetIndex)
            {
                set.IsVisible = false;
                // Unused sets are hidden and moved back to y 0.
                set.childBounds.y = 0;
            }
            else
            {
                set.IsVisible = true;
                set.childBounds.y = verticalOffset;
                verticalOffset -= 50;
            }
        }
        SetFromControls();
        // Step 3: resize this window before drawing
        SetWidth(40 * largestButtonCountInARow);
        // The bottom starts 10 px above the screen edge and rises to 15 px above the top of any
        // earlier window in Instances that is being drawn. With a height of 1080 and the Global
        // window's yMin at 1000, the limit is 985.
        int lowestYCoordinate = Game.Instance.ActualHeight - 10;
        for (int i = 0; i < Instances.Count; i++)
        {
            GameButtonWindow window = Instances[i];
            if (window == this)
                break;
            int currentYCoordinate = ((int)window.Bounds.yMin) - 15;
            if (window.ShouldBeDrawnNextGUIFrame && currentYCoordinate < lowestYCoordinate)
                lowestYCoordinate = currentYCoordinate;
        }
        SetPosition(10, lowestYCoordinate - Bounds.height);
        return true;
    }

    private void HandleButtonClick(IBoundedSelfRenderer ClickedBaseItem, bool IsDoubleClick)
    {
        // A null item is a gap cell, and clicking it does nothing.
        if (ClickedBaseItem == null)
            return;
        GameButton ClickedItem = (GameButton)(ClickedBaseItem);
        ClickType buttonClickType = ZenmevelMouseInput.NonGUIInstance.ForGUI_GetClickType();
        // Passes whether the click was a left click.
        ClickedItem.DoTypeClicked(buttonClickType == ClickType.Left, true);
    }

    private void HandleButtonMouseover(IBoundedSelfRenderer BaseItem)
    {
        if (BaseItem == null)
            return;
        GameButton button = (GameButton)(BaseItem);
        button.HandleMouseover();
    }

    /// <summary>
    /// Returns the top of the Global window, or 0 when Instances has no Global window.
    /// </summary>
    public static int GetTopYOfGlobalGameButtonWindow()
    {
        int highestYCoordinate = 0;
        for (int i = 0; i < GameButtonWindow.Instances.Count; i++)
        {
            GameButtonWindow window = GameButtonWindow.Instances[i];
            if (window.GameButtonCategory == GameButtonCategory.Global)
                highestYCoordinate = (int)window.Bounds.yMin;
        }
        return highestYCoordinate;
    }
}
