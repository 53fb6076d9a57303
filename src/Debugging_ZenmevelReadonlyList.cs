/*
 * Read-only wrapper around a private List that starts empty. It exposes count, indexed get,
 * membership test and enumeration. No member shown here adds to the inner list.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class Debugging_ZenmevelReadonlyList<T> : IEnumerable<T> {
    readonly List<T> list = new List<T>();

    #region Initialization
    public Debugging_ZenmevelReadonlyList() {
    }
    #endregion

    #region IEnumerable
    /// <summary>
    /// Both enumerator forms return the inner list's enumerator, so foreach works with or without
    /// generics.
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
    public int Count { get { return list.Count; } }
    public T this[int index] { get { return list[index]; } }
    #endregion
    

    #region IEnumerator<T>
    public IEnumerator<T> GetEnumerator() {
        return list.GetEnumerator();
    }
    #endregion
}
