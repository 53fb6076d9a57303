/// <summary>
/// Holds one reusable entry per planet number, all created up front and indexed directly, so
/// numbers outside 0 to 499 throw. Clear only marks entries stale; GetDataFor empties an entry's
/// lists and flags on its first access afterwards.
/// </summary>
public class HybridOngoingMissionDataTable
{
    private const int MAX_PLANET_NUMBER = 500;

    private HybridOngoingMissionDataTableEntry[] entries = new HybridOngoingMissionDataTableEntry[MAX_PLANET_NUMBER];

    public HybridOngoingMissionDataTable()
    {
        for (int i = 0; i < entries.Length; i++)
        {
            entries[i] = new HybridOngoingMissionDataTableEntry();
        }
    }

    public void Clear()
    {
        foreach (HybridOngoingMissionDataTableEntry entry in entries)
        {
            entry.IsInitialized = false;
        }
    }

    public bool GetHasDataFor(int PlanetNumber)
    {
        return entries[PlanetNumber].IsInitialized;
    }

    public HybridOngoingMissionDataTableEntry GetDataFor(int PlanetNumber)
    {
        // Later calls before the next Clear skip the reset and return the same accumulated lists.
        entries[PlanetNumber].EnsureInitializedForNewData();

        return entries[PlanetNumber];
    }
}
