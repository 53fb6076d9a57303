/// <summary>
/// Columns of the resource flow breakout grid, by grid column index. The first column names the
/// object; clicks on it go to that object.
/// </summary>
public enum ResourceFlowBreakoutWindowColumn
{
    Column1_ObjName = 0
}
