/*
 * Holds a display string with its font, color and measured size, and draws it at a given position
 * through the game renderer. The constructors and SetDrawnText measure the text and then call
 * SetLastActualWidth to cache the draw width. Render recomputes that width when it is zero or
 * AddedText differs from LastAddedText, then draws DrawnText followed by AddedText.
 */
using System;
using UnityEngine;

public class TextLine
{
	public string Descriptor = string.Empty;

	public string DrawnText;

	public string AddedText = string.Empty;

	public FontType DrawnFontType;

	public Color InnerColor;

	public bool DropsToNextLine = true;

	public ZenmevelSize TextSize;

	/// <summary>
	/// Wrapping width passed to the measurement; 0 means measuring without a width limit. Empty
	/// text forces it to 0.
	/// </summary>
	public int MaxTextWidth = 750;

	public bool IsNew;

	public DateTime DisplayUntil = System.DateTime.Now;

	public bool IsDisplayUntilSet;

	public ForegroundUnitType UnitType;

	public int UnitTypePurposeID;

	public ZenmevelControlMouseoverDelegate MouseoverDelegate;

	public ZenmevelButtonClickDelegate ClickDelegate;

	private bool wasManuallySet;

	public string LastAddedText = string.Empty;

	public int LastActualWidth;

	public TextLine(string Descriptor, string DrawnText, FontType DrawnFontType, Color InnerColor)
		: this(Descriptor, DrawnText, DrawnFontType, InnerColor, true)
	{
	}

	public TextLine(string Descriptor, string DrawnText, FontType DrawnFontType, Color InnerColor, bool DropsToNextLine)
	{
		this.Descriptor = Descriptor;
		this.DrawnText = DrawnText;
		this.DrawnFontType = DrawnFontType;
		this.InnerColor = InnerColor;
		this.DropsToNextLine = DropsToNextLine;
		if (this.DrawnText == string.Empty)
		{
			// Empty text gets a zero-width, 24-high size, and MaxTextWidth becomes 0, so
			// SetLastActualWidth leaves the 10000 width unless the text was set through
			// SetDrawnText.
			TextSize = ZenmevelSize.Create(0, 24);
			MaxTextWidth = 0;
		}
		else if (MaxTextWidth > 0)
		{
			// This constructor takes no width, so the field default of 750 is used here.
			TextSize = Game.Instance.renderer.MeasureGUIText(this.DrawnText, MaxTextWidth, this.DrawnFontType);
		}
		else
		{
			TextSize = Game.Instance.renderer.MeasureGUIText(this.DrawnText, this.DrawnFontType);
		}
		SetLastActualWidth();
	}

	public TextLine(string Descriptor, string DrawnText, FontType DrawnFontType, Color InnerColor, int MaxTextWidth)
	{
		this.Descriptor = Descriptor;
		this.DrawnText = DrawnText;
		this.DrawnFontType = DrawnFontType;
		this.InnerColor = InnerColor;
		DropsToNextLine = true;
		this.MaxTextWidth = MaxTextWidth;
		if (this.DrawnText == string.Empty)
		{
			TextSize = ZenmevelSize.Create(0, 24);
			this.MaxTextWidth = 0;
		}
		else if (this.MaxTextWidth > 0)
		{
			TextSize = Game.Instance.renderer.MeasureGUIText(this.DrawnText, this.MaxTextWidth, this.DrawnFontType);
		}
		else
		{
			TextSize = Game.Instance.renderer.MeasureGUIText(this.DrawnText, this.DrawnFontType);
		}
		SetLastActualWidth();
	}

	public TextLine(ForegroundUnitType UnitType, int UnitTypePurposeID, Color InnerColor)
	{
		this.UnitType = UnitType;
		this.UnitTypePurposeID = UnitTypePurposeID;
		// Fixes the size at 650 by 18 and skips SetLastActualWidth, so LastActualWidth stays 0
		// until the first Render computes it.
		TextSize = ZenmevelSize.Create(650, 18);
		this.InnerColor = InnerColor;
	}

	public void SetDrawnText(string NewText)
	{
		// The flag is set even when the text is unchanged, which lets SetLastActualWidth use the
		// measured width when MaxTextWidth is 0.
		wasManuallySet = true;
		if (!(DrawnText == NewText))
		{
			DrawnText = NewText;
			if (DrawnText == string.Empty)
			{
				TextSize = ZenmevelSize.Create(0, 24);
				MaxTextWidth = 0;
			}
			else if (MaxTextWidth > 0)
			{
				TextSize = Game.Instance.renderer.MeasureGUIText(DrawnText, MaxTextWidth, DrawnFontType);
			}
			else
			{
				TextSize = Game.Instance.renderer.MeasureGUIText(DrawnText, DrawnFontType);
			}
			SetLastActualWidth();
		}
	}

	public int GetLastDisplayActualWidth()
	{
		// A width of 10000 marks an uncapped line, so the measured text width is reported instead.
		if (LastActualWidth >= 10000)
		{
			return TextSize.Width;
		}
		return LastActualWidth;
	}

	public void SetLastActualWidth()
	{
		// For example, with MaxTextWidth 750, text width 200 and AddedText width 40, the result is
		// 200 + 40 + 30 = 270.
		LastActualWidth = 10000;
		if (MaxTextWidth > 0)
		{
			LastActualWidth = TextSize.Width;
			if (AddedText != string.Empty)
			{
				LastActualWidth += Game.Instance.renderer.MeasureGUIText(AddedText, MaxTextWidth, DrawnFontType).Width;
			}
			LastActualWidth += 30;
		}
		else if (wasManuallySet)
		{
			LastActualWidth = TextSize.Width;
			LastActualWidth += 30;
		}
	}

	public void Render(int X, int Y)
	{
		// Zero means the width was never computed, as happens with the unit-type constructor.
		if (LastActualWidth == 0 || LastAddedText != AddedText)
		{
			SetLastActualWidth();
		}
		Game.Instance.renderer.DrawGUIText(DrawnText + AddedText, X, Y, LastActualWidth, 10000f, InnerColor, DrawnFontType);
	}
}
