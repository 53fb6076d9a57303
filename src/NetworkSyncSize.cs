/// <summary>
/// How much is synchronized per network frame. NetworkSyncSizeData builds one entry for each value
/// from One to 8; the value is written to the settings file.
/// </summary>
public enum NetworkSyncSize
{
    One = 0,
    OneHundred,
    OneThousand,
    NOver400,
    NOver800,
    NOver1200,
    NOver1600,
    NOver2000,
    NOver2400,
}
