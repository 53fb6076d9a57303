/// <summary>
/// Value type pairing a version number with a download location, built by Create.
/// </summary>
public struct VersionData
{
	public static VersionData Create(int VersionNumber, string DownloadLocation)
	{
		return new VersionData
		{
			VersionNumber = VersionNumber,
			DownloadLocation = DownloadLocation
		};
	}

	public int VersionNumber;

	public string DownloadLocation;
}
