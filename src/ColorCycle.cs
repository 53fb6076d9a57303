using UnityEngine;

/// <summary>
/// A fixed set of colours to go through in turn.
/// </summary>
public class ColorCycle
{
    private readonly Color[] colors;

    public ColorCycle( Color[] Colors )
    {
        this.colors = Colors;
    }
}
