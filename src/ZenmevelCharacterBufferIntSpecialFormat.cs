/// <summary>How ZenmevelCharacterDoubleBuffer writes an int: plain, with thousands commas, or as a clock time from seconds.</summary>
public enum ZenmevelCharacterBufferIntSpecialFormat {
    None,
    ThousandsCommas,
    Timespan_HH_MM_SS
}
