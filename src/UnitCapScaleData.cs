/// <summary>
/// Holds one unit-cap scale's constants. The constructor picks them by UnitCapScaleType, derives
/// doubled maxima, and for every type except High shrinks the cold-storage limits by the ratio
/// AIShipCapMaxNormal / 1000. Initialize builds instances into an array indexed by enum ordinal and
/// into a list sorted by WaveFleetShipOverflow, then caches DefaultData from the array. Code that
/// reads DefaultData, Dictionary or List depends on Initialize having run first.
/// </summary>
public class UnitCapScaleData
{
  public readonly UnitCapScaleType Type;
  public readonly string Text;
  public readonly string Description;

  //these are set by the constructer to be the appropriate constants for the scale
  public int WaveFleetShipOverflow = 2000;
  /// <summary>
  /// These initial values match the High case, so a type with no case in the switch keeps High's
  /// numbers.
  /// </summary>
  public int BarracksColdStorageFloor = 100;
  public int BarracksCheckFloor = 200;
  public int BarracksMin = 250;
  public int BarracksMax = 1200;
  public int AIShipCapPerPost = 150;
  public int AIShipCapMinimum = 200;
  public int AIShipCapMaxNormal = 1000;
  public int AIShipCapMaxCoreOrHome = 1300;
  /// <summary>
  /// Set only in the constructor, to twice the chosen maximum; for example, Normal gives 700 + 700
  /// = 1400.
  /// </summary>
  public int AIShipCapMaxNormal2x;
  public int AIShipCapMaxCoreOrHome2x;
  public FInt AIShipCountScale = Mat.One;

  //these are overridden below for the non-high scales
  public FInt AIShipCapAbnormalScale = Mat.One;
  /// <summary>
  /// These initial values are used unchanged for High. Every other type has them multiplied by
  /// AIShipCapAbnormalScale in the constructor.
  /// </summary>
  public int MaxColdStorageCountNormal10 = 1300;
  public int MaxColdStorageCountHomeCore10 = 2600;
  public int MaxColdStorageCountNormal9 = 1500;
  public int MaxColdStorageCountHomeCore9 = 2700;
  public int MaxColdStorageCountNormal8 = 1500;
  public int MaxColdStorageCountHomeCore8 = 2800;
  public int MaxColdStorageCountNormal7 = 1400;
  public int MaxColdStorageCountHomeCore7 = 2700;
  public int MaxColdStorageCountNormal6 = 1500;
  public int MaxColdStorageCountHomeCore6 = 2800;
  public int MaxColdStorageCountNormal5 = 1800;
  public int MaxColdStorageCountHomeCore5 = 3000;
  public int MaxColdStorageCountNormalBase = 2300;
  public int MaxColdStorageCountHomeCoreBase = 3300;

