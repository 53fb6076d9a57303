/*
 * Adapts a Comparison delegate to IComparer so that sorts needing an IComparer can use a lambda.
 */
using System;
using System.Collections.Generic;

public class ZenmevelComparer<T> : IComparer<T>
{
    System.Comparison<T> Comparison;

    public ZenmevelComparer( System.Comparison<T> Comparison ) {
        this.Comparison = Comparison;
    }

    int IComparer<T>.Compare( T a, T b ) {
        return Comparison( a, b );
    }

    /// <summary>
    /// Swaps the delegate so one comparer instance can be reused with new ordering rules.
    /// </summary>
    public void SetComparison( System.Comparison<T> Comparison ) {
        this.Comparison = Comparison;
    }
}
