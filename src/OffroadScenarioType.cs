/// <summary>
/// Lists the scenario kinds as fixed integer values: zero means no kind picked yet, and Length,
/// placed last, takes the value 10, one past the highest kind.
/// </summary>
public enum OffroadScenarioType
{
    ScenarioNotYetSelected = 0,
	HumanMinersVsHumanMarauders = 1,
	ZenithRefugeesVsNeinzulAstridsVsDarkSpire = 2,
	ZenithRefugeesVZenithArchitectsAndColonyShips = 3,
	HumanRebelsRoamingEnclaveRescue = 4,
	HumanRebelsAndNeinzulMournersVsZenithArchitectsAndDarkSpire = 5,
	HumanMinersAndZenithRefugeesAndGraySpireVsHumanMaraudersAndNeinzulAstrids = 6,
	BrawlRoyale = 7,
	MournersArcade = 8,
	GraySpireArcade = 9,
	Length,
}
