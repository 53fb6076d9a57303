using System.Collections.Generic;

/// <summary>
/// Icons made by combining far zoom icons, kept until the game is cleared.
/// </summary>
public static class FarZoomIconCombination
{
    private static readonly Dictionary<string, FarZoomIcon> combinations = new Dictionary<string, FarZoomIcon>();

    public static void ClearAll()
    {
        combinations.Clear();
    }
}
