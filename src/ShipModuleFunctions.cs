/*
 * Counts how many empty attachment slots on a ship, or across a group of ships, can still take a
 * given module type. A slot counts when its module entry is null and its ShipAttachmentPoint
 * allows the type. Unless the caller asks otherwise, slots that modules waiting in the ship's
 * BuyQueue would fill are reserved first and left out. Reservations live in one static list shared
 * by all calls and refilled on each count.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class ShipModuleFunctions
{
    /// <summary>
    /// Holds Modules indexes reserved by queued modules. It is cleared or rebuilt at the start of
    /// every count, so its contents only mean something during one call.
    /// </summary>
    private readonly static List<int> WorkingReservedAttachmentPointList = new List<int>();

    public static int GetLowestModuleCapAmongShips( List<ForegroundObject> parentShips, ForegroundObjectType moduleType, bool countPointsThatWouldBeUsedByModulesInBuyQueue )
    {
        int lowest = -1;
        foreach (ForegroundObject fo in parentShips)
        {
            int current = GetNumberOfAttachmentPointsAvailableForModuleType( fo, moduleType, countPointsThatWouldBeUsedByModulesInBuyQueue );
            // -1 marks that no ship has been seen yet. For example, ships with 2, 0 and 3 free
            // slots give 0.
            if (lowest == -1 || lowest > current)
                lowest = current;
        }
        return lowest == -1 ? 0 : lowest; //must have not found any parent ships at all
    }

    public static int GetNumberOfAttachmentPointsAvailableForModuleType( ForegroundObject parentShip, ForegroundObjectType moduleType, bool countPointsThatWouldBeUsedByModulesInBuyQueue)
    {
        if (parentShip.UnitData.Immutable.ShipAttachmentPoints == null || parentShip.UnitData.Immutable.ShipAttachmentPoints.Length == 0 ||
            parentShip.Modules == null )
            return 0; //this ship is not going to have any available

        int attachmentPointsAvailable = 0;

        // True clears the reservations, so slots that queued modules would take still count as
        // free. False subtracts them.
        if (countPointsThatWouldBeUsedByModulesInBuyQueue)
            WorkingReservedAttachmentPointList.Clear();
        else
            FillWorkingReservedAttachmentPointList(parentShip);

        for (int i = 0; i < parentShip.Modules.Length; i++)
        {
            if (parentShip.Modules[i] == null)
            {
                if (WorkingReservedAttachmentPointList.Contains(i))
                    continue; //being used by a currently scheduled module

                // The Modules index also picks the attachment point, so the two arrays must line
                // up.
                if (parentShip.UnitData.Immutable.ShipAttachmentPoints[i].CanMountModule(moduleType))
                    attachmentPointsAvailable++; //add more available space
            }
        }

        return attachmentPointsAvailable;
    }
    private static void FillWorkingReservedAttachmentPointList(ForegroundObject parentShip)
    {
        WorkingReservedAttachmentPointList.Clear();

        if (parentShip.BuyQueue == null)
            return;

        foreach (BuyQueueItem bqi in parentShip.BuyQueue)
        {
            if (DatabaseContent.UnitTypes[(int)bqi.TypeToBuild] == null)
                continue;

            if ( DatabaseContent.UnitTypes[(int)bqi.TypeToBuild].Immutable.ShipType != ShipType.ShipModule)
                continue;

            // Each unbuilt copy takes the first empty, unreserved slot that can mount it. For
            // example, 3 scheduled and 1 built reserves up to two slots, or fewer if no slot fits.
            for (int i = 0; i < (bqi.NumberScheduled - bqi.NumberBuilt); i++)
            {
                for (int j = 0; j < parentShip.Modules.Length; j++)
                {
                    if (parentShip.Modules[j] == null && !WorkingReservedAttachmentPointList.Contains(j) &&
                        (parentShip.UnitData.Immutable.ShipAttachmentPoints[j].CanMountModule(bqi.TypeToBuild)))
                    {
                        WorkingReservedAttachmentPointList.Add(j);
                        break;
                    }
                }
            }
        }

    }

}
