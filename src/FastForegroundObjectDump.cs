/// <summary>
/// Holds foreground objects in a growable array whose first NumberOfValidElements slots are live
/// and whose remaining slots are null; AddItem appends and doubles capacity when the array is full,
/// while removals move the last live element into the gap, so element order is not preserved.
/// </summary>
public class FastForegroundObjectDump
{
  public ForegroundObject[] InternalArray;
  int maximumSize;
  int resizeIndex;
  ForegroundObject[] resizeNewArray;
  public int NumberOfValidElements;

  public FastForegroundObjectDump(int maximumSize)
  {
    AggregateTargetting.Debug_FastDumpsAllocated++;
    this.InternalArray = new ForegroundObject[maximumSize];
    this.maximumSize = maximumSize;
    this.NumberOfValidElements = 0;
  }

  public void AddItem(ForegroundObject item)
  {
    if (NumberOfValidElements == maximumSize)
    {
      DoubleSize();
    }

    InternalArray[NumberOfValidElements] = item;
    NumberOfValidElements++;
  }

  void DoubleSize()
  {
    AggregateTargetting.Debug_FastDumpResizes++;
    // Capacity doubles, for example from 4 to 8, and each old slot is nulled as it is copied.
    resizeNewArray = new ForegroundObject[maximumSize << 1];
    resizeIndex = 0;
    while(resizeIndex < maximumSize)
    {
      resizeNewArray[resizeIndex] = InternalArray[resizeIndex];
      InternalArray[resizeIndex] = null;
      resizeIndex++;
    }

    InternalArray = resizeNewArray;
    maximumSize = maximumSize << 1;
  }
    
  public void RemoveAt(int indexToRemove)
  {
    NumberOfValidElements--;
    // Filling the hole with the last element keeps live items contiguous; removing index 1 from
    // [A,B,C] leaves [A,C].
    InternalArray[indexToRemove] = InternalArray[NumberOfValidElements];
    InternalArray[NumberOfValidElements] = null;
  }

  public void EnsureRemoved(ForegroundObject item)
  {
    for(int t=0; t<InternalArray.Length; t++)
    {
      if (object.ReferenceEquals(InternalArray[t], item))
      {
        RemoveAt(t);
        // Stepping back rechecks the element just moved into slot t.
        t--;
      }
    }
  }
  
  public void SlowClear()
  {
    for(int t=0; t<InternalArray.Length; t++)
    {
      InternalArray[t] = null;
    }
    
    NumberOfValidElements = 0;
  }
}
