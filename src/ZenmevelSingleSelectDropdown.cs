/*
 * Shows the selected item of a list in a clickable box and, when expanded, a scrolling popup of
 * the items from which the user picks one. An item is drawn as text, a Texture2D or a row of
 * GameImage, depending on what the item delegate returns. Render saves the box's screen bounds and
 * the mouse position. RenderPopupContent uses them to size and place the popup and publishes its
 * window bounds, so it depends on a Render call having run first. RenderActualPopupContent then
 * draws the rows from those saved rectangles. Expansion, the filter textbox and selection-change
 * callbacks all go through the shared ZenmevelGUIManager instance.
 */
#pragma warning disable 0219,1591
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Zenmevel.Universal;

/// <summary>
/// Receives the newly chosen item and the one it replaced; when the selection is cleared from the
/// popup, the new item is default(T).
/// </summary>
public delegate void ZenmevelSingleSelectSelectionChangedDelegate<T> (T NewItemSelected, T FormerItemSelected);
/// <summary>
/// Returns what to show for an item: a string, Texture2D or GameImage[] gets drawn and any other
/// type draws nothing. ReturnFullString is false for the closed box and for size measurement, and
/// true for popup rows and filtering.
/// </summary>
public delegate object ZenmevelSingleSelectItemDelegate<T>(T Item, bool ReturnFullString);
public delegate void ZenmevelSingleSelectItemMouseoverDelegate<T>(T Item);
public class ZenmevelSingleSelectDropdown<ItemType> : AbstractZenmevelControl {
  /// <summary>
  /// Extra pixels added to the popup width, on top of the control width and the 20 kept for a
  /// scrollbar.
  /// </summary>
  public int AmountToAddToPopupWidth;
  private bool autoSizesWidthToItems;
  /// <summary>
  /// Text colors keyed by an item's position in the full, unfiltered list; items without an entry
  /// draw white.
  /// </summary>
  public Dictionary<int, Color> ItemTextColors;
  public bool AllowTextFiltering;
  public bool IncludeClearingButtonInDropdown;
  /// <summary>
  /// selectedIndex points into this list, so any change to its contents can shift which item counts
  /// as selected.
  /// </summary>
  private readonly List<ItemType> items = new List<ItemType>();
  private ZenmevelSingleSelectSelectionChangedDelegate<ItemType> selectionChangedDelegate;
  private ZenmevelSingleSelectItemDelegate<ItemType> itemDelegate;
  private ZenmevelSingleSelectItemMouseoverDelegate<ItemType> itemMouseoverDelegate;
  /// <summary>
  /// -1 means no selection; GetSelectedItem and Render also treat an index at or past items.Count
  /// as none.
  /// </summary>
  private int selectedIndex = -1;
  /// <summary>
  /// Height in pixels of every popup row, including the clearing row; it stays -1 until
  /// SetHeightPerItem is called, and popup heights are multiples of it.
  /// </summary>
  private int heightPerItem = -1;
  /// <summary>
  /// Control bounds minus the scroll offset, saved by Render so that the popup can be placed in
  /// screen space.
  /// </summary>
  private Rect lastAbsBounds;
  /// <summary>
  /// Saved by Render and compared against row bounds in RenderActualPopupContent to fire the
  /// mouseover callback.
  /// </summary>
  private Vector3 lastMousePositionFromTopLeft;
  //used to draw images centered in buttons, a little more sensibly
  //-- positive numbers are right/down, negative numbers are left/up
  public int InternalContentDrawingOffsetX; 
  public int InternalContentDrawingOffsetY;
  private Rect scrollViewRect;
  private Vector2 scrollPosition;
  public int DropdownWindowID;
  /// <summary>
  /// Full height of the rows that pass the filter, before the popup is clamped to the screen.
  /// </summary>
  private int maxPossibleHeight;
  private Rect popupBounds;
  /// <summary>
  /// The popup rectangle grown by 6 px on each side; its origin also converts row bounds to screen
  /// space for mouseover tests.
  /// </summary>
  private Rect windowBoxBounds;
  //Text filtering
  private string TextFiltering_Content = string.Empty;
  /// <summary>
  /// Zero or less means no limit; otherwise the filter text must stay strictly shorter than this.
  /// </summary>
  private int TextFiltering_MaxTextLength = 0;
  /// <summary>
  /// Static, so every dropdown focuses its filter field under this same control name.
  /// </summary>
  private static string TextFiltering_CurrentActiveTextboxName = "onlytextbox";
  /// <summary>
  /// While positive, each Render moves the caret to the end of the text and counts down by one.
  /// </summary>
  private int TextFiltering_SetCursorToEndOfControlOnNextNumberOfRenders = 0;
  private bool ShouldSetTexboxFocusOnNextRender = false;

