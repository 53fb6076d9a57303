using UnityEngine;
using System.Collections.Generic;

public class ScreenResolutionData
{
  /// <summary>
  /// The list includes everything we support, in order
  /// </summary>
  public static List<ScreenResolutionData> List = new List<ScreenResolutionData>();
  public static Dictionary<string, ScreenResolutionData> Dictionary = new Dictionary<string, ScreenResolutionData>();

  /// <summary>
  /// Cached value so we don't have to check this all the time
  /// </summary>
  public static ScreenResolutionData BestMatchingAvailableNativeResolution = null;

  public int Width;
  public int Height;
  public string Name = string.Empty;
  public string Key = string.Empty;
  public int TotalPixels;
  public bool IsDefinitelySupported;

  public ScreenResolutionData(int Width, int Height, bool IsDefinitelySupported)
  {
    this.Width = Width;
    this.Height = Height;
    this.TotalPixels = this.Width * this.Height;
    this.IsDefinitelySupported = IsDefinitelySupported;
    this.Key = this.Width + "x" + this.Height;
    this.Name = this.Key + (this.IsDefinitelySupported ? " *" : string.Empty);
  }

  static bool HasInitialized = false;
  public static void Initialize()
  {
    if (HasInitialized)
      return;
    HasInitialized = true;
    ScreenResolutionData data;
    foreach (Resolution resolution in Screen.resolutions)
    {
      // Anything under 1024x600 is left out. This also drops the 800x600 defined entry.
      if (resolution.height < 600 || resolution.width < 1024)
        continue;//nope
      data = new ScreenResolutionData(resolution.width, resolution.height, true);
      // The first entry kept for a key wins; Unity's list comes before the defined one, so Unity
      // resolutions keep the " *" mark.
      if (ScreenResolutionData.Dictionary.ContainsKey(data.Key))
        continue;
      ScreenResolutionData.Dictionary[data.Key] = data;
      ScreenResolutionData.List.Add(data);
    }

    foreach (int[] resolution in ScreenResolutionData.DefinedResolutions)
    {
      if (resolution[1] < 600 || resolution[0] < 1024)
        continue;//nope
      data = new ScreenResolutionData(resolution[0], resolution[1], false);
      if (ScreenResolutionData.Dictionary.ContainsKey(data.Key))
        continue;
      ScreenResolutionData.Dictionary[data.Key] = data;
      ScreenResolutionData.List.Add(data);
    }

    // After sorting, List is ordered by pixel count, then by height, then by width, no matter
    // where each entry came from.
    SortListOfResolutions(ScreenResolutionData.List);
  }

  //These are defined in case Unity doesn't offer them - they are resolutions that should work though.
  public static int[][] DefinedResolutions = new int[][] {  
    new int[] {800, 600},

    new int[] {1024, 600},

    new int[] {1024, 768},
    
    new int[] {1280, 600},
    
    new int[] {1280, 720 },

    new int[] { 1280, 768 },

    new int[] {1280, 960 },

    new int[] {1280, 1024 },

    new int[] {1400, 1050 },

    new int[] { 1680, 1050 }
  };

  private static void SortListOfResolutions(List<ScreenResolutionData> ListToSort)
  {
    ListToSort.Sort(delegate (ScreenResolutionData s1, ScreenResolutionData s2)
    {
      //sort first in terms of the total...
      int compare = s1.TotalPixels.CompareTo(s2.TotalPixels);
      if (compare != 0)
        return compare;
      //...then in terms of height, as that tends to be a more visually meaningful comparison
      compare = s1.Height.CompareTo(s2.Height);
      if (compare != 0)
        return compare;
      //...finally width
      compare = s1.Width.CompareTo(s2.Width);
      return compare;
    });
  }
}
