/// <summary>
/// Carries a player's local view state (frames-per-second text, planet number, viewport center and
/// zoom), packed into one comma-separated string and parsed back, with SerializeToString and
/// DeserializeFromString sharing the same five-field order.
/// </summary>
public class PlayerSyncedLocalData
{
	public const int ALIAS_VIEWING_GALAXY_MAP = -10;

	public int ViewportCenterX;

	public int ViewportCenterY;

	public string AverageFramesPerSecond = "0";

	/// <summary>
	/// Starts at -1 until a planet number is set.
	/// </summary>
	public int PlanetNumber = -1;

	public FInt ZoomLevel = Mat.One;

	public PlayerSyncedLocalData()
	{
	}

	public string SerializeToString()
	{
		System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
		stringBuilder.Append(AverageFramesPerSecond).Append(",");
		stringBuilder.Append(PlanetNumber.ToString()).Append(",");
		stringBuilder.Append(ViewportCenterX.ToString()).Append(",");
		stringBuilder.Append(ViewportCenterY.ToString()).Append(",");
		stringBuilder.Append(ZoomLevel.ToString());
		return stringBuilder.ToString();
	}

	public static PlayerSyncedLocalData DeserializeFromString(string Data)
	{
		PlayerSyncedLocalData playerSyncedLocalData = new PlayerSyncedLocalData();
		string[] array = Data.Split(new char[]
		{
			','
		});
		// Frames per second stays the text it was sent as and is not parsed.
		playerSyncedLocalData.AverageFramesPerSecond = array[0];
		playerSyncedLocalData.PlanetNumber = System.Convert.ToInt32(array[1]);
		playerSyncedLocalData.ViewportCenterX = System.Convert.ToInt32(array[2]);
		playerSyncedLocalData.ViewportCenterY = System.Convert.ToInt32(array[3]);
		// The fifth field is parsed as a 32-bit integer and passed to FInt.Create with false.
		playerSyncedLocalData.ZoomLevel = FInt.Create(System.Convert.ToInt32(array[4]), false);
		return playerSyncedLocalData;
	}
}
