using System;
using System.Collections.Generic;

/// <summary>
/// A small key-to-value lookup kept as a list of pairs in the order they were added, so it can
/// be walked by index (GetPairCount/GetPairByIndex) and sorted. Keys are found by a linear
/// search. A key that is not there reads as the default value.
/// </summary>
public class ZenmevelSparseLookup<KeyType, ValueType> {
    private readonly List<ZenmevelSparseLookupPair<KeyType, ValueType>> pairs = new List<ZenmevelSparseLookupPair<KeyType, ValueType>>();
    private static readonly EqualityComparer<KeyType> keyComparer = EqualityComparer<KeyType>.Default;

    private ZenmevelSparseLookup() {
    }

    public static ZenmevelSparseLookup<KeyType, ValueType> Create() {
        return new ZenmevelSparseLookup<KeyType, ValueType>();
    }

    public void Clear() {
        this.pairs.Clear();
    }

    public int GetPairCount() {
        return this.pairs.Count;
    }

    public ZenmevelSparseLookupPair<KeyType, ValueType> GetPairByIndex( int Index ) {
        return this.pairs[Index];
    }

    private int GetIndexOfKey( KeyType Key ) {
        for ( int i = 0; i < this.pairs.Count; i++ ) {
            if ( keyComparer.Equals( this.pairs[i].Key, Key ) )
                return i;
        }
        return -1;
    }

    public bool GetHasKey( KeyType Key ) {
        return this.GetIndexOfKey( Key ) >= 0;
    }

    public ValueType GetItemForKey( KeyType Key ) {
        int index = this.GetIndexOfKey( Key );
        if ( index < 0 )
            return default( ValueType );
        return this.pairs[index].Value;
    }

    /// <summary>Changes the value of the key, adding the pair if the key is not there yet.</summary>
    public void SetItemForKey( KeyType Key, ValueType Value ) {
        int index = this.GetIndexOfKey( Key );
        if ( index < 0 )
            this.pairs.Add( new ZenmevelSparseLookupPair<KeyType, ValueType>( Key, Value ) );
        else
            this.pairs[index].Value = Value;
    }

    /// <summary>Adds a new pair at the end without looking for the key first.</summary>
    public void AddPair( KeyType Key, ValueType Value ) {
        this.pairs.Add( new ZenmevelSparseLookupPair<KeyType, ValueType>( Key, Value ) );
    }

    public ValueType this[KeyType Key] {
        get { return this.GetItemForKey( Key ); }
        set { this.SetItemForKey( Key, value ); }
    }

    public void Sort( Comparison<ZenmevelSparseLookupPair<KeyType, ValueType>> Comparison ) {
        this.pairs.Sort( Comparison );
    }
}
