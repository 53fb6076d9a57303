/// <summary>
/// Holds one shared time constant, the number of seconds in a minute.
/// </summary>
public static class TimeConstants {
    public const int SECONDS_PER_MINUTE = 60;
}
