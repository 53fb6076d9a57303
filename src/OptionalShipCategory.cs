/// <summary>
/// An optional ship category a game can switch on. OptionalShipCategoryData builds one entry for
/// each value from Cloaking up to 11.
/// </summary>
public enum OptionalShipCategory
{
    Cloaking = 0,
}
