/*
 * A plain data pair holding a unit type and how many of that type to unload, with no behaviour of
 * its own.
 */
using System;
using System.Collections.Generic;//for List and Comparison

public class TransportUnloadQueueItem
{
    public ForegroundObjectType Type;
    public int AmountToUnload;

    public TransportUnloadQueueItem(ForegroundObjectType Type, int AmountToUnload)
    {
        this.Type = Type;
        this.AmountToUnload = AmountToUnload;
    }
}
