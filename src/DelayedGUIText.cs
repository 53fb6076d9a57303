/*
 * Pools deferred GUI text labels and draws them later in one pass. Callers take an entry from
 * GetNextFree, fill it with SetTextToDisplay, and later RenderAll draws, in order, every entry
 * handed out since the last ResetUsage. Entries are reused across resets, so each entry's text is
 * cleared when it is handed out.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DelayedGUIText
{
    public int DelayedIndex;
    
    public DelayedGUIText( int DelayedIndex )
    {
        this.DelayedIndex = DelayedIndex;
    }
    static int lastUsedIndex = -1;
    static List<DelayedGUIText> baseList = new List<DelayedGUIText>();
    public static void ResetUsage()
    { 
        lastUsedIndex = -1; 
    }
    public static DelayedGUIText GetNextFree()
    {
        lastUsedIndex++;

        if ( lastUsedIndex >= baseList.Count )
        {
            DelayedGUIText New = new DelayedGUIText( lastUsedIndex );
            baseList.Add( New );
        }
        DelayedGUIText ToReturn = baseList[lastUsedIndex];
        ToReturn.Text = string.Empty;

        return ToReturn;
    }
    public static void RenderAll()
    {
        if ( Game.Instance.IsDrawingMinimap )
            return; //no game stuff here
        // The bound is inclusive because lastUsedIndex is the index of the last entry handed out.
        for( int i = 0; i <= lastUsedIndex; i++ )
        {
            DelayedGUIText Text = baseList[i];
            Text.Render();
        }
    }

    string Text;
    int X;
    int Y;
    float Width;
    float Height;
    Color TextColor;
    FontType Type;
    /// <summary>
    /// Values above zero select a custom skin style drawn as a box behind the text; zero and below
    /// draw the label alone.
    /// </summary>
    int GUIStyleIndex = -1;
    bool SuppressDrawingUnderMouse;
    public void SetTextToDisplay( string Text, int X, int Y, float Width, float Height, Color TextColor, FontType Type, int GUIStyleIndex, bool SuppressDrawingUnderMouse )
    {
        this.Text = Text;
        this.X = X;
        this.Y = Y;
        this.Width = Width;
        this.Height = Height;
        this.TextColor = TextColor;
        this.Type = Type;
        this.GUIStyleIndex = GUIStyleIndex;
        this.SuppressDrawingUnderMouse = SuppressDrawingUnderMouse;
    }

    public void Render()
    {
        if ( Text == null || Text.Length <= 0 )
            return;
        
        // Labels with a box, or labels flagged to suppress, are hidden while the mouse lies inside
        // their rectangle, edges included; for example X 10 with Width 50 is hidden for mouse X
        // from 10 through 60.
        if (( GUIStyleIndex > 0 || SuppressDrawingUnderMouse) &&
            X <= ZenmevelMouseInput.NonGUIInstance.ScreenPoint.X &&
            Y <= ZenmevelMouseInput.NonGUIInstance.ScreenPoint.Y &&
            X + Width >= ZenmevelMouseInput.NonGUIInstance.ScreenPoint.X &&
            Y + Height >= ZenmevelMouseInput.NonGUIInstance.ScreenPoint.Y )
        {
            return;
        }

        if ( GUIStyleIndex > 0 )
        {
            // The shared style from UnityRenderer gets its text colour overwritten here, so the
            // colour matches this label at draw time.
            GUIStyle myStyle = UnityRenderer.GetGUIStyle( Type );
            myStyle.normal.textColor = TextColor;
            // The box extends four pixels to the left and right of the label and two pixels above
            // it.
            GUI.Box( new Rect( X - 4, Y - 2, Width + 8, Height + 2 ), string.Empty, MainCameraLogic.Instance.CurrentSkin.customStyles[GUIStyleIndex] );
            GUI.Label( new Rect( X, Y, Width + 1, Height + 1 ), Text, myStyle );
        }
        else
        {
            GUIStyle myStyle = UnityRenderer.GetGUIStyle( Type );
            myStyle.normal.textColor = TextColor;
            GUI.Label( new Rect( X, Y, Width + 1, Height + 1 ), Text, myStyle );
        }
    }
}
