/// <summary>
/// Fixed rows of the resource flow breakout grid, by grid row index; the data rows follow the
/// header.
/// </summary>
public enum ResourceFlowBreakoutWindowRow
{
    TopHeader = 0
}
