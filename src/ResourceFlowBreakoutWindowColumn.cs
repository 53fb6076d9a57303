/// <summary>
/// The columns of the resource flow breakout grid, by grid column index: object, planet, reason,
/// metal rate, energy rate.
/// </summary>
public enum ResourceFlowBreakoutWindowColumn
{
    Column1_ObjName = 0,
    Column2_Planet,
    Column3_Reason,
    Column4_MetalRate,
    Column5_EnergyRate
}
