/*
 * Builds one entry per network sync size in enum values 0 to 8, with a localized name. Entries are
 * kept in List in enum order and in Dictionary keyed by size. Initialize must run once, after the
 * language table is loaded.
 */
using System;
using System.Collections.Generic;

public class NetworkSyncSizeData
{
	public NetworkSyncSizeData(NetworkSyncSize Type)
	{
		this.Type = Type;
		// The language key is "NetSync" plus the enum member name, e.g. "NetSyncOne".
		this.Name = Language.Current.GetValue("NetSync" + Type.ToString());
	}

	public static void Initialize()
	{
		for (NetworkSyncSize networkSyncSize = NetworkSyncSize.One; (int)networkSyncSize <= 8; networkSyncSize++)
		{
			NetworkSyncSizeData networkSyncSizeData = new NetworkSyncSizeData(networkSyncSize);
			NetworkSyncSizeData.List.Add(networkSyncSizeData);
			NetworkSyncSizeData.Dictionary.Add(networkSyncSize, networkSyncSizeData);
		}
	}

	public readonly NetworkSyncSize Type;

	public readonly string Name;

	public static readonly Dictionary<NetworkSyncSize, NetworkSyncSizeData> Dictionary = new Dictionary<NetworkSyncSize, NetworkSyncSizeData>();

	public static readonly List<NetworkSyncSizeData> List = new List<NetworkSyncSizeData>();
}
