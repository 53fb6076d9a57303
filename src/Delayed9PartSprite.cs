/*
 * Pools 9-part sprite draw requests and the meshes used to draw them. GetNextFree hands out the
 * next pooled request, growing the pool as needed, and registers it in DelayedRenderer's list for
 * the given draw layer; the caller then fills it with Set9PartMeshToDisplay. At render time each
 * request claims a pooled Sprite9PartMesh, rebuilds it from its definition and draws it
 * immediately. ResetUsage rewinds the request pool so entries are reused rather than reallocated.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Delayed9PartSprite
{
    public int DelayedIndex;
    public Delayed9PartSprite( int DelayedIndex )
    {
        this.DelayedIndex = DelayedIndex;
    }
    /// <summary>
    /// Index of the last request handed out; -1 means none are in use.
    /// </summary>
    static int lastUsedIndex = -1;
    static List<Delayed9PartSprite> baseList = new List<Delayed9PartSprite>();
    public static void ResetUsage()
    { 
        lastUsedIndex = -1; 
    }
    /// <summary>
    /// Advanced once per drawn request by GetNextSprite9PartMesh; nothing in this class rewinds it.
    /// </summary>
    public static int CurrentSprite9PartIndex = -1;
    static List<Sprite9PartMesh> sn9Parts = new List<Sprite9PartMesh>();
    
    public static Delayed9PartSprite GetNextFree( DrawLayer Layer )
    {
        lastUsedIndex++;

        if ( lastUsedIndex >= baseList.Count )
        {
            Delayed9PartSprite Text = new Delayed9PartSprite( lastUsedIndex ); 
			baseList.Add( Text );
        }

        Delayed9PartSprite New = baseList[lastUsedIndex];
        // Clearing Def means a request that is never set draws nothing.
        New.Def = null;
        DelayedRenderer.listsByDrawLayer[(int)Layer].Sprite9Parts.Add( New );

        return New;
    }

    Sprite9PartMeshDefinition Def;
    float X, Y;
    int Width, Height;
    Color DiffuseColor;

    public void Set9PartMeshToDisplay( Sprite9PartMeshDefinition Def, float X, float Y, int Width, int Height, Color DiffuseColor )
    {
        this.Def = Def;
        this.X = X;
        this.Y = Y;
        this.Width = Width;
        this.Height = Height;
        this.DiffuseColor = DiffuseColor;
    }

    public static Sprite9PartMesh GetNextSprite9PartMesh()
    {
        CurrentSprite9PartIndex++;

        if ( CurrentSprite9PartIndex < sn9Parts.Count )
        {
            return sn9Parts[CurrentSprite9PartIndex];
        }
        else
        {
            Sprite9PartMesh New = new Sprite9PartMesh();
            sn9Parts.Add( New );
            return New;
        }
    }

    

    public void RenderUseDrawMeshNow( int CurrentZIndex )
    {
        if ( Def == null )
            return;
        // Skips requests that lie wholly off screen; a rectangle that touches an edge is still
        // drawn.
        if ( X > Game.Instance.ActualWidth )
            return;
        if ( Y > Game.Instance.ActualHeight )
            return;
        if ( X + Width < 0 )
            return;
        if ( Y + Height < 0 )
            return;

        Sprite9PartMesh MeshToUse = GetNextSprite9PartMesh();
        
        // The definition's offsets shift the mesh, with OffsetY subtracted from Y.
        MeshToUse.SetFromDefinition( Def, DiffuseColor,
                                     X + Def.OffsetX, Y - Def.OffsetY,
                                     Width, Height );


        if ( Def.Image != null && Def.Image.Texture != null )
        {
            Material MatToUse = Def.Image.GetMaterial(FinalShaderType.Normal,true);
            if ( MatToUse == null )
                return;
            // The material pass is set only when the image differs from the last one drawn, so
            // consecutive requests that share an image skip that state change; the counter tracks
            // how often the change happens.
            if ( Def.Image.ID != DelayedRenderer.LastGameImageIDForDrawMeshNow )
            {
                Def.Image.GetMaterial(FinalShaderType.Normal,true).SetPass( 0 );
                DelayedRenderer.LastDirect_MaterialSetCount++;
            }
            Graphics.DrawMeshNow( MeshToUse.mesh, new Vector3( 0, 0, CurrentZIndex ), Quaternion.identity );
            DelayedRenderer.LastGameImageIDForDrawMeshNow = Def.Image.ID;
        }
    }

  
    
}
