/*
 * Holds one pooled line of bitmap text for a draw layer and draws it when RenderAll reaches that
 * layer's texts. SetTextToDisplay only stores values. Render culls text that is off screen, pushes
 * the stored font, size, colour and alignment into its SpriteText, and draws the mesh either at
 * once, using DelayedRenderer's last-bound image cache, or queued through DrawMesh.
 */
using System;
using UnityEngine;

public class DelayedSpriteText
{
    public Int32 DelayedIndex;
    private SpriteText sprite;
    public String Text;
    private Single X;
    private Single Y;
    private Int32 Width;
    private Int32 Height;
    private Single CharacterSize;
    private Color TextColor;
    private SpriteText.Alignment_Type Alignment;
    private BitmapFontType FontType;

    public DelayedSpriteText(Int32 DelayedIndex)
    {
        this.DelayedIndex = DelayedIndex;
        this.sprite = new SpriteText();
    }

    /// <summary>
    /// Needs ResetUsage to have filled the layer's slot.
    /// </summary>
    public static DelayedSpriteText GetNextFree(DrawLayer Layer)
    {
        return DelayedRenderer.listsByDrawLayer[(Int32)Layer].GetNextFreeDelayedSpriteText();
    }

    public void SetTextToDisplay(string Text, float X, float Y, int Width, int Height, float CharacterSize, Color TextColor, BitmapFontType FontType, SpriteText.Alignment_Type Alignment)
    {
        this.Text = Text;
        this.X = X;
        this.Y = Y;
        this.Width = Width;
        this.Height = Height;
        this.CharacterSize = CharacterSize;
        this.TextColor = TextColor;
        this.FontType = FontType;
        this.Alignment = Alignment;
    }
    /// <summary>
    /// The caller passes the depth in and lowers it afterwards.
    /// </summary>
    public void Render(Int32 CurrentZIndex, Int32 CurrentRenderQueue, Boolean UseDrawMeshNow)
    {
        #region Setup
        if (this.Text == null || this.Text.Length <= 0 || this.FontType == BitmapFontType.None)
            return;

        // Culls text whose box from X to X+Width and from Y to Y+Height lies fully outside the
        // screen. Example: X of -50 with Width 40 ends at -10, below 0, so nothing is drawn.
        if (this.X > Game.Instance.ActualWidth)
            return;

        if (this.Y > Game.Instance.ActualHeight)
            return;

        if (this.X + this.Width < 0)
            return;

        if (this.Y + this.Height < 0)
            return;

        // Each setter reports whether it changed something. When SetText returns false, layout is
        // redone only if the font, size, colour or alignment changed.
        Boolean DidChange = false;
        if (this.sprite.SetFont(this.FontType, false))
            DidChange = true;

        this.sprite.EnsureHasBeenStarted();//this font could possibly be loading right now, just forcing it
        if (this.sprite.fontImage == null || this.sprite.fontImage.Texture == null)
            return;

        if (this.sprite.SetCharacterSize(this.CharacterSize, false))
            DidChange = true;
        if (this.sprite.SetColor(this.TextColor, false))
            DidChange = true;
        if (this.sprite.SetAlignment(this.Alignment, false))
            DidChange = true;

        if (!this.sprite.SetText(this.Text) && DidChange)
            this.sprite.LayoutText(this.sprite.removeUnsupportedCharacters);

        #endregion

        if (this.sprite.fontImage != null)
        {
            if (this.sprite.fontImage.Texture == null)
                this.sprite.fontImage.QueueForLoading();
            else
            {
                if (!this.sprite.hasEverSetPixelToUV)
                    this.sprite.SetPixelToUV();

                if (UseDrawMeshNow)
                {
                    // Binds the font material only when a different image was bound last. The ID
                    // is recorded after drawing, so following text in the same font skips SetPass.
                    if (this.sprite.fontImage.ID != DelayedRenderer.LastGameImageIDForDrawMeshNow)
                    {
                        this.sprite.fontImage.GetMaterial(FinalShaderType.Normal, true).SetPass(0);
                        DelayedRenderer.LastDirect_MaterialSetCount++;
                    }
                    DelayedRenderer.LastDirect_TextCount++;
                    // Y is flipped from top-down to bottom-up: with ActualHeight 1080 and Y 100,
                    // the mesh sits at 980.
                    Graphics.DrawMeshNow(this.sprite.mesh, new Vector3(this.X, Game.Instance.ActualHeight - this.Y, (Single)CurrentZIndex), Quaternion.identity);

                    DelayedRenderer.LastGameImageIDForDrawMeshNow = this.sprite.fontImage.ID;

                }
                else
                {
                    DelayedRenderer.LastIndirect_TextCount++;
                    DelayedRenderer.ReusablePropertyBlock.Clear();
                    Material mat = this.sprite.fontImage.GetMaterial(FinalShaderType.Normal, false);
                    Graphics.DrawMesh(this.sprite.mesh, Matrix4x4.TRS(
                            new Vector3(this.X, Game.Instance.ActualHeight - this.Y, (Single)CurrentZIndex)
                          , Quaternion.identity
                          , Vector3.one
                            ), mat, 0, null, 0, DelayedRenderer.ReusablePropertyBlock);
                }
            }
        }
    }
}