  public ZenmevelSingleSelectDropdown() {
    // Asks the GUI manager once per instance for a window ID in the top tier.
    this.DropdownWindowID = ZenmevelGUIManager.GetNextWindowIDForTier( WindowOrderTier.Top );
  }

  /// <summary>
  /// Replaces the list and clears the selection, even when the previously selected item is in the
  /// new list.
  /// </summary>
  public void SetItems( IEnumerable<ItemType> Items ) {
    this.items.Clear();
    if ( Items != null )
      this.items.AddRange( Items );
    this.selectedIndex = -1;
    
    //remeasure our size
    if ( this.AutoSizesToItems ) {
      // With auto-sizing on, the control takes the largest width and the largest height found
      // among all items; these may come from different items.
      object itemString;
      Vector2 measurements;
      float maxWidth = 0, maxHeight = 0;
      for ( int i = 0; i < this.items.Count; i++ ) {
        ItemType ThisItem = this.items[i];
        // The delegate is read now, so SetItemDelegate must be called before SetItems for it to
        // affect the measured size.
        if ( this.itemDelegate != null )
          itemString = this.itemDelegate( ThisItem, false );
        else
          itemString = ThisItem == null ? null : ThisItem.ToString();
        if ( itemString != null ) {
          if ( itemString is Texture2D ) {
            Texture2D asTexture = (Texture2D)itemString;
            if ( maxWidth < asTexture.width )   maxWidth = asTexture.width;
            if ( maxHeight < asTexture.height ) maxHeight = asTexture.height;
          } else if ( itemString is GameImage[] ) {
            GameImage[] asImageArray = (GameImage[])itemString;
            if ( asImageArray.Length > 0 && asImageArray[0].Texture != null ) {
              float testWidth = asImageArray[0].Texture.width * asImageArray.Length;
              // Both dimensions scale by the image count: three 16x16 images measure 48 wide and
              // 48 tall.
              float testHeight = asImageArray[0].Texture.height * asImageArray.Length; //square it in usage
              if ( maxWidth < testWidth )  maxWidth = testWidth;
              if ( maxHeight < testHeight )  maxHeight = testHeight;
            }
          } else if ( itemString is string ) {
            measurements = Game.Instance.renderer.MeasureButtonText( itemString.ToString() );
            if ( maxWidth < measurements.x ) maxWidth = measurements.x;
            if ( maxHeight < measurements.y ) maxHeight = measurements.y;
          }
        }
      } //end for i over items
      // With no measurable items, both the width and the height become 0.
      this.SetWidth( maxWidth );
      this.SetHeight( maxHeight );
    }
  }

  /// <summary>
  /// Returns the live list rather than a copy; editing it skips the selection reset that SetItems
  /// performs.
  /// </summary>
  public List<ItemType> GetItems() {
    return this.items;
  }

  public bool AutoSizesToItems {
    get {
      return this.autoSizesWidthToItems;
    }
    set {
      this.autoSizesWidthToItems = value;
    }
  }

  /// <summary>
  /// Matching uses Equals, so among duplicates the first equal item is selected; an item that is
  /// not in the list clears the selection.
  /// </summary>
  public void SetSelectedItem( ItemType NewSelectedItem ) {
    if ( this.items.Contains( NewSelectedItem ) ) {
      this.selectedIndex = this.items.IndexOf( NewSelectedItem );
    } else {
      this.selectedIndex = -1;
    }
  }

  /// <summary>
  /// Stored without a range check; a value at or past the item count reads as no selection.
  /// </summary>
  public void SetSelectedItemByIndex( int NewIndex ) {
    this.selectedIndex = NewIndex;
  }

