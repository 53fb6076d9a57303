using System;
using System.Collections.Generic;

public partial class Game
{
    //Unit relative strength chart export
    public bool IsExportingUnitRelativeChart = false;
    private Player[] relativeExportPlayers = null;              //the attacking and the defending player of the export fights
    public readonly List<UnitRelativeStrengthResult> UnitRelativeStrengthResults = new List<UnitRelativeStrengthResult>();
    public readonly List<ForegroundUnitType[]> UnitTypesToExport = new List<ForegroundUnitType[]>(); //attacker and defender pairs
    public int UnitTypesForExportCount = 0;
    public int UnitTypesExportedCount = 0;
    public bool RelativeStrengthsSameLevel = true;              //only pairs of the same mark level are fought
    public bool UnitRelativeHasFinished = false;
    private bool isUnitRelativeExportActive = false;
    private bool isCheckingUnitRelativeExport = false;
    private int unitTypesForExportIndex = -1;                   //-1 until the first fight is spawned
    private int unitTypesForExportTimer = 0;

    //The export can be split over several processes ("runsim core<N>"); core 1 merges the parts.
    public int UnitTypesCoreIndex = 0;
    public int UnitTypesNumberOfCores = 0;
    public string UnitTypesCoreFilename = string.Empty;

    //Database spreadsheets export ("exportexcel"): written at start-up, then the game closes.
    public bool IsExportingExcelSecondaries = false;
}