  public UnitCapScaleData(UnitCapScaleType Type)
  {
    this.Type = Type;
    // Both strings are looked up by keys built from the enum name, so renaming an enum value
    // changes which text is found.
    this.Text = Language.Current.GetValue("UnitCapScaleType_Text_" + Type.ToString());
    this.Description = Language.Current.GetValue("UnitCapScaleType_Description_" + Type.ToString());
    switch (this.Type)
    {
      case UnitCapScaleType.High:

        WaveFleetShipOverflow = 2000;
        BarracksColdStorageFloor = 100;
        BarracksCheckFloor = 200;
        BarracksMin = 250;
        BarracksMax = 1200;
        AIShipCapPerPost = 150;
        AIShipCapMinimum = 200;
        AIShipCapMaxNormal = 1000;
        AIShipCapMaxCoreOrHome = 1300;
        this.AIShipCountScale = Mat.One;
        break;
      case UnitCapScaleType.Normal:
        WaveFleetShipOverflow = 1000;
        BarracksColdStorageFloor = 50;
        BarracksCheckFloor = 100;
        BarracksMin = 200;
        BarracksMax = 1000;
        AIShipCapPerPost = 100;
        AIShipCapMinimum = 200;
        AIShipCapMaxNormal = 700;
        AIShipCapMaxCoreOrHome = 1000;
        this.AIShipCountScale = FInt.FromParts(0, 500);
        break;
      case UnitCapScaleType.Low:
        WaveFleetShipOverflow = 500;
        BarracksColdStorageFloor = 25;
        BarracksCheckFloor = 50;
        BarracksMin = 150;
        BarracksMax = 800;
        AIShipCapPerPost = 75;
        AIShipCapMinimum = 200;
        AIShipCapMaxNormal = 500;
        AIShipCapMaxCoreOrHome = 800;
        this.AIShipCountScale = FInt.FromParts(0, 250);
        break;
      case UnitCapScaleType.UltraLow:
        WaveFleetShipOverflow = 250;
        BarracksColdStorageFloor = 12;
        BarracksCheckFloor = 25;
        BarracksMin = 100;
        BarracksMax = 600;
        AIShipCapPerPost = 50;
        AIShipCapMinimum = 200;
        AIShipCapMaxNormal = 400;
        AIShipCapMaxCoreOrHome = 600;
        this.AIShipCountScale = FInt.FromParts(0, 125);
        break;
    }

    // These are computed after the switch so they follow whichever maxima were chosen, including
    // the untouched initial values.
    AIShipCapMaxNormal2x = AIShipCapMaxNormal + AIShipCapMaxNormal;
    AIShipCapMaxCoreOrHome2x = AIShipCapMaxCoreOrHome + AIShipCapMaxCoreOrHome;

    // High keeps its cold-storage values and an AIShipCapAbnormalScale of one.
    if (this.Type != UnitCapScaleType.High)
    {
      // For Normal the ratio is 700 / 1000, so MaxColdStorageCountNormal10 goes from 1300 to about
      // 910. For Low, 500 / 1000 turns a Base value of 2300 into about 1150.
      AIShipCapAbnormalScale = ((FInt)this.AIShipCapMaxNormal / (FInt)1000);
      this.MaxColdStorageCountNormal10 = (this.MaxColdStorageCountNormal10 * this.AIShipCapAbnormalScale).IntValue;
      this.MaxColdStorageCountHomeCore10 = (this.MaxColdStorageCountHomeCore10 * this.AIShipCapAbnormalScale).IntValue;
      this.MaxColdStorageCountNormal9 = (this.MaxColdStorageCountNormal9 * this.AIShipCapAbnormalScale).IntValue;
      this.MaxColdStorageCountHomeCore9 = (this.MaxColdStorageCountHomeCore9 * this.AIShipCapAbnormalScale).IntValue;
      this.MaxColdStorageCountNormal8 = (this.MaxColdStorageCountNormal8 * this.AIShipCapAbnormalScale).IntValue;
      this.MaxColdStorageCountHomeCore8 = (this.MaxColdStorageCountHomeCore8 * this.AIShipCapAbnormalScale).IntValue;
      this.MaxColdStorageCountNormal7 = (this.MaxColdStorageCountNormal7 * this.AIShipCapAbnormalScale).IntValue;
      this.MaxColdStorageCountHomeCore7 = (this.MaxColdStorageCountHomeCore7 * this.AIShipCapAbnormalScale).IntValue;
      this.MaxColdStorageCountNormal6 = (this.MaxColdStorageCountNormal6 * this.AIShipCapAbnormalScale).IntValue;
      this.MaxColdStorageCountHomeCore6 = (this.MaxColdStorageCountHomeCore6 * this.AIShipCapAbnormalScale).IntValue;
      this.MaxColdStorageCountNormal5 = (this.MaxColdStorageCountNormal5 * this.AIShipCapAbnormalScale).IntValue;
      this.MaxColdStorageCountHomeCore5 = (this.MaxColdStorageCountHomeCore5 * this.AIShipCapAbnormalScale).IntValue;
      this.MaxColdStorageCountNormalBase = (this.MaxColdStorageCountNormalBase * this.AIShipCapAbnormalScale).IntValue;
      this.MaxColdStorageCountHomeCoreBase = (this.MaxColdStorageCountHomeCoreBase * this.AIShipCapAbnormalScale).IntValue;
    }
  }

  public static UnitCapScaleType Default = UnitCapScaleType.Normal;
  public static UnitCapScaleData DefaultData = null;
  public static UnitCapScaleType LargestOrdinal = UnitCapScaleType.UltraLow;

  /// <summary>
  /// The array has one slot per ordinal from 0 through UltraLow, and slots the loop below does not
  /// fill stay null.
  /// </summary>
  public static readonly UnitCapScaleData[] Dictionary = new UnitCapScaleData[(int)LargestOrdinal + 1];
  public static readonly System.Collections.Generic.List<UnitCapScaleData> List = new System.Collections.Generic.List<UnitCapScaleData>();

  public static void Initialize()
  {
    // Creates an instance for each ordinal from Low through LargestOrdinal inclusive, so which
    // types exist depends on the enum's ordinal order.
    for (UnitCapScaleType type = UnitCapScaleType.Low; type <= LargestOrdinal; type++)
    {
      UnitCapScaleData d = new UnitCapScaleData(type);
      List.Add(d);
      Dictionary[(int)type] = d;
    }
    
    // Sorts in ascending WaveFleetShipOverflow order; with values of 250, 500, 1000 and 2000, the
    // order among the instances present is UltraLow, Low, Normal, High.
    List.Sort(delegate (UnitCapScaleData LeftItem, UnitCapScaleData RightItem)
    {
      return LeftItem.WaveFleetShipOverflow.CompareTo(RightItem.WaveFleetShipOverflow);
    });

    // DefaultData is null if the loop above did not fill Default's slot.
    DefaultData = Dictionary[(int)Default];
  }
}