  public void SetSelectedItemToRandom() {
    if ( this.items.Count == 0 )
      return;
    this.selectedIndex = Configuration.NonSimRandom.Next(0, this.items.Count-1 );
  }

  public void SetSelectionToFirstItemIfCurrentlyNull() {
    if ( this.selectedIndex == -1 && this.items.Count > 0 )
      this.selectedIndex = 0;
  }

  public void ClearSelectedItem() {
    this.selectedIndex = -1;
  }

  public ItemType GetSelectedItem() {
    if ( this.selectedIndex == -1 || this.selectedIndex >= this.items.Count )
      return default(ItemType );
    return this.items[this.selectedIndex];
  }

  public int GetIndexOfSelection() {
    return this.selectedIndex;
  }

  /// <summary>
  /// Checks only for -1, so it can return true while GetSelectedItem returns default for an index
  /// past the end of the list.
  /// </summary>
  public bool HasSelectedItem() {
    return ( this.selectedIndex != -1 );
  }

  public void SetHeightPerItem( int HeightPerItem ) {
    this.heightPerItem = HeightPerItem;
  }

  public void SetSelectionChangedDelegate( ZenmevelSingleSelectSelectionChangedDelegate<ItemType> NewSelectionChangedDelegate ) {
    this.selectionChangedDelegate = NewSelectionChangedDelegate;
  }

  public void SetItemDelegate( ZenmevelSingleSelectItemDelegate<ItemType> NewItemDelegate ) {
    this.itemDelegate = NewItemDelegate;
  }

  public void SetItemMouseoverDelegate( ZenmevelSingleSelectItemMouseoverDelegate<ItemType> NewItemMouseoverDelegate ) {
    this.itemMouseoverDelegate = NewItemMouseoverDelegate;
  }

