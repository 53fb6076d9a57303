/*
 * Shows a generic list of items as a grid of buttons inside a Unity scroll view, with an integer
 * selection state for each item. The items and selectionStates lists are matched by index;
 * SetItems, AddItem and ClearItems change both together. Render lays the buttons out row by row
 * and asks the click delegate for an item's new state when it is clicked. It fires the change
 * delegate only when that state differs, and reports hovered items to the mouseover delegate.
 * MemorizeSelectionStates and RecallSelectionStates carry states across a SetItems call by
 * matching equal items.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;

public class ZenmevelButtonSpinnerSet<ItemType> : AbstractZenmevelControl{
	public bool SuppressHighlightStyleForSelectedItems = false;
	/// <summary>
	/// Null until the first MemorizeSelectionStates call, and RecallSelectionStates does nothing
	/// while it is null.
	/// </summary>
	Dictionary<ItemType, int> rememberedSelectionStates = null;
	public bool AlwaysShowScrollbar = false;

	List<ItemType> items = new List<ItemType>();
	/// <summary>
	/// Entry i belongs to items[i]; 0 means unselected, and any value above 0 counts as selected
	/// throughout this class.
	/// </summary>
	List<int> selectionStates = new List<int>();
	private ZenmevelButtonSpinnerClickDelegate<ItemType> itemClickedDelegate = null;
	private ZenmevelButtonSpinnerOnChangeDelegate<ItemType> onChangeDelegate = null;
	private ZenmevelButtonSpinnerSetItemToGUIContentDelegate<ItemType> itemToGUIContentDelegate = null;
	ZenmevelButtonSetItemMouseoverDelegate<ItemType> itemMouseoverDelegate = null;

	private Rect scrollViewRect;
	private Vector2 scrollPosition;
	/// <summary>
	/// Starts at zero size, which makes Render use a fixed content height of 10.
	/// </summary>
	private ZenmevelSize sizePerItem = ZenmevelSize.Create( 0, 0 );

	public void SetItems(IEnumerable<ItemType> Items){
		this.items.Clear();
		this.selectionStates.Clear();
		if (Items != null){
			this.items.AddRange(Items);
			// Every new item starts unselected; call RecallSelectionStates afterwards to restore
			// memorized states.
			while (this.selectionStates.Count < this.items.Count) {
				this.selectionStates.Add( 0 );
			}
		}
	}
	public void MemorizeSelectionStates(){
		if (this.rememberedSelectionStates == null) {
			this.rememberedSelectionStates = new Dictionary<ItemType, int>();
		}
		else{
			this.rememberedSelectionStates.Clear();
		}

		// Only states above 0 are stored, so a later recall never deselects anything; if an item
		// appears twice, the later index's value wins.
		for (int i = 0; i < this.selectionStates.Count; i++) {
			if ( this.selectionStates[i] > 0 ){
				this.rememberedSelectionStates[ this.items[i] ] = this.selectionStates[i];
			}
		}
	}
	public void RecallSelectionStates(){
		if (this.rememberedSelectionStates == null) return;

		for (int i = 0; i < this.items.Count; i++) {
			// Items without a memorized entry keep their current state, which is 0 right after
			// SetItems.
			if ( this.rememberedSelectionStates.ContainsKey( this.items[i] ) ){
				this.selectionStates[i] = this.rememberedSelectionStates[ this.items[i] ];
			}
		}
	}
	/// <summary>
	/// Changes every matching item, not just the first; passing 0 as NewValue deselects them.
	/// </summary>
	public void AddSelectedItem( ItemType NewSelectedItem, int NewValue ){
		for (int i = 0; i < this.items.Count; i++) {
			if ( ( this.items[i] == null && NewSelectedItem == null ) ||
			   ( this.items[i] != null && NewSelectedItem != null && this.items[i].Equals( NewSelectedItem ) ) ){
				this.selectionStates[i] = NewValue;
			}
		}
	}
	public void ClearSelection(){
		for (int i = 0; i < this.items.Count; i++) {
			this.selectionStates[i] = 0;
		}
	}
	public List<ItemType> GetItems(){
		return items;
	}
	public void ClearItems(){
		this.items.Clear();
		this.selectionStates.Clear();
	}
	public void AddItem( ItemType Item ){
		this.items.Add( Item );
		this.selectionStates.Add( 0 );
	}
	public ItemType GetFirstSelectedItemOrNull(){
		for (int i = 0; i < this.items.Count; i++) {
			if (this.selectionStates[i] > 0 ){
				return this.items[i];
			}
		}
		// For value types this is the type's default, which can't be told apart from a selected
		// item equal to that default.
		return default( ItemType );
	}
	public int SelectedItemCount{
		get{
			int count = 0;
			for (int i = 0; i < this.items.Count; i++) {
				if ( this.selectionStates[i] > 0 ){
					count++;
				}
			}
			return count;
		}
	}
	/// <summary>
	/// Lazy iterator, so it reflects the states at the time it is enumerated.
	/// </summary>
	public IEnumerable<Pair<ItemType, int>> GetSelectedItems(){
		for (int i = 0; i < this.items.Count; i++) {
			if ( this.selectionStates[i] > 0 ){
				yield return Pair<ItemType, int>.Create(  this.items[i], this.selectionStates[i] );
			}
		}
	}
	public int TotalItemCount{
		get{
			return this.items.Count;
		}
	}
	public void SetSizePerItem( ZenmevelSize SizePerItem ){
		this.sizePerItem = SizePerItem;
	}
	public void SetItemClickedDelegate( ZenmevelButtonSpinnerClickDelegate<ItemType> NewItemClickedDelegate ){
		this.itemClickedDelegate = NewItemClickedDelegate;
	}
	public void SetOnChangeDelegate( ZenmevelButtonSpinnerOnChangeDelegate<ItemType> NewOnChangeDelegate ){
		this.onChangeDelegate = NewOnChangeDelegate;
	}
	public void SetItemToGUIContentDelegate( ZenmevelButtonSpinnerSetItemToGUIContentDelegate<ItemType> NewItemToGUIContentDelegate){
		this.itemToGUIContentDelegate = NewItemToGUIContentDelegate;
	}
	public void SetItemMouseoverDelegate( ZenmevelButtonSetItemMouseoverDelegate<ItemType> NewItemMouseoverDelegate ){
		this.itemMouseoverDelegate = NewItemMouseoverDelegate;
	}
	public override void Render( Rect ParentBounds, Vector2 EffectiveScrollPosition, Vector3 MousePositionFromTopLeft ){
		Rect selfBounds = GetBounds( ParentBounds );
		// Content width is childBounds width minus 20.
		scrollViewRect.width = childBounds.width - 20;
		if ( this.sizePerItem.Width > 0 && this.sizePerItem.Height > 0 ){
			// Example: width 380 and item width 100 give 3 per row; 7 items give ceil(2.33) = 3
			// rows and height 300.
			float itemsPerRow = Mathf.Floor( scrollViewRect.width / sizePerItem.Width );
			int rows = Mathf.CeilToInt( this.items.Count / itemsPerRow );
			scrollViewRect.height = this.sizePerItem.Height * rows;
		}
		else{
			scrollViewRect.height = 10;
		}
		// Content is never shorter than the visible area.
		if ( scrollViewRect.height < selfBounds.height ){
			scrollViewRect.height = selfBounds.height;
		}

		// The returned position is kept for the next frame; until EndScrollView, coordinates are
		// relative to the scroll content.
		this.scrollPosition = GUI.BeginScrollView( selfBounds, scrollPosition, scrollViewRect, false, this.AlwaysShowScrollbar );
			float outerLeftMargin = selfBounds.width - 20;
			
			float yValue = 0;
			
			ZenmevelGUIContent itemContent;
			float xValue = 0;
			int itemIndex = 0;
			bool isSelected = false;
			GUIStyle selectedButtonStyle = GUI.skin.customStyles[8];
			Color textColor = ColorMath.Yellow;

			Rect itemButtonRect;
		
			// The visible part of the content, in content coordinates, used for the mouseover
			// test.
			Rect scrollViewPort = new Rect( scrollPosition.x, scrollPosition.y, selfBounds.width, selfBounds.height );

			foreach (ItemType item in this.items) {
				if ( this.itemToGUIContentDelegate == null ){
					itemContent = ZenmevelGUIContent.GetNextFree( item.ToString() );
				}
				else{
					itemContent = this.itemToGUIContentDelegate( item, this.selectionStates[itemIndex] );
				}
				
				isSelected = this.selectionStates[ itemIndex ] > 0;
				
				itemButtonRect = new Rect( xValue, yValue, sizePerItem.Width, sizePerItem.Height );
				// The button has an empty label because the image and text are drawn over it
				// afterwards; the highlight style applies only to selected items when highlighting
				// isn't suppressed.
				if ( ( isSelected && !this.SuppressHighlightStyleForSelectedItems ) ? GUI.Button( itemButtonRect, string.Empty, selectedButtonStyle ) : GUI.Button( itemButtonRect, string.Empty ) ) {
					// When the control is disabled or has no click delegate, a click leaves the
					// state unchanged.
					if (this.IsEnabled && this.itemClickedDelegate != null) {
						int originalState = this.selectionStates[ itemIndex ];
						// The delegate decides the new state from the item, its old state and the
						// click type.
						this.selectionStates[ itemIndex ] = this.itemClickedDelegate( item, this.selectionStates[ itemIndex ], ZenmevelMouseInput.NonGUIInstance.ForGUI_GetClickType() );
						if ( originalState != this.selectionStates[ itemIndex ] && this.onChangeDelegate != null ){
							this.onChangeDelegate( item, this.selectionStates[ itemIndex ] );
						}
					}
				}
				
				// Centered in the button; for example, a 100-wide button and a 64-wide image give
				// left = x + 18.
				if ( itemContent.BottomImage != null && Game.IsLastOnGUICallBeforeActualRepaint ){
					float left = itemButtonRect.x + ( ( itemButtonRect.width - itemContent.BottomImage.width ) / 2 );
					float top = itemButtonRect.y + ( ( itemButtonRect.height - itemContent.BottomImage.height ) / 2 );
					Game.Instance.renderer.DrawGUITexture( itemContent.BottomImage, left, top );
				}

				if ( itemContent.Text != null && itemContent.Text != string.Empty ){
					ZenmevelGUIManager.Instance.DrawTextViaRenderer( itemButtonRect,
					                                             itemContent.Text,
					                                             FontType.LightNormal,
					                                             true, true,
					                                             ( isSelected && !this.SuppressHighlightStyleForSelectedItems ) ? textColor : ColorMath.White );
				}
				
				xValue += sizePerItem.Width;

				// Wraps when the next button would pass the margin; with margin 380 and width 100,
				// x reaches 300, 300 + 100 > 380, so each row holds 3.
				if ( ( ( xValue + sizePerItem.Width ) > outerLeftMargin ) ){
					xValue = 0f;
					yValue += sizePerItem.Height;
				}
				
				itemIndex++;

				if ( this.itemMouseoverDelegate != null ){
					Vector2 upperLeftCorner = new Vector2( itemButtonRect.xMin, itemButtonRect.yMin );
					Vector2 lowerRightCorner = new Vector2( itemButtonRect.xMax, itemButtonRect.yMax );
					//only show it if we are actually inside our scroll view
					if ( scrollViewPort.Contains( upperLeftCorner ) || scrollViewPort.Contains( lowerRightCorner ) ){
						// Converts the rect from content to the coordinates of
						// MousePositionFromTopLeft by adding the view origin and removing the
						// scroll offset.
						itemButtonRect.x += (selfBounds.x - scrollPosition.x);
						itemButtonRect.y += (selfBounds.y - scrollPosition.y);
						//but also make sure it's actually in the scroll-window
						if ( itemButtonRect.Contains( MousePositionFromTopLeft ) && selfBounds.Contains( MousePositionFromTopLeft ) ){
							itemMouseoverDelegate( item );
						}
					}
				}
			}


  		GUI.EndScrollView();
	}


	/// <summary>
	/// Returns the state of the first matching item, or 0 when none matches, which reads the same
	/// as unselected.
	/// </summary>
	public int GetCurrentValueOf( ItemType Item ){
		for (int i = 0; i < this.items.Count; i++) {
			ItemType item = this.items[i];
			if ( ( item == null && Item == null ) ||
			   ( item != null && Item != null && item.Equals( Item ) ) ){
				return this.selectionStates[i];
			}
		}
		return 0;
	}
}
