/*
 * Holds a fixed screen rectangle for the score panel and tests the mouse against it. It also loads
 * six shared player icons (ally, enemy and me, each with a border) the first time any instance is
 * built. The icons are static, so every ScoreDisplay reuses the same images.
 */
using UnityEngine;

public class ScoreDisplay
{
    private ZenmevelRectangle bounds;
    public ZenmevelRectangle Bounds { get { return bounds; } }

    public static GameImage playerAllyImage = null;
    public static GameImage playerAllyBorderImage;
    public static GameImage playerEnemyImage;
    public static GameImage playerEnemyBorderImage;
    public static GameImage playerMeImage;
    public static GameImage playerMeBorderImage;

    public class ScoreLine
    {
        /// <summary>
        /// Measured once in the constructor with the SmallInfo font, so changing Text later does
        /// not update it.
        /// </summary>
        public ZenmevelSize TextSize;
        public GameImage Icon, BorderIcon;
        public string Text;
        public bool AlignRight;
        public int ImageColor;
        public ScoreLine(string Text, GameImage Icon, GameImage BorderIcon, bool AlignRight, int ImageColor, UnityRenderer R)
        {
            this.Text = Text;
            this.Icon = Icon;
            this.BorderIcon = BorderIcon;
            this.AlignRight = AlignRight;
            this.ImageColor = ImageColor;
            this.TextSize = R.MeasureGUIText(this.Text, FontType.SmallInfo);
        }
    }

    public ScoreDisplay()
    {
        // Fixed 32x32 area with its corner at (3,4), and nothing here moves or resizes it.
        this.bounds.Width = 32;
        this.bounds.Height = 32;
        this.bounds.X = 3;
        this.bounds.Y = 4;

        // Each image is fetched only while its static field is still null, so later instances skip
        // the loads.
        if (playerAllyImage == null)
            playerAllyImage = Game.Instance.GetGameImage("PlayerAlly", TextureWrapMode.Clamp);
        if (playerAllyBorderImage == null)
            playerAllyBorderImage = Game.Instance.GetGameImage("PlayerAllyBorder", TextureWrapMode.Clamp);
        if (playerEnemyImage == null)
            playerEnemyImage = Game.Instance.GetGameImage("PlayerEnemy", TextureWrapMode.Clamp);
        if (playerEnemyBorderImage == null)
            playerEnemyBorderImage = Game.Instance.GetGameImage("PlayerEnemyBorder", TextureWrapMode.Clamp);
        if (playerMeImage == null)
            playerMeImage = Game.Instance.GetGameImage("PlayerMe", TextureWrapMode.Clamp);
        if (playerMeBorderImage == null)
            playerMeBorderImage = Game.Instance.GetGameImage("PlayerMeBorder", TextureWrapMode.Clamp);
    }

    /// <summary>
    /// Result of the most recent HasMouseOver call, kept so it can be read without passing a point
    /// again.
    /// </summary>
    public bool HadMouseOver;
    public bool HasMouseOver( ZenmevelPoint P )
    {
        this.HadMouseOver = bounds.ContainsPoint(P);
        return this.HadMouseOver;
    }
}