  /// <summary>
  /// Draws the closed box, or the filter field when filtering is on and this dropdown is expanded,
  /// and turns clicks into expanding or collapsing.
  /// </summary>
  public override void Render( Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft ) {
    Rect bounds = this.GetBounds( ParentBounds );
    Rect labelBounds = bounds;

    // Saved because RenderPopupContent and RenderActualPopupContent run later without the parent
    // bounds or the scroll position.
    this.lastAbsBounds = bounds;
    this.lastAbsBounds.x -= EffectiveScrollPosition.x;
    this.lastAbsBounds.y -= EffectiveScrollPosition.y;
    this.lastMousePositionFromTopLeft = MousePositionFromTopLeft;
      
    object itemObject = null;
    Texture2D itemTexture = null;
    GameImage[] itemImageArray = null;
    // With no delegate the label is the item's ToString; with a delegate, a texture or an image
    // array is kept for the drawing step below.
    if ( this.selectedIndex == -1 || this.selectedIndex >= this.items.Count ) {
      itemObject = Language.NoneSelected;
    } else if ( this.itemDelegate == null ) {
      itemObject = this.items[this.selectedIndex].ToString();
    } else {
      itemObject = this.itemDelegate( this.items[this.selectedIndex], false );
      if ( itemObject is Texture2D ) {
        itemTexture = (Texture2D)itemObject;
      } else if ( itemObject is GameImage[] ) {
        itemImageArray = (GameImage[])itemObject;
      }
    }

    bool shouldExpand = false;
    
    // In normal mode the whole box is an invisible button; this mode is used when filtering is off
    // or when this dropdown is not the expanded one.
    if (!this.AllowTextFiltering || ZenmevelGUIManager.Instance.ExpandedDropdown != this) {
      shouldExpand = GUI.Button( bounds, string.Empty, GUI.skin.customStyles[9] );
      // A pass without a click releases the filter textbox, so it stays active only while this
      // dropdown is expanded in filtering mode.
      if(!shouldExpand && ZenmevelGUIManager.Instance.ActiveTextbox == this)
        ZenmevelGUIManager.Instance.ActiveTextbox = null;
    } else {
      itemObject = string.Empty; //No drawing necessary
      shouldExpand = false;
      
      // While the dropdown is expanded, a mouse-down on the field counts as the toggle click, and
      // the check below turns it into a close.
      if ( bounds.Contains( MousePositionFromTopLeft ) && Event.current.isMouse && Event.current.type == EventType.MouseDown ) {
        shouldExpand = true;
      } else if ( ZenmevelGUIManager.Instance.ActiveTextbox == this ) {
        GUI.SetNextControlName( TextFiltering_CurrentActiveTextboxName );
        string oldText = this.TextFiltering_Content;
        var newText = GUI.TextField( bounds, this.TextFiltering_Content );
        if (ShouldSetTexboxFocusOnNextRender) {
          GUI.FocusControl(TextFiltering_CurrentActiveTextboxName);
          ShouldSetTexboxFocusOnNextRender = false;
        }
        // Implements stealing control set by TextFiltering_SetAsActiveTextbox through encapsulating private method: TextFiltering_SetCursorToEndOfControl
        if ( TextFiltering_SetCursorToEndOfControlOnNextNumberOfRenders > 0 ) {
          TextEditor nativeField = (TextEditor) GUIUtility.GetStateObject( typeof( TextEditor ), GUIUtility.keyboardControl);
          if ( nativeField != null )
            nativeField.MoveTextEnd();
          TextFiltering_SetCursorToEndOfControlOnNextNumberOfRenders--;
        }
        // Apply changes
        if ( this.IsEnabled ) {
          // Edits apply only while the control is enabled, and the strict comparison keeps the
          // text below the limit: with a limit of 10, at most nine characters are kept.
          if ( this.TextFiltering_MaxTextLength <= 0 || newText.Length < TextFiltering_MaxTextLength )
            this.TextFiltering_Content = newText;
        }
      }
    }
    // A disabled dropdown never expands or collapses from its own clicks.
    shouldExpand = this.IsEnabled && shouldExpand;
    if (shouldExpand) {
      // The dropdown closes if it is already open, or if the last expand change was under 200 ms
      // ago, so a second click within 200 ms collapses it instead of reopening it. Otherwise it
      // becomes the expanded dropdown and the time is recorded.
      if ( ZenmevelGUIManager.Instance.ExpandedDropdown == this || (System.DateTime.Now - ZenmevelGUIManager.Instance.LastDropdownExpandedChangedTime).TotalMilliseconds < 200 ) {
        ZenmevelGUIManager.Instance.CloseExpandedDropdownAndActiveTextbox();
      } else {
        ZenmevelGUIManager.Instance.ExpandedDropdown = this;
        ZenmevelGUIManager.Instance.LastDropdownExpandedChangedTime = System.DateTime.Now;
        // ExpandedDropdown is set first, so the check against a different expanded dropdown in
        // TextFiltering_SetAsActiveTextbox passes.
        if(this.AllowTextFiltering)
          this.TextFiltering_SetAsActiveTextbox();
      }
    }

    // Any string result is drawn as text, including the none-selected label and the empty string
    // that blanks the box while filtering; its color is looked up by selectedIndex.
    if ( itemObject is string ) {
      Color textColor = ColorMath.White;
      if ( this.ItemTextColors != null && this.ItemTextColors.ContainsKey( this.selectedIndex ) )
        textColor = this.ItemTextColors[this.selectedIndex];
      ZenmevelGUIManager.Instance.DrawTextViaRenderer( bounds, itemObject.ToString(), FontType.LightNormalNowrap, true, true, textColor );
    }

    // Images are drawn only on the last OnGUI call before the repaint, while text is drawn on
    // every pass.
    if ( Game.IsLastOnGUICallBeforeActualRepaint ) {
      if ( itemTexture != null ) {
        Game.Instance.renderer.DrawGUITexture( itemTexture, bounds.xMin+2 + this.InternalContentDrawingOffsetX, (bounds.yMin+2) + this.InternalContentDrawingOffsetY );
      } else if ( itemImageArray != null ) {
        float nextOffsetX = bounds.xMin + 2;
        // Images are laid left to right, each advancing by its texture width; an image without a
        // texture adds no width.
        for ( int j = 0; j < itemImageArray.Length; j++ ) {
          GameImage image = itemImageArray[j];
          Game.Instance.renderer.DrawGUIImage( image, nextOffsetX, bounds.yMin + 2 );
          if ( image.Texture != null )
            nextOffsetX += image.Texture.width;
        }
      }
    }

    // Mouseover reports only the selected item, and only when the base check passes, the pointer
    // is inside the box and the index is in range.
    if ( this.TryMouseoverEvent( bounds, MousePositionFromTopLeft ) && this.itemMouseoverDelegate != null )
      if ( bounds.Contains( MousePositionFromTopLeft ) )
        if ( this.selectedIndex > -1 && this.selectedIndex < this.items.Count )
          this.itemMouseoverDelegate( this.items[this.selectedIndex] );
  }

