/*
 * Pairs a ship type with a display string supplied by the caller.
 */
using System;

public class ShipTypeText
{
	public ShipTypeText(ShipType Type, string Text)
	{
		this.Type = Type;
		this.Text = Text;
	}

	public ShipType Type;

	public string Text;
}
