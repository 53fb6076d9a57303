/*
 * A menu item for one carried unit type, or for all types when TransportedType is null, that
 * unloads units from the selected transports. On left click it picks a total from the held
 * modifier binds and counts the matching units in each selected transport. It then shares the
 * total out one unit at a time across the transports in turn, and sends one UnloadTransport
 * command for each transport that received a share. TransportedCount is set from outside and is
 * used here only for the label.
 */
using Zenmevel.Universal;
using System;
using System.Collections.Generic;//for Dictionary

public class SpecialUnloadContextMenuItem : ContextMenuItem
{
    public readonly ForegroundUnitType TransportedType;
    public int TransportedCount;


    public SpecialUnloadContextMenuItem(ForegroundUnitType TransportedType)
    {
        this.TransportedType = TransportedType;
        this.TransportedCount = 0;
    }


    /// <summary>
    /// Static scratch map shared by every instance and cleared at the start of each click. For each
    /// transport, LeftItem holds the matching units still available and RightItem the units
    /// assigned to unload.
    /// </summary>
    private static readonly Dictionary<ForegroundObject, RefPair<int, int>> temp_HandleClick_transportAvailableAndActualCounts = new Dictionary<ForegroundObject, RefPair<int, int>>();


    public override void HandleClick(ContextMenuClickData ClickData)
    {
        if (ClickData.IsLeftClick)
        {
            Game.Instance.PlaySound("TabChange", SoundType.Interface);//really, just need /a/ sound to play, and this is good enough, even though its a tab change sound

            //determine the keybinds
            int ExecuteMassReleaseCount = 1;
            if (Game.Instance.ActiveKeyBinds[(int)KeyBind.AlwaysFiringWeapón])
            {
                ExecuteMassReleaseCount = 99999;
            }
            if (Game.Instance.ActiveKeyBinds[(int)KeyBind.ShiftQueue])
            {
                ExecuteMassReleaseCount = 50;
            }
            else if (Game.Instance.ActiveKeyBinds[(int)KeyBind.AltQueue])
            {
                ExecuteMassReleaseCount = 10;
            }

            //determine the unload counts
            int TempTransportTypeCount;
            // A null type maps to None, which makes every carried unit count as a match.
            ForegroundObjectType TempTransportType = (TransportedType == null) ? ForegroundObjectType.None : TransportedType.Immutable.Type;
            temp_HandleClick_transportAvailableAndActualCounts.Clear();
            foreach (ForegroundObject fgObj in Game.Instance.selectedObjs)
            {
                if (fgObj.TransportObjects != null && fgObj.TransportObjects.Count > 0)
                {
                    if (TempTransportType == ForegroundObjectType.None)
                    {
                        TempTransportTypeCount = fgObj.TransportObjects.Count;
                    }
                    else
                    {
                        TempTransportTypeCount = 0;
                        foreach (ForegroundObject carriedFGObj in fgObj.TransportObjects)
                        {
                            if (carriedFGObj.UnitData.Immutable.Type == TempTransportType)
                            {
                                TempTransportTypeCount++;
                            }
                        }
                    }
                    // Transports holding nothing of the requested type are left out of the map and
                    // get no command.
                    if (TempTransportTypeCount <= 0)
                    {
                        continue;//this one can't be unloaded
                    }
                    temp_HandleClick_transportAvailableAndActualCounts.Add(fgObj, RefPair<int, int>.Create(TempTransportTypeCount, 0));
                }
            }

            // Hands out one unit per transport per pass. For example, with 10 requested from
            // transports holding 3 and 1, the passes assign 2, then 1, then 1, then nothing, so
            // the shares are 3 and 1 and the loop stops.
            while (ExecuteMassReleaseCount > 0)
            {
                bool somethingWasAdded = false;
                foreach (KeyValuePair<ForegroundObject, RefPair<int, int>> kvp in temp_HandleClick_transportAvailableAndActualCounts)
                {
                    if (kvp.Value.LeftItem <= 0)
                    {
                        continue;
                    }
                    kvp.Value.LeftItem--;
                    kvp.Value.RightItem++;
                    ExecuteMassReleaseCount--;
                    somethingWasAdded = true;
                    if (ExecuteMassReleaseCount <= 0)
                    {
                        break;
                    }
                }
                // A pass that assigns nothing means every transport is used up, so the loop ends
                // even if some of the count remains.
                if (!somethingWasAdded)
                {
                    break;//nothing more can be loaded
                }
            }

            //add the game commands
            GameCommand Command;
            foreach (KeyValuePair<ForegroundObject, RefPair<int, int>> temp_HandleClick_transportAvailableAndActualKVP in temp_HandleClick_transportAvailableAndActualCounts)
            {
                // A transport that was given no share gets no command, which happens when the
                // requested count runs out first.
                if (temp_HandleClick_transportAvailableAndActualKVP.Value.RightItem <= 0)
                {
                    continue;
                }
                Command = GameCommand.Create(GameCommandType.UnloadTransport, false);
                // Sends the transport's object number, the type as an int (None for the all-types
                // item) and the number to unload.
                Command.Fill(temp_HandleClick_transportAvailableAndActualKVP.Key.FGObjectNumber, (int)TempTransportType, temp_HandleClick_transportAvailableAndActualKVP.Value.RightItem);
                Game.Instance.RequestGameCommand(Command);
            }
        }
    }

    public override string GetStringForDisplay()
    {
        // The all-types item uses localized text, for example that text followed by " x12" when 12
        // units are carried.
        if (TransportedType == null)
        {
            return Language.Current.GetValue("TransportUnloadUnits") + " x" + TransportedCount;
        }
        return TransportedType.Immutable.ShortName + " x" + TransportedCount;
    }
}