  private void TextFiltering_SetText( string NewText ) {
    this.TextFiltering_Content = NewText;
  }
  private string TextFiltering_GetText() {
    return this.TextFiltering_Content;
  }

  /// <summary>
  /// Takes the manager's single active-textbox slot and requests keyboard focus on the next Render;
  /// this is refused while a different dropdown is expanded.
  /// </summary>
  private void TextFiltering_SetAsActiveTextbox() {
    //Already active, do not reset focus
    if ( ZenmevelGUIManager.Instance.ActiveTextbox == this )
      return;

    // Denied if dropdown already expanded
    if ( ZenmevelGUIManager.Instance.ExpandedDropdown != null && ZenmevelGUIManager.Instance.ExpandedDropdown != this)
      return;

    ZenmevelGUIManager.Instance.ActiveTextbox = this;
    ShouldSetTexboxFocusOnNextRender = true;
  }

  public override Rect GetLastPopupContentBounds() {
    return this.popupBounds;
  }

  /// <summary>
  /// Only computes the popup rectangle and publishes the window bounds; the rows are drawn in
  /// RenderActualPopupContent.
  /// </summary>
  public override void RenderPopupContent() {
    int margin = 12;
    
    //Count custom displayed number if text filtering is on
    int rowsNeededToDisplay;
    // Without filtering every item gets a row; with filtering, only items whose full string
    // contains the filter text count.
    if(!this.AllowTextFiltering)
      rowsNeededToDisplay = this.items.Count;
    else {
      rowsNeededToDisplay = 0;
      for ( int i = 0; i < items.Count; i++ ) {
        ItemType ThisItem = this.items[i];
        object itemObject = null;
        if ( this.itemDelegate == null ) {
          itemObject = ThisItem.ToString();
        } else {
          itemObject = this.itemDelegate( ThisItem, true );
        }
        //Text filter
        if(this.AllowTextFiltering && this.TextFiltering_Content.Length > 0 && !itemObject.ToString().ToLower().Contains( this.TextFiltering_Content.ToLower() ) ) {
          // The comparison lowercases both sides, so the filter "SW" keeps an item named
          // "Longsword".
          continue;
        }
        rowsNeededToDisplay++;
      }
    }
    ///end custom count
    this.maxPossibleHeight = this.heightPerItem*rowsNeededToDisplay + ( this.IncludeClearingButtonInDropdown ? this.heightPerItem : 0 );
    // Height is the row count times heightPerItem, plus one row for the clearing button: 20 px
    // rows, 5 matches and the button give 120. The width gains 20 plus AmountToAddToPopupWidth.
    this.popupBounds = this.lastAbsBounds;
    this.popupBounds.height = this.maxPossibleHeight;
    this.popupBounds.width += 20 + this.AmountToAddToPopupWidth; //just a bit more room for a scrollbar

    // Capped at 30 px less than the screen height.
    if ( this.popupBounds.height > Game.Instance.ActualHeight - 30 ) //leeway space
      this.popupBounds.height = Game.Instance.ActualHeight - 30;

    // spaceAbove is the room from the box's bottom edge down to the screen bottom, and spaceBelow
    // is the room from the screen top to the box's top edge, each less the 12 px margin. On an 800
    // px screen with the box spanning 680 to 700, these are 88 and 668, so a 120 px popup opens
    // above the box at y = 548.
    int spaceAbove = Game.Instance.ActualHeight - (int)this.lastAbsBounds.yMax - margin;
    int spaceBelow = (int)this.lastAbsBounds.yMin - margin;
    if ( this.popupBounds.height < spaceAbove ) {
      this.popupBounds.y = this.lastAbsBounds.yMax + margin; //fits, go below
    } else if ( this.popupBounds.height < spaceBelow ) {
      this.popupBounds.y = this.lastAbsBounds.yMin - margin - this.popupBounds.height; //fits, go above
    } else if ( spaceAbove > spaceBelow ) {
      this.popupBounds.y = this.lastAbsBounds.yMax + margin; //go below, resizing to fit what space we have
      this.popupBounds.height = Game.Instance.ActualHeight - margin - popupBounds.yMin;
    } else {
      this.popupBounds.y = margin; //go above, resizing to fit what space we have
      this.popupBounds.height = this.lastAbsBounds.yMin - margin;
    }
    if ( this.popupBounds.xMax > Game.Instance.ActualWidth ) {
      //snap it back in
      this.popupBounds.x = Game.Instance.ActualWidth - popupBounds.width;
    }
    
    // A value of -1 disables this limit; otherwise the height is cut so that the bottom ends at
    // that y.
    if ( this.RestrictExpandedDropdownToBeAboveThisY != -1 && this.popupBounds.yMax > RestrictExpandedDropdownToBeAboveThisY ) {
      this.popupBounds.height = this.RestrictExpandedDropdownToBeAboveThisY - popupBounds.y;
    }

    // Six pixels of padding on each side; the manager receives these bounds for the separate
    // window call.
    this.windowBoxBounds = new Rect( popupBounds.x-6, popupBounds.y-6, popupBounds.width+12, popupBounds.height+12 );
    ZenmevelGUIManager.Instance.ExpandedDropdownWindowBounds = windowBoxBounds;
    //The actual window itself happens in its own GUI call
  }

