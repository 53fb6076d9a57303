/*
 * Holds one glyph's UV rectangle, offsets, advance and kerning per preceding character; GetKerning
 * returns 0 when no table or entry exists.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SpriteChar
{
    public Int32 id;
    public Rect UVs;
    public Single xOffset;
    public Single yOffset;
    public Single xAdvance;
    public Dictionary<Int32, Single> kernings;
    public Dictionary<Int32, Single> origKernings;

    public float GetKerning(Int32 prevChar)
    {
        if (kernings == null)
            return 0;
        Single result = 0;
        kernings.TryGetValue(prevChar, out result);
        return result;
    }
}
