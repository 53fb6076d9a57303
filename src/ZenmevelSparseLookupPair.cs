/// <summary>
/// One key and value of a ZenmevelSparseLookup. GetPairByIndex hands out the stored pair itself,
/// so changing Key or Value here changes the lookup.
/// </summary>
public class ZenmevelSparseLookupPair<KeyType, ValueType> {
    public KeyType Key;
    public ValueType Value;

    public ZenmevelSparseLookupPair( KeyType Key, ValueType Value ) {
        this.Key = Key;
        this.Value = Value;
    }
}