  /// <summary>
  /// Reads popupBounds, maxPossibleHeight and windowBoxBounds from the last RenderPopupContent, so
  /// it must follow that call.
  /// </summary>
  public override void RenderActualPopupContent( int WindowLeftX, int WindowTopY ) {
    // The content is 20 px narrower than the popup, the scrollbar room added earlier, and never
    // shorter than the view.
    this.scrollViewRect.width = popupBounds.width-20;
    this.scrollViewRect.height = this.maxPossibleHeight;
    if ( this.scrollViewRect.height < popupBounds.height )
      this.scrollViewRect.height = popupBounds.height;
    // Offset by 6 to sit inside the window box padding.
    Rect viewBounds = new Rect( WindowLeftX+6, WindowTopY+6, this.popupBounds.width, this.popupBounds.height );
    this.scrollPosition = GUI.BeginScrollView( viewBounds, this.scrollPosition, this.scrollViewRect, false, false );
    viewBounds.width -= 20;

    float nextY = 0;
    object itemObject;
    Texture2D itemTexture = null;
    GameImage[] itemImageArray = null;

    Rect bounds;

    //Scrolling
    Rect visibleBounds = new Rect(this.scrollPosition.x, this.scrollPosition.y, viewBounds.width, viewBounds.height);

    // The optional first row clears the selection and pushes the item rows down by one row height.
    if ( this.IncludeClearingButtonInDropdown ) {
      bounds = new Rect( 0, nextY, viewBounds.width, this.heightPerItem );
      if ( GUI.Button( bounds, string.Empty, GUI.skin.customStyles[0] ) ) {
        ItemType oldSelection = this.GetSelectedItem();
        this.ClearSelectedItem();
        if ( this.selectionChangedDelegate != null ) {
          // Reports default(ItemType) as the new item; the delegate is handed to the manager's
          // SetClickDelegateToBeCalled rather than invoked here.
          ZenmevelGUIManager.Instance.SetClickDelegateToBeCalled( this.selectionChangedDelegate, default(ItemType), oldSelection );
        }
        ZenmevelGUIManager.Instance.ExpandedDropdown = null;
      }
      
      ZenmevelGUIManager.Instance.DrawTextViaRenderer( bounds, Language.Current.GetValue( "ClearSelection" ), FontType.LightNormalNowrap, true, true );
      nextY += bounds.height;
    }
    // Incremented before the filter skip, so it always equals i and colors stay keyed to the
    // unfiltered position, as in Render.
    int actualIndex = -1;
    for ( int i = 0; i < items.Count; i++ ) {
      ItemType ThisItem = this.items[i];
      itemObject = null;
      itemTexture = null;
      itemImageArray = null;
      actualIndex++;
      if ( this.itemDelegate == null ) {
        itemObject = ThisItem.ToString();
      } else {
        itemObject = this.itemDelegate( ThisItem, true );
        if ( itemObject is Texture2D ) {
          itemTexture = (Texture2D)itemObject;
        } else if ( itemObject is GameImage[] ) {
          itemImageArray = (GameImage[])itemObject;
        }
      }

      //Text filtering
      if(this.AllowTextFiltering && this.TextFiltering_Content.Length > 0 && !itemObject.ToString().ToLower().Contains( this.TextFiltering_Content.ToLower() ) ) {
        continue;
      }

      // Rows stack from y = 0 in scroll-content coordinates, and filtered-out items take no row.
      bounds = new Rect( 0, nextY, viewBounds.width, this.heightPerItem );
      if ( GUI.Button( bounds, string.Empty, GUI.skin.customStyles[0] ) ) {
        ItemType oldSelection = this.GetSelectedItem();
        // Selection goes through SetSelectedItem, so with duplicate equal items the first one
        // becomes selected; the popup then collapses.
        this.SetSelectedItem( ThisItem );
        if ( this.selectionChangedDelegate != null ) {
          ZenmevelGUIManager.Instance.SetClickDelegateToBeCalled( this.selectionChangedDelegate, ThisItem, oldSelection );
        }
        ZenmevelGUIManager.Instance.ExpandedDropdown = null;
      }
      
      if ( Game.IsLastOnGUICallBeforeActualRepaint ) {
        if ( itemTexture != null ) {
          Game.Instance.renderer.DrawGUITexture( itemTexture, bounds.xMin+2 + this.InternalContentDrawingOffsetX, bounds.yMin+2 + this.InternalContentDrawingOffsetY );
        } else if ( itemImageArray != null ) {
          float nextOffsetX = bounds.xMin + 2;
          for ( int j = 0; j < itemImageArray.Length; j++ ) {
            GameImage image = itemImageArray[j];
            Game.Instance.renderer.DrawGUIImage( image, nextOffsetX, bounds.yMin + 2 );
            if ( image.Texture != null )
              nextOffsetX += image.Texture.width;
          }
        }
      }

      if ( itemObject is string ) {
        Color textColor = ColorMath.White;
        if ( this.ItemTextColors != null && this.ItemTextColors.ContainsKey( actualIndex ) )
          textColor = this.ItemTextColors[actualIndex];
        ZenmevelGUIManager.Instance.DrawTextViaRenderer( bounds, itemObject.ToString(), FontType.LightNormalNowrap, true, true, textColor );
      }
      
      nextY += bounds.height;

      if ( this.itemMouseoverDelegate != null ) {
        Vector2 bottomLeftCorner = new Vector2( bounds.xMin, bounds.yMin );
        Vector2 topRightCorner = new Vector2( bounds.xMax, bounds.yMax );
        // visibleBounds is in scroll-content coordinates; a row counts as visible if its (xMin,
        // yMin) or (xMax, yMax) corner lies inside it.
        if ( visibleBounds.Contains( bottomLeftCorner ) || visibleBounds.Contains( topRightCorner ) ) {
          bounds.x += windowBoxBounds.x - scrollPosition.x; //I thought we should just be able to use those offsets to satisfy this IF, but it turns out GUI.EndScrollView seems to mess with the results
          bounds.y += windowBoxBounds.y - scrollPosition.y;
          // The mouse position is the one saved by Render and must also fall inside the window
          // box.
          if ( bounds.Contains( lastMousePositionFromTopLeft ) && windowBoxBounds.Contains( lastMousePositionFromTopLeft ) )
            this.itemMouseoverDelegate( ThisItem );
        }
      }
    }

    // Closes the scroll view opened by BeginScrollView above.
    GUI.EndScrollView();
  }
}
