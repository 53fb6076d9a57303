/// <summary>
/// Counts ships of one type, starting at one, named from ShipTypeData.
/// </summary>
public class ShipCountData
{
	public ShipCountData(ShipType ShipType)
	{
		this.ShipType = ShipType;
		this.ShipTypeString = ShipTypeData.Dictionary[(int)this.ShipType].Name;
		this.ShipCount = 1;
	}

	public ShipType ShipType;

	public string ShipTypeString;

	public int ShipCount;
}
