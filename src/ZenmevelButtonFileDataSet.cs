using System;

/// <summary>
/// A toggle set of save files; each item shows the file name and the time it was last written.
/// </summary>
public class ZenmevelButtonFileDataSet : ZenmevelButtonToggleSet<ZenmevelButtonFileDataSet.FileData>
{
    public class FileData
    {
        public readonly string Filename;
        public readonly DateTime LastUpdated;

        public FileData( string Filename, DateTime LastUpdated )
        {
            this.Filename = Filename;
            this.LastUpdated = LastUpdated;
        }
    }

    public ZenmevelButtonFileDataSet( ZenmevelSize SizePerItem, ZenmevelButtonSetItemClicked<FileData> ItemClickedDelegate )
        : base( SizePerItem, ItemClickedDelegate, null )
    {
    }

    protected override ZenmevelGUIContent GetContentForItem( FileData Item )
    {
        return ZenmevelGUIContent.GetNextFree( Item.Filename + " - " + Item.LastUpdated.ToString() );
    }
}
