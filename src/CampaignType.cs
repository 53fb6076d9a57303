/// <summary>
/// The campaign kind of a game. CampaignTypeData builds one entry for each value from Conquest (0)
/// to 7; Defender types take their time limit in minutes from the number in their name.
/// </summary>
public enum CampaignType
{
    Conquest = 0,
    Defender15 = 1,
    Defender30 = 2,
    Defender45 = 3,
    Defender60 = 4,
    Defender90 = 5,
    Defender120 = 6,
    Defender240 = 7,

    // Not a campaign; outside the range CampaignTypeData builds.
    None = 8,
}
