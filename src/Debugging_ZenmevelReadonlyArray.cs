/*
 * Fixed-size read-only sequence that starts filled with default values and wraps a private List.
 * It exposes only reads: length, indexed get, membership test and enumeration. Both enumerator
 * methods hand back the inner list's own enumerator.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class Debugging_ZenmevelReadonlyArray<T> : IEnumerable<T> {
    readonly List<T> list;

    #region Initialization
    /// <summary>
    /// Adds Size default(T) entries so indexes 0 to Size-1 are readable at once; Size 3 of int
    /// gives 0, 0, 0.
    /// </summary>
    public Debugging_ZenmevelReadonlyArray( int Size ) {
        list = new List<T>( Size );
        for ( int i = 0; i < Size; i++ ) {
            list.Add( default(T) );
        }
    }
    #endregion

    #region IEnumerable
    /// <summary>
    /// The non-generic enumerator returns the same list enumerator as the generic one below.
    /// </summary>
    IEnumerator IEnumerable.GetEnumerator() {
        return list.GetEnumerator();
    }
    #endregion
    #region Other Direct Accessors
    public bool Contains( T Item ) {
        return list.Contains( Item );
    }
    #endregion

    #region Properties
    public int Length { get { return list.Count; } }
    public T this[int index] { get { return list[index]; } }
    #endregion
    

    #region IEnumerator<T>
    public IEnumerator<T> GetEnumerator() {
        return list.GetEnumerator();
    }
    #endregion
}
