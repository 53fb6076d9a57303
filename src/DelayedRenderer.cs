/*
 * Batches sprite, nine-part sprite and text draws per draw layer and replays them in layer order,
 * either drawing at once with Graphics.DrawMeshNow or queueing with Graphics.DrawMesh. ResetUsage
 * must run first in each cycle: it creates or clears the per-layer DrawLayerData pools and rewinds
 * every shared-material cursor, so pooled Materials are handed out again from index 0. Callers
 * then take pooled renderers with GetNextFree and fill them with a SetUVUseType method.
 * SortToOptimize orders each layer with the sorter delegates, and RenderAll walks the layers.
 * Static state (CurrentZIndex, the last bound image and shader, the reusable property block, the
 * counters) carries from one draw to the next within a pass, so draws depend on staying in that
 * sequence.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DelayedRenderer
{
    /// <summary>
    /// Starting depths for the two RenderAll paths. Each draw takes the current value and then
    /// lowers it by one, so earlier draws in a pass sit at larger Z.
    /// </summary>
    public const Int32 MaxZIndexNow = 50000;
    public const Int32 MaxZIndexDelayed = 100000;

    /// <summary>
    /// Return values for the sorter delegates: negative puts dr1 first, positive puts dr2 first,
    /// and zero leaves the pair equal.
    /// </summary>
    private const Int32 PREFER_DR_1 = -1;
    private const Int32 PREFER_DR_2 = 1;
    private const Int32 PREFER_NEITHER_DR = 0;

    /// <summary>
    /// RenderAll and both sorters read this; renderers with it false are skipped when drawing and
    /// sorted after the drawable ones.
    /// </summary>
    public Boolean ShouldBeDrawn;
    private Int32 GameImageID;
    private IGameImage Image;
    public GameImageIndexer Indexer;
    private FinalShaderType FinalShaderType;
    private Matrix4x4 BaseMatrix;
    private SpriteObject SpriteObject;
    /// <summary>
    /// Final tie-breaker when sorting. Render also compares it with
    /// UnityRenderer.Debug_LastDebugDrawnIndex to single out one renderer for debug output.
    /// </summary>
    public Int32 DrawIndex = 1000000;
    private Color DiffuseColor;
    /// <summary>
    /// Copied from the image by each SetUVUseType method, together with the flag below.
    /// </summary>
    private Boolean ShouldSkipSortingBasedOnShader;
    private Boolean ShouldInvertSortingBasedOnDrawOrder;
    private UVUseType UVUseType;
    private FadeType FadeType;
    private Boolean FlipX;
    private Boolean FlipY;
    private IZenmevelSkews BasicSkews;
    private Single DrawWidth;
    private Single DrawHeight;
    private Single UVX;
    private Single UVY;
    private Single HueShift;
    private Boolean SetsHSV;
    /// <summary>
    /// Starts as XY; only SetUVUseTypeExtended overwrites it.
    /// </summary>
    private TileType TileType = TileType.XY;

    #region Pooling
    /// <summary>
    /// Holds one DrawLayerData per DrawLayer value, indexed by its integer value. Slots stay null
    /// until ResetUsage fills them, and GetNextFree and the Register methods index here without a
    /// null check.
    /// </summary>
    public static DrawLayerData[] listsByDrawLayer = new DrawLayerData[100];
    #endregion //Pooling
    #region Shared Materials
    /// <summary>
    /// Each cursor/list pair is a pool for one cycle: the cursor is the index of the last Material
    /// handed out, and -1 means none has been handed out yet.
    /// </summary>
    public static Int32 CurrentMatNormalVectorsIndex = -1;
    public static List<Material> matNormalVectors = new List<Material>();

    public static Int32 CurrentMatNormalImmediateIndex = -1;
    public static List<Material> matNormalImmediates = new List<Material>();

    public static Int32 CurrentMatNormalDelayedIndex = -1;
    public static List<Material> matNormalDelayeds = new List<Material>();

    public static Int32 CurrentMatAdditiveIndex = -1;
    public static List<Material> matAdditives = new List<Material>();

    public static Int32 CurrentMatAdditiveDoubleIndex = -1;
    public static List<Material> matAdditiveDoubles = new List<Material>();

    public static Int32 CurrentMatExperimentalIndex = -1;
    public static List<Material> matExperimentals = new List<Material>();

    public static Int32 CurrentMatInverseAdditiveIndex = -1;
    public static List<Material> matInverseAdditives = new List<Material>();

    public static Int32 CurrentMatMultiplicativeIndex = -1;
    public static List<Material> matMultiplicatives = new List<Material>();

    public static Int32 CurrentMatHSVIndex = -1;
    public static List<Material> matHSVs = new List<Material>();

    public static Int32 CurrentMatHSVAdditiveIndex = -1;
    public static List<Material> matHSVAdditives = new List<Material>();
    #endregion //Shared Materials

    /// <summary>
    /// Per-pass statistics; RenderAll zeroes either the direct set or the indirect set, depending
    /// on which path it runs.
    /// </summary>
    public static int LastDirect_MaterialSetCount = 0;
    public static int LastDirect_RendererCount = 0;
    public static int LastIndirect_RendererCount = 0;
    public static int LastDirect_TextCount = 0;
    public static int LastIndirect_TextCount = 0;
    public static int LastExtraDrawCallCount = 0;

    public static Int32 CurrentZIndex = 0;
    /// <summary>
    /// Reset to 1 at the start of each pass and passed only to text renders.
    /// </summary>
    private static Int32 CurrentRenderQueue = 1;
    /// <summary>
    /// Image ID and shader type of the last SetPass in the immediate path. Consecutive draws with
    /// the same pair skip rebinding; -1 and Experimental act as the cleared state.
    /// </summary>
    public static Int32 LastGameImageIDForDrawMeshNow = -1;
    public static FinalShaderType LastShaderTypeForDrawMeshNow = FinalShaderType.Experimental;
    /// <summary>
    /// One block reused by every queued draw. It is cleared before each use, so one sprite's _Color
    /// or _HueShift does not carry into the next.
    /// </summary>
    public static MaterialPropertyBlock ReusablePropertyBlock = new MaterialPropertyBlock();

    /// <summary>
    /// Rewinds all per-cycle pools without freeing them. Existing DrawLayerData entries are reset
    /// in place and only missing slots are created, so after the first call no slot is null.
    /// </summary>
    public static void ResetUsage()
    {
        #region Zero everything
        for (Int32 i = 0; i < DelayedRenderer.listsByDrawLayer.Length; ++i)
        {
            DrawLayerData data = DelayedRenderer.listsByDrawLayer[i];
            if (data == null)
                DelayedRenderer.listsByDrawLayer[i] = data = new DrawLayerData((DrawLayer)i);
            else
                data.Reset();
        }

        // Rewinding to -1 makes the next GetNextMat call return the Material at index 0 again,
        // reusing objects created in earlier cycles.
        DelayedRenderer.CurrentMatNormalVectorsIndex = -1;
        DelayedRenderer.CurrentMatNormalImmediateIndex = -1;
        DelayedRenderer.CurrentMatNormalDelayedIndex = -1;
        DelayedRenderer.CurrentMatAdditiveIndex = -1;
        DelayedRenderer.CurrentMatAdditiveDoubleIndex = -1;
        DelayedRenderer.CurrentMatExperimentalIndex = -1;
        DelayedRenderer.CurrentMatInverseAdditiveIndex = -1;
        DelayedRenderer.CurrentMatMultiplicativeIndex = -1;
        DelayedRenderer.CurrentMatHSVIndex = -1;
        DelayedRenderer.CurrentMatHSVAdditiveIndex = -1;
        Delayed9PartSprite.CurrentSprite9PartIndex = -1;
        SpriteObjectList.ResetAll();
        #endregion
    }

    /// <summary>
    /// Walks backwards, so each RemoveAt takes the current last element and the indices still to be
    /// visited do not shift; the list ends empty.
    /// </summary>
    private static void DestroyMaterialsInList(List<Material> List)
    {
        for (Int32 i = List.Count - 1; i >= 0; --i)
        {
            GameObject.Destroy(List[i]);
            List.RemoveAt(i);
        }
    }

    #region Shared Material Retrieval
    /// <summary>
    /// Shared by the GetNextMat methods: they return null without moving the cursor when the source
    /// shader is missing. Otherwise they advance the cursor and return the pooled Material there,
    /// creating and appending a new one only when the pool runs out. Example: with 3 pooled and the
    /// cursor at -1, four calls return items 0, 1 and 2, then a newly created fourth Material.
    /// </summary>
    public static Material GetNextMatNormalVectors()
    {
        if (Game.Instance.ssNormal == null)
            return null;

        ++CurrentMatNormalVectorsIndex;

        if (CurrentMatNormalVectorsIndex < matNormalVectors.Count)
            return matNormalVectors[CurrentMatNormalVectorsIndex];

        Material mat = new Material(Game.Instance.ssNormal);
        matNormalVectors.Add(mat);
        return mat;
    }

    /// <summary>
    /// Keeps a pool separate from GetNextMatNormalVectors even though both use the same shader, so
    /// the two callers never share a Material object within a cycle.
    /// </summary>
    public static Material GetNextMatNormalImmediate()
    {
        if (Game.Instance.ssNormal == null)
            return null;

        ++CurrentMatNormalImmediateIndex;

        if (CurrentMatNormalImmediateIndex < matNormalImmediates.Count)
            return matNormalImmediates[CurrentMatNormalImmediateIndex];

        Material mat = new Material(Game.Instance.ssNormal);
        matNormalImmediates.Add(mat);
        return mat;
    }

    public static Material GetNextMatNormalDelayed()
    {
        if (Game.Instance.ssNormal == null)
            return null;

        ++CurrentMatNormalDelayedIndex;

        if (CurrentMatNormalDelayedIndex < matNormalDelayeds.Count)
            return matNormalDelayeds[CurrentMatNormalDelayedIndex];

        Material mat = new Material(Game.Instance.ssNormal);
        matNormalDelayeds.Add(mat);
        return mat;
    }

    public static Material GetNextMatAdditive()
    {
        if (Game.Instance.ssAdditive == null)
            return null;

        ++CurrentMatAdditiveIndex;

        if (CurrentMatAdditiveIndex < matAdditives.Count)
            return matAdditives[CurrentMatAdditiveIndex];

        Material mat = new Material(Game.Instance.ssAdditive);
        matAdditives.Add(mat);
        return mat;
    }

    public static Material GetNextMatAdditiveDouble()
    {
        if (Game.Instance.ssAdditive== null)
            return null;

        ++CurrentMatAdditiveDoubleIndex;

        if (CurrentMatAdditiveDoubleIndex < matAdditiveDoubles.Count)
            return matAdditiveDoubles[CurrentMatAdditiveDoubleIndex];

        Material mat = new Material(Game.Instance.ssAdditiveDouble);
        matAdditiveDoubles.Add(mat);
        return mat;
    }

    public static Material GetNextMatExperimental()
    {
        if (Game.Instance.ssExperimental == null)
            return null;

        ++CurrentMatExperimentalIndex;

        if (CurrentMatExperimentalIndex < matExperimentals.Count)
            return matExperimentals[CurrentMatExperimentalIndex];

        Material mat = new Material(Game.Instance.ssExperimental);
        matExperimentals.Add(mat);
        return mat;
    }

    public static Material GetNextMatInverseAdditive()
    {
        if (Game.Instance.ssInverseAdditive == null)
            return null;

        ++CurrentMatInverseAdditiveIndex;

        if (CurrentMatInverseAdditiveIndex < matInverseAdditives.Count)
            return matInverseAdditives[CurrentMatInverseAdditiveIndex];

        Material mat = new Material(Game.Instance.ssInverseAdditive);
        matInverseAdditives.Add(mat);
        return mat;
    }

    public static Material GetNextMatMultiplicative()
    {
        if (Game.Instance.ssMultiplicative == null)
            return null;

        ++CurrentMatMultiplicativeIndex;

        if (CurrentMatMultiplicativeIndex < matMultiplicatives.Count)
            return matMultiplicatives[CurrentMatMultiplicativeIndex];

        Material mat = new Material(Game.Instance.ssMultiplicative);
        matMultiplicatives.Add(mat);
        return mat;
    }

    public static Material GetNextMatHSV()
    {
        if (Game.Instance.ssHSV == null)
            return null;

        ++CurrentMatHSVIndex;

        if (CurrentMatHSVIndex < matHSVs.Count)
            return matHSVs[CurrentMatHSVIndex];

        Material mat = new Material(Game.Instance.ssHSV);
        matHSVs.Add(mat);
        return mat;
    }

    public static Material GetNextMatHSVAdditive()
    {
        if (Game.Instance.ssHSVAdditive == null)
            return null;

        ++CurrentMatHSVAdditiveIndex;

        if (CurrentMatHSVAdditiveIndex < matHSVAdditives.Count)
            return matHSVAdditives[CurrentMatHSVAdditiveIndex];

        Material mat = new Material(Game.Instance.ssHSVAdditive);
        matHSVAdditives.Add(mat);
        return mat;
    }
    #endregion //Shared Material Retrieval

    /// <summary>
    /// Hands out a pooled renderer from the layer's DrawLayerData, so that layer's slot must
    /// already have been created by ResetUsage.
    /// </summary>
    public static DelayedRenderer GetNextFree(DrawLayer Layer)
    {
        return DelayedRenderer.listsByDrawLayer[(Int32)Layer].GetNextFreeDelayedRenderer();
    }

    public static void RegisterControlForInputInLayer(DrawLayer Layer, AbstractZenmevelControl c)
    {
        DelayedRenderer.listsByDrawLayer[(Int32)Layer].ControlsForInput.Add(c);
    }

    public static void RegisterControlForInputInLayer(DrawLayer Layer, AbstractZenmevelWindow c)
    {
        DelayedRenderer.listsByDrawLayer[(Int32)Layer].WindowsForInput.Add(c);
    }

    /// <summary>
    /// Sorts the lists of each layer on its own; null slots are skipped, so calling this before the
    /// first ResetUsage does nothing.
    /// </summary>
    public static void SortToOptimize()
    {
        #region Sort
        for (Int32 i = 0; i < DelayedRenderer.listsByDrawLayer.Length; ++i)
        {
            DrawLayerData data = DelayedRenderer.listsByDrawLayer[i];
            if (data == null)
                continue;

            data.SortToOptimize();
        }
        #endregion
    }

    /// <summary>
    /// Draws one pass over the layers. UseDrawMeshNow picks immediate drawing or queued DrawMesh
    /// calls, and it also decides which layers the pass covers.
    /// </summary>
    public static void RenderAll(Boolean UseDrawMeshNow)
    {
        // Depth starts again from the top at each pass, and every draw lowers it.
        if (UseDrawMeshNow)
            DelayedRenderer.CurrentZIndex = DelayedRenderer.MaxZIndexNow;
        else
            DelayedRenderer.CurrentZIndex = DelayedRenderer.MaxZIndexDelayed;
        // The render queue starts again at 1 and rises once before each layer's range check, then
        // again before its renderers and its texts, so a skipped layer still uses one step.
        // Example: if layer 1 is drawn, the queue reads 2, then 3, then 4 when its texts render.
        DelayedRenderer.CurrentRenderQueue = 1;

        if (UseDrawMeshNow)
        {
            DelayedRenderer.LastDirect_MaterialSetCount = 0;
            DelayedRenderer.LastDirect_RendererCount = 0;
            DelayedRenderer.LastDirect_TextCount = 0;
        }
        else
        {
            DelayedRenderer.LastIndirect_RendererCount = 0;
            DelayedRenderer.LastIndirect_TextCount = 0;
        }
        // Clearing the cache means the first immediate draw of the pass is compared with the
        // cleared state rather than with the last draw of an earlier pass.
        DelayedRenderer.LastGameImageIDForDrawMeshNow = -1;
        DelayedRenderer.LastShaderTypeForDrawMeshNow = FinalShaderType.Experimental;

        //pixel-based stuff gets pushed into the Immediate batch, fill rate based stuff stays in the Delayed batch
        for (Int32 i = 1; i < DelayedRenderer.listsByDrawLayer.Length; ++i)
        {
            // Index 0 is never visited, because the loop starts at 1. Null slots, which exist
            // before ResetUsage, are skipped.
            DrawLayerData data = DelayedRenderer.listsByDrawLayer[i];
            if (data == null)
                continue;

            DrawLayer CurrentLayer = (DrawLayer)i;

            DelayedRenderer.CurrentRenderQueue++;

            if (UseDrawMeshNow)
            {
                // The Immediate set only fires in the second call to RenderAll that happens each frame
                // When it does, it communicates that fact to us here, so that we can also skip
                // the entire delayed set
                if (CurrentLayer <= DrawLayer.FirstLayerInTrulyDelayedBatch)
                    continue;
            }
            else
            {
                // The queued pass stops at the first layer at or past LastLayerInImmediateBatch.
                // The immediate pass instead skips every layer up to and including
                // FirstLayerInTrulyDelayedBatch.
                if (CurrentLayer >= DrawLayer.LastLayerInImmediateBatch)
                    break;
            }


            #region Sprite9Parts
            // Nine-part sprites always go through RenderUseDrawMeshNow, whichever path this pass
            // uses, and each one takes the current depth and then lowers it.
            if (data.Sprite9Parts.Count > 0)
            {
                // The cache is cleared so the group's first draw does not rely on a pass bound by
                // another group.
                DelayedRenderer.LastShaderTypeForDrawMeshNow = FinalShaderType.Experimental;
                DelayedRenderer.LastGameImageIDForDrawMeshNow = -1;
                for (Int32 j = 0; j < data.Sprite9Parts.Count; j++)
                {
                    Delayed9PartSprite dr = (Delayed9PartSprite)data.Sprite9Parts[j];

                    LastDirect_RendererCount++;
                    dr.RenderUseDrawMeshNow(CurrentZIndex);
                    --CurrentZIndex;
                }

                // In the queued pass every visited layer is below LastLayerInImmediateBatch, so
                // any nine-part sprite there sets this warning text.
                if (CurrentLayer < DrawLayer.LastLayerInImmediateBatch)
                    Game.Instance.DebugText = "Sprite9Parts at layer " + CurrentLayer + " -- these will flicker!";
            }
            #endregion

            DelayedRenderer.CurrentRenderQueue++;

            // Cleared again because the nine-part draws may have bound other materials; Render
            // compares against this pair to decide whether to call SetPass.
            DelayedRenderer.LastShaderTypeForDrawMeshNow = FinalShaderType.Experimental;
            DelayedRenderer.LastGameImageIDForDrawMeshNow = -1;
            for (Int32 j = 0; j < data.BaseRenderers.Count; j++)
            {
                DelayedRenderer dr = (DelayedRenderer)data.BaseRenderers[j];

                // Render itself lowers CurrentZIndex, so skipped renderers use no depth.
                if (!dr.ShouldBeDrawn)
                    continue;

                dr.Render(UseDrawMeshNow);
            }

            DelayedRenderer.CurrentRenderQueue++;
            // Texts are drawn only up to lastUsedTextIndex; pooled entries past it are skipped,
            // and a negative value skips the whole block.
            if (data.BaseTexts.Count > 0 && data.lastUsedTextIndex >= 0)
            {
                DelayedRenderer.LastShaderTypeForDrawMeshNow = FinalShaderType.Experimental;
                DelayedRenderer.LastGameImageIDForDrawMeshNow = -1;
                for (Int32 j = 0; j < data.BaseTexts.Count; j++)
                {
                    if (j > data.lastUsedTextIndex)
                        break;
                    DelayedSpriteText dst = (DelayedSpriteText)data.BaseTexts[j];
                    dst.Render(CurrentZIndex, CurrentRenderQueue, UseDrawMeshNow);
                    // The text's Render gets the depth by value, so the loop lowers it here.
                    --CurrentZIndex;
                }
            }
        }
    }

    /// <summary>
    /// Comparison for List.Sort that groups drawable renderers by image, then by shader, then by
    /// draw order. Consecutive immediate draws then share an image and shader pair, which lets
    /// Render skip SetPass. Renderers not to be drawn go after the drawable ones. Example: (image
    /// 5, Normal, index 3), (5, Normal, 1), (2, Additive, 7) sort to 2/7, 5/1, 5/3.
    /// </summary>
    public static Int32 DelayedRendererSorterNormal(DelayedRenderer dr1, DelayedRenderer dr2)
    {
        #region Render order preparation
        if (!dr1.ShouldBeDrawn)
        {
            if (!dr2.ShouldBeDrawn)
                return PREFER_NEITHER_DR;

            return PREFER_DR_2;
        }

        if (!dr2.ShouldBeDrawn)
        {
            if (!dr1.ShouldBeDrawn)
                return PREFER_NEITHER_DR;

            return PREFER_DR_1;
        }

        if (dr1.GameImageID < dr2.GameImageID)
            return PREFER_DR_1;

        if (dr1.GameImageID > dr2.GameImageID)
            return PREFER_DR_2;

        // Shader grouping applies only when neither image opts out; otherwise ties on image go
        // straight to DrawIndex.
        if (!dr1.ShouldSkipSortingBasedOnShader && !dr2.ShouldSkipSortingBasedOnShader)
        {
            if (dr1.FinalShaderType < dr2.FinalShaderType)
                return PREFER_DR_1;

            if (dr1.FinalShaderType > dr2.FinalShaderType)
                return PREFER_DR_2;
        }

        // Only dr1's flag decides the direction, turning ascending DrawIndex into descending
        // order.
        if (dr1.ShouldInvertSortingBasedOnDrawOrder)
        {
            if (dr1.DrawIndex < dr2.DrawIndex)
                return PREFER_DR_2;

            if (dr1.DrawIndex > dr2.DrawIndex)
                return PREFER_DR_1;
        }
        else
        {
            if (dr1.DrawIndex < dr2.DrawIndex)
                return PREFER_DR_1;

            if (dr1.DrawIndex > dr2.DrawIndex)
                return PREFER_DR_2;
        }

        return PREFER_NEITHER_DR;
        #endregion
    }

    /// <summary>
    /// Same order as DelayedRendererSorterNormal without the shader step, so renderers that share
    /// an image are ordered only by DrawIndex.
    /// </summary>
    public static Int32 DelayedRendererSorterNoShader(DelayedRenderer dr1, DelayedRenderer dr2)
    {
        #region Render order preparation
        if (!dr1.ShouldBeDrawn)
        {
            if (!dr2.ShouldBeDrawn)
                return PREFER_NEITHER_DR;

            return PREFER_DR_2;
        }

        if (!dr2.ShouldBeDrawn)
        {
            if (!dr1.ShouldBeDrawn)
                return PREFER_NEITHER_DR;

            return PREFER_DR_1;
        }

        if (dr1.GameImageID < dr2.GameImageID)
            return PREFER_DR_1;

        if (dr1.GameImageID > dr2.GameImageID)
            return PREFER_DR_2;

        if (dr1.ShouldInvertSortingBasedOnDrawOrder)
        {
            if (dr1.DrawIndex < dr2.DrawIndex)
                return PREFER_DR_2;

            if (dr1.DrawIndex > dr2.DrawIndex)
                return PREFER_DR_1;
        }
        else
        {
            if (dr1.DrawIndex < dr2.DrawIndex)
                return PREFER_DR_1;

            if (dr1.DrawIndex > dr2.DrawIndex)
                return PREFER_DR_2;
        }

        return PREFER_NEITHER_DR;
        #endregion
    }

    /// <summary>
    /// Drops the references to the image, indexer, sprite object and skews, and returns to None UV
    /// use. Colour, matrix, flips and sizes keep their values until the next SetUVUseType call
    /// overwrites them.
    /// </summary>
    public void Reset()
    {
        this.GameImageID = 0;
        this.Image = null;
        this.Indexer = null;
        this.FinalShaderType = FinalShaderType.Normal;
        this.SpriteObject = null;
        BasicSkews = null;
        this.UVUseType = UVUseType.None;
    }

    /// <summary>
    /// Fills the renderer for a plain quad with flips cleared. The sorting flags are read from
    /// Image, so Image must not be null. If the image is a GameImageIndexer, UV use is raised to
    /// Basic so its UV mapping is applied.
    /// </summary>
    public void SetUVUseTypeNone(
        Int32 GameImageID
      , IGameImage Image
      , FinalShaderType FinalShaderType
      , Matrix4x4 Matrix
      , SpriteObject SpriteObject
      , Color DiffuseColor
      , Single HueShift
        )
    {
        this.UVUseType = UVUseType.None;

        this.GameImageID = GameImageID;
        this.Image = Image;
        this.ShouldSkipSortingBasedOnShader = this.Image.ShouldSkipSortingBasedOnShader;
        this.ShouldInvertSortingBasedOnDrawOrder = this.Image.ShouldInvertSortingBasedOnDrawOrder;
        this.FinalShaderType = FinalShaderType;
        this.BaseMatrix = Matrix;
        this.SpriteObject = SpriteObject;
        this.DiffuseColor = DiffuseColor;

        this.FlipX = false;
        this.FlipY = false;

        this.HueShift = HueShift;
        if (this.Image is GameImageIndexer)
        {
            this.Indexer = (GameImageIndexer)this.Image;
            this.UVUseType = UVUseType.Basic;
        }

        #region SetsHSV
        // HSV shaders need _HueShift for every draw. SetsHSV makes Render push that value and
        // always rebind in the immediate path.
        switch (FinalShaderType)
        {
            case FinalShaderType.HSV:
            case FinalShaderType.HSVAdditive:
                this.SetsHSV = true;
                break;
            default:
                this.SetsHSV = false;
                break;
        }
        #endregion
    }

    /// <summary>
    /// Like SetUVUseTypeNone, but keeps flips and skews for the Basic mesh. Indexer is assigned
    /// only when the image is a GameImageIndexer; otherwise the value left by Reset or an earlier
    /// fill stays.
    /// </summary>
    public void SetUVUseTypeBasic(
        Int32 GameImageID
      , IGameImage Image
      , FinalShaderType FinalShaderType
      , Matrix4x4 Matrix
      , SpriteObject SpriteObject
      , Color DiffuseColor
      , Boolean FlipX
      , Boolean FlipY
      , IZenmevelSkews BasicSkews
      , Single HueShift
        )
    {
        this.UVUseType = UVUseType.Basic;

        this.GameImageID = GameImageID;
        this.Image = Image;
        this.ShouldSkipSortingBasedOnShader = this.Image.ShouldSkipSortingBasedOnShader;
        this.ShouldInvertSortingBasedOnDrawOrder = this.Image.ShouldInvertSortingBasedOnDrawOrder;
        this.FinalShaderType = FinalShaderType;
        this.BaseMatrix = Matrix;
        this.SpriteObject = SpriteObject;
        this.DiffuseColor = DiffuseColor;

        this.FlipX = FlipX;
        this.FlipY = FlipY;

        this.BasicSkews = BasicSkews;
        this.HueShift = HueShift;
        if (this.Image is GameImageIndexer)
            this.Indexer = (GameImageIndexer)this.Image;

        #region SetsHSV
        switch (FinalShaderType)
        {
            case FinalShaderType.HSV:
            case FinalShaderType.HSVAdditive:
                this.SetsHSV = true;
                break;
            default:
                this.SetsHSV = false;
                break;
        }
        #endregion
    }

    /// <summary>
    /// Fills the renderer for the extended tiled mesh. It stores draw size, UV origin, tile type
    /// and fade type, which Render copies onto the SpriteObject at every draw.
    /// </summary>
    public void SetUVUseTypeExtended(
        Int32 GameImageID
      , IGameImage Image
      , FinalShaderType FinalShaderType
      , Matrix4x4 Matrix
      , SpriteObject SpriteObject
      , Color DiffuseColor
      , Boolean FlipX
      , Boolean FlipY
      , IZenmevelSkews BasicSkews
      , Single DrawWidth
      , Single DrawHeight
      , Single UVX
      , Single UVY
      , Single HueShift
      , TileType TileType
      , FadeType FadeType
        )
    {
        this.UVUseType = UVUseType.ExtendedTiled;

        this.GameImageID = GameImageID;
        this.Image = Image;
        this.ShouldSkipSortingBasedOnShader = this.Image.ShouldSkipSortingBasedOnShader;
        this.ShouldInvertSortingBasedOnDrawOrder = this.Image.ShouldInvertSortingBasedOnDrawOrder;
        this.FinalShaderType = FinalShaderType;
        this.BaseMatrix = Matrix;
        this.SpriteObject = SpriteObject;
        this.DiffuseColor = DiffuseColor;

        this.FlipX = FlipX;
        this.FlipY = FlipY;

        this.BasicSkews = BasicSkews;
        this.DrawWidth = DrawWidth;
        this.DrawHeight = DrawHeight;
        this.UVX = UVX;
        this.UVY = UVY;
        this.HueShift = HueShift;
        this.TileType = TileType;
        this.FadeType = FadeType;

        if (this.Image is GameImageIndexer)
            this.Indexer = (GameImageIndexer)this.Image;

        #region SetsHSV
        switch (FinalShaderType)
        {
            case FinalShaderType.HSV:
            case FinalShaderType.HSVAdditive:
                this.SetsHSV = true;
                break;
            default:
                this.SetsHSV = false;
                break;
        }
        #endregion
    }

    /// <summary>
    /// Builds or updates the SpriteObject mesh for the stored UV use. It then either binds the
    /// material when needed and draws at once, or queues the draw with per-draw properties. A
    /// missing image, material or mesh returns before any depth is taken, leaving CurrentZIndex
    /// unchanged.
    /// </summary>
    public void Render(Boolean UseDrawMeshNow)
    {
        // When this renderer's DrawIndex is the one marked for debugging, its stored colour is
        // overwritten with white and each stage is logged.
        Boolean debugStuff = DrawIndex == UnityRenderer.Debug_LastDebugDrawnIndex;
        if (debugStuff)
            DiffuseColor = ColorMath.White;
        if (debugStuff)
            ZenmevelDebugging.ZenmevelDebugLog("DelayedRenderer.Render:debug:2a", Verbosity.Silent);
        #region Setup
        if (this.Image == null)
            return;
        if (debugStuff)
            ZenmevelDebugging.ZenmevelDebugLog("DelayedRenderer.Render:debug:2b", Verbosity.Silent);
        Material mat = this.Image.GetMaterial(this.FinalShaderType, UseDrawMeshNow);
        if (mat == null)
            return;
        // Set at every draw from the image's TextureScale, the same on both axes.
        mat.mainTextureScale = new Vector2(this.Image.TextureScale, this.Image.TextureScale);
        Color tempDiffuse = this.DiffuseColor;
        // Inverse-additive draws take their tint from the material colour or the _Color property
        // instead, so the mesh vertex colour stays white.
        switch (this.FinalShaderType)
        {
            case FinalShaderType.InverseAdditive:
                tempDiffuse = Color.white;
                break;
            default:
                break;
        }

        Mesh mesh = null;
        switch (this.UVUseType)
        {
            case UVUseType.None:
                {
                    this.SpriteObject.InitMeshNone();
                    mesh = this.SpriteObject.MeshNone;

                    this.SpriteObject.SetColorMeshNone(tempDiffuse);
                }
                break;
            case UVUseType.Basic:
                {
                    this.SpriteObject.InitMeshBasic();

                    // UVs are rebuilt only when a flip changed or an indexer is present on either
                    // side; with no indexer and unchanged flips, the existing UVs are kept.
                    if(this.SpriteObject.BasicFlipX != this.FlipX || this.SpriteObject.BasicFlipY != this.FlipY || this.SpriteObject.BasicIndexer != null || this.Indexer != null)
                    {
                        this.SpriteObject.BasicFlipX = this.FlipX;
                        this.SpriteObject.BasicFlipY = this.FlipY;
                        this.SpriteObject.BasicIndexer = this.Indexer;
                        this.SpriteObject.SetUVsMeshBasic();
                    }

                    // Size is recalculated when exactly one side's skews is null or the non-null
                    // skews differ under Equals; matching skews keep the current geometry.
                    if(this.SpriteObject.BasicSkews == null != (BasicSkews == null) || (BasicSkews != null && !BasicSkews.Equals(this.SpriteObject.BasicSkews)))
                    {
                        this.SpriteObject.BasicSkews = BasicSkews;
                        this.SpriteObject.CalcSizeMeshBasic();
                    }

                    this.SpriteObject.SetColorMeshBasic(tempDiffuse);

                    mesh = this.SpriteObject.MeshBasic;
                }
                break;
            case UVUseType.ExtendedTiled:
                {
                    // The extended mesh is set up and recalculated at every draw, without checking
                    // for changes.
                    this.SpriteObject.InitMeshExtended();

                    // Cleared first so that a sprite object reused from an indexed draw does not
                    // keep that indexer.
                    this.SpriteObject.BasicIndexer = null;
                    if (this.Indexer != null)
                        this.SpriteObject.BasicIndexer = this.Indexer;

                    this.SpriteObject.ExtendedDrawWidth = this.DrawWidth;
                    this.SpriteObject.ExtendedDrawHeight = this.DrawHeight;
                    this.SpriteObject.ExtendedUVX = this.UVX;
                    this.SpriteObject.ExtendedUVY = this.UVY;
                    this.SpriteObject.ExtendedFlipX = this.FlipX;
                    this.SpriteObject.ExtendedFlipY = this.FlipY;
                    this.SpriteObject.ExtendedTileType = this.TileType;
                    this.SpriteObject.ExtendedFadeType = this.FadeType;

                    this.SpriteObject.SetUVsMeshExtended(tempDiffuse);
                    this.SpriteObject.BasicSkews = this.BasicSkews;
                    this.SpriteObject.CalcSizeMeshExtended();

                    mesh = this.SpriteObject.MeshExtended;
                }
                break;
        }

        if (mesh == null)
        {
            ZenmevelDebugging.ZenmevelDebugLog("null mesh!", Verbosity.Displayed);
            return;
        }
        #endregion
        if (debugStuff)
            ZenmevelDebugging.ZenmevelDebugLog("DelayedRenderer.Render:debug:2c", Verbosity.Silent);
        if (UseDrawMeshNow)
        {
            // SetPass is skipped when the image and shader match the previous draw. HSV and
            // inverse-additive always rebind because each sprite may have a different hue or colour.
            if (this.GameImageID != DelayedRenderer.LastGameImageIDForDrawMeshNow || this.FinalShaderType != DelayedRenderer.LastShaderTypeForDrawMeshNow || this.SetsHSV || this.FinalShaderType == FinalShaderType.InverseAdditive)
            {
                // The pair is recorded so that following draws with the same image and shader skip
                // this block.
                DelayedRenderer.LastGameImageIDForDrawMeshNow = this.GameImageID;
                DelayedRenderer.LastShaderTypeForDrawMeshNow = this.FinalShaderType;

                // The colour is written before SetPass and set back to white after it, so the tint
                // applies to this pass and later uses of the material see white.
                switch (this.FinalShaderType)
                {
                    case FinalShaderType.InverseAdditive:
                        mat.color = this.DiffuseColor;
                        break;
                    default:
                        mat.color = Color.white;
                        break;
                }
                if (this.SetsHSV)
                    mat.SetFloat("_HueShift", this.HueShift);

                mat.SetPass(0);
                mat.color = Color.white;
                DelayedRenderer.LastDirect_MaterialSetCount++;
            }

            //This matrix is the one used to actually position and scale the quad in the scene.
            Matrix4x4 position = this.BaseMatrix * Matrix4x4.TRS(
                new Vector3(0f, 0f, (Single)DelayedRenderer.CurrentZIndex)
              , Quaternion.identity
              , Vector3.one
                );
            if (debugStuff)
                ZenmevelDebugging.ZenmevelDebugLog("DelayedRenderer.Render:debug:2d", Verbosity.Silent);
            // Draws with whichever pass was bound last, which is why the cache check above must
            // match. The quad's local Z is CurrentZIndex, applied before BaseMatrix: for example
            // 50000 for the first immediate draw and 49999 for the next.
            Graphics.DrawMeshNow(mesh, position);

            --DelayedRenderer.CurrentZIndex;
            DelayedRenderer.LastDirect_RendererCount++;
        }
        else
        {
            // Same placement as the immediate path, but here the draw is queued, not issued at
            // once.
            Matrix4x4 position = this.BaseMatrix * Matrix4x4.TRS(
                new Vector3(0f, 0f, (Single)DelayedRenderer.CurrentZIndex)
              , Quaternion.identity
              , Vector3.one
                );

            // Only _Color for inverse-additive and _HueShift for HSV shaders are set; other
            // shaders get an empty block.
            DelayedRenderer.ReusablePropertyBlock.Clear();
            switch (this.FinalShaderType)
            {
                case FinalShaderType.InverseAdditive:
                    DelayedRenderer.ReusablePropertyBlock.AddColor("_Color", this.DiffuseColor);
                    break;
                default:
                    break;
            }
            if (this.SetsHSV)
                DelayedRenderer.ReusablePropertyBlock.AddFloat("_HueShift", this.HueShift);

            if (debugStuff)
                ZenmevelDebugging.ZenmevelDebugLog("DelayedRenderer.Render:debug:2e:" + this.DiffuseColor + ":" + this.HueShift + ":" + position, Verbosity.Silent);
            // Queued on layer 0 with no camera given, submesh 0, and the shared property block.
            Graphics.DrawMesh(mesh, position, mat, 0, null, 0, DelayedRenderer.ReusablePropertyBlock);

            DelayedRenderer.CurrentZIndex--;
            DelayedRenderer.LastIndirect_RendererCount++;
        }
    }
}
