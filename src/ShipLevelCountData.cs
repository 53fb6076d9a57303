/// <summary>
/// Counter row for an enemy mark level, starting at one ship.
/// </summary>
public class ShipLevelCountData
{
	public ShipLevelCountData(int ShipLevel)
	{
		this.ShipLevel = ShipLevel;
		this.ShipCount = 1;
		switch (this.ShipLevel)
		{
		case 0:
			this.ShipLevelString = Language.Current.GetValue("EnemyOther");
			return;
		case 1:
			this.ShipLevelString = Language.Current.GetValue("EnemyMarkI");
			return;
		case 2:
			this.ShipLevelString = Language.Current.GetValue("EnemyMarkII");
			return;
		case 3:
			this.ShipLevelString = Language.Current.GetValue("EnemyMarkIII");
			return;
		case 4:
			this.ShipLevelString = Language.Current.GetValue("EnemyMarkIV");
			return;
		case 5:
			this.ShipLevelString = Language.Current.GetValue("EnemyMarkV");
			return;
		// Levels outside 0 to 5 leave ShipLevelString null.
		default:
			return;
		}
	}

	public int ShipLevel;

	public string ShipLevelString;

	public int ShipCount;
}
