/*
 * A single shared modal popup that shows one text and an OK button that hides it. Show stores the
 * text and marks the window to be drawn. On show, the label is resized to fit the text wrapped at
 * a width of 450, and the button is placed 10 below the label and then centred horizontally. The
 * window is recentred before every render.
 */
using UnityEngine;

public class Popup : AbstractZenmevelWindow
{
    public static Popup Instance = new Popup();

    private Popup()
        : base(WindowOrderTier.Bottom)
    {
        IsPopupAndShouldPreventOtherInput = true;
        IsPaletteStyleWindow = true;
        CountsAsMainMenuWindow = false;
        IsInterruptWindow = true;
        IsCenteredDarkness = true;
    }

    public string Content = string.Empty;

    private ZenmevelLabel label;

    private ZenmevelButton btnOK;

    protected override void SubclassReinitializeForNewGame()
    {
        this.Content = string.Empty;
    }

    protected override void SubclassInit()
    {
        this.label = this.AddLabel(20, 20, this.Content);
        this.label.childBounds.y = 40f;

        this.btnOK = this.AddButton(100, 26, Language.Current.GetValue("OK"), delegate
        {
            Instance.ShouldBeDrawnNextGUIFrame = false;
        });


        this.SetFromControls();
        this.CenterWindow();
    }

    protected override void SubclassPreShow()
    {
        ZenmevelSize size = Game.Instance.renderer.MeasureGUIText(this.Content, 450, FontType.LightNormal);
        this.label.childBounds.width = (float)size.Width;
        this.label.childBounds.height = (float)size.Height;
        this.label.SetText(this.Content, FontType.LightNormal);

        this.btnOK.childBounds.y = this.label.childBounds.yMax + 10f;
        this.btnOK.childBounds.x = this.label.childBounds.x;

        this.SetFromControls();

        // Horizontal centring happens after SetFromControls and uses the window's Bounds width at
        // that point; for a 400-wide window and a 100-wide button, x becomes 150.
        this.btnOK.childBounds.x = (this.Bounds.width - this.btnOK.childBounds.width) / 2f;
    }
	protected override bool SubclassPreRender()
	{
        this.CenterWindow();
        return base.SubclassPreRender();
	}

    public void Show(string Content)
    {
        this.Content = Content;
        this.ShouldBeDrawnNextGUIFrame = true;
    }
}
