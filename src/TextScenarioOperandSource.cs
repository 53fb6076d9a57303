/// <summary>
/// Where a text scenario operand takes its value from. Written to scenario files as a number.
/// </summary>
public enum TextScenarioOperandSource
{
    None = 0,
    AIModifierLiteral,
    AIPlotLiteral,
    AITypeLiteral,
    CampaignTypeLiteral,
    CombatStyleLiteral,
    FogOfWarTypeLiteral,
    GamestateInt1,
    GamestateInt2,
    GamestateString1,
    GamestateString2,
    Int1,
    Int2,
    IntVariable1,
    IntVariable2,
    MapStyleLiteral,
    MinorFactionLiteral,
    OptionalShipCategoryLiteral,
    ShipDifficultyLiteral,
    String1,
    String2,
    StringVariable1,
    StringVariable2,
    UnitCapScaleTypeLiteral,
}
