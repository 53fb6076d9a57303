/*
 * Hierarchical profiler built from named stopwatches. Starting a sample while another is running
 * at the same level nests the new one in a child set under the running sample, so Start and Stop
 * calls must pair in last-in, first-out order. Report generation walks the tree depth first into a
 * shared character buffer, and can reset timers as it goes. Order of first appearance is tracked
 * so reports can keep call order instead of time order.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

public class ZenmevelProfilingStopwatchSet {
    /// <summary>
    /// Maps each sample name to its stopwatch plus an optional child set for samples started while
    /// it runs.
    /// </summary>
    private readonly ZenmevelSparseLookup<string, RefPair<ZenmevelProfilingStopwatch, ZenmevelProfilingStopwatchSet>> Samples = ZenmevelSparseLookup<string, RefPair<ZenmevelProfilingStopwatch, ZenmevelProfilingStopwatchSet>>.Create();
    /// <summary>
    /// Empty means nothing is running at this level; otherwise it names the open sample whose
    /// children receive new starts.
    /// </summary>
    private string CurrentSample = string.Empty;
    private ZenmevelProfilingStopwatchSet() {}
    /// <summary>
    /// First-seen order of names since the last clear; it drives the unsorted report order and
    /// decides which rows are printed.
    /// </summary>
    readonly List<string> SamplesEncounteredSinceLastClear = new List<string>();

    public static ZenmevelProfilingStopwatchSet Create () {
        return new ZenmevelProfilingStopwatchSet ();
    }

    /// <summary>
    /// Start("Update") then Start("AI") places AI in Update's child set. The recursion continues
    /// through every level that has an open sample, creating child sets when first needed.
    /// </summary>
    public void StartRecordingAgainstSample( string SampleName ) {
        if ( CurrentSample != string.Empty ) {
            if ( Samples[CurrentSample].RightItem == null )
                Samples[CurrentSample].RightItem = Create();
            Samples[CurrentSample].RightItem.StartRecordingAgainstSample( SampleName );
            return;
        }
        // An entry is created only when the lookup yields null for this name; later starts reuse
        // the same stopwatch, so time accumulates.
        if ( Samples[SampleName] == null ) {
            Samples[SampleName] = RefPair<ZenmevelProfilingStopwatch, ZenmevelProfilingStopwatchSet>.Create( new ZenmevelProfilingStopwatch(), null );
        }
        Samples[SampleName].LeftItem.Start();
        CurrentSample = SampleName;
        if ( !SamplesEncounteredSinceLastClear.Contains( SampleName ) ) {
            SamplesEncounteredSinceLastClear.Add( SampleName );
        }
    }

    /// <summary>
    /// Descends while a child set has an open sample, so the innermost open sample is the one
    /// stopped. A name mismatch at that level discards this level's data and throws.
    /// </summary>
    public void StopRecordingAgainstCurrentSample( string SampleName ) {
        if ( Samples[CurrentSample].RightItem != null && Samples[CurrentSample].RightItem.CurrentSample != string.Empty ) {
            Samples[CurrentSample].RightItem.StopRecordingAgainstCurrentSample( SampleName );
            return;
        }
        if ( CurrentSample != SampleName ) {
            DiscardSamples();
            throw new Exception( "ZenmevelProfilingStopwatchSet.StopRecordingAgainstCurrentSample: tried to stop sample \"" + SampleName + "\" but CurrentSample is \"" + CurrentSample + "\"" );
        }
        Samples[SampleName].LeftItem.Stop();
        CurrentSample = string.Empty;
    }
    
    /// <summary>
    /// Static and shared across all sets, and cleared before and after use; report calls must not
    /// overlap.
    /// </summary>
    static readonly ZenmevelCharacterBuffer tempBuffer = new ZenmevelCharacterBuffer();
    public string GetSamplesAsString( bool SortByMagnitudeDescending, int OmitIfFewerThanThisManyMilliseconds, bool ClearSamples ) {
        tempBuffer.Clear();
        GetSamplesAsString_Inner( tempBuffer, SortByMagnitudeDescending, OmitIfFewerThanThisManyMilliseconds, ClearSamples, 0 );
        string toReturn = tempBuffer.ToString();
        tempBuffer.Clear();
        return toReturn;
    }
    /// <summary>
    /// Each printed row is tab-separated: depth asterisks and a space, name, elapsed ms, start
    /// count, and average ms. For 250 ms over 3 starts the average shows "83".
    /// </summary>
    private void GetSamplesAsString_Inner( ZenmevelCharacterBuffer Buffer, bool SortByMagnitudeDescending, int OmitIfFewerThanThisManyMilliseconds, bool ClearSamples, int Depth ) {
        // Orders rows by raw ticks, largest first.
        if ( SortByMagnitudeDescending ) {
            Samples.Sort( delegate ( ZenmevelSparseLookupPair<string, RefPair<ZenmevelProfilingStopwatch, ZenmevelProfilingStopwatchSet>> Left, ZenmevelSparseLookupPair<string, RefPair<ZenmevelProfilingStopwatch, ZenmevelProfilingStopwatchSet>> Right ) {
                return (Right.Value.LeftItem.ElapsedTicks.CompareTo( Left.Value.LeftItem.ElapsedTicks ));
            } );
        } else {
            // Orders rows by first-seen position; names not in the list get -1 and sort first.
            Samples.Sort( delegate ( ZenmevelSparseLookupPair<string, RefPair<ZenmevelProfilingStopwatch, ZenmevelProfilingStopwatchSet>> Left, ZenmevelSparseLookupPair<string, RefPair<ZenmevelProfilingStopwatch, ZenmevelProfilingStopwatchSet>> Right ) {
                return (SamplesEncounteredSinceLastClear.IndexOf( Left.Key ).CompareTo( SamplesEncounteredSinceLastClear.IndexOf( Right.Key ) ));
            } );
        }
        for ( int i = 0; i < Samples.GetPairCount(); i++ ) {
            ZenmevelSparseLookupPair<string, RefPair<ZenmevelProfilingStopwatch, ZenmevelProfilingStopwatchSet>> item = Samples.GetPairByIndex( i );
            // Rows under the millisecond threshold, or not seen since the last clear, are skipped
            // along with their whole child set.
            if ( item.Value.LeftItem.ElapsedMilliseconds >= OmitIfFewerThanThisManyMilliseconds && SamplesEncounteredSinceLastClear.Contains( item.Key ) ) {
                for ( int d = 0; d < Depth; d++ )
                    Buffer.Add( "*" );
                if ( Depth > 0 )
                    Buffer.Add( " " );
                Buffer.Add( item.Key );
                Buffer.Add( '\t' );
                Buffer.Add( item.Value.LeftItem.ElapsedMilliseconds.ToString() );
                Buffer.Add( '\t' );
                Buffer.Add( item.Value.LeftItem.TimesStartedSinceReset );
                Buffer.Add( '\t' );
                Buffer.Add( ( ( (double)item.Value.LeftItem.ElapsedMilliseconds ) / ( (double)item.Value.LeftItem.TimesStartedSinceReset ) ).ToString( "0" ) );
                Buffer.Add( Environment.NewLine );
                if ( item.Value.RightItem != null ) {
                    item.Value.RightItem.GetSamplesAsString_Inner( Buffer, SortByMagnitudeDescending, OmitIfFewerThanThisManyMilliseconds, ClearSamples, Depth + 1 );
                }
            }

            // Resets every stopwatch at this level, including skipped rows; child sets are reached
            // only through printed rows.
            if ( ClearSamples )
                item.Value.LeftItem.Reset();
        }
        if ( ClearSamples ) {
            SamplesEncounteredSinceLastClear.Clear();
        }
    }

    /// <summary>
    /// Resets stopwatches recursively through all child sets and empties the first-seen list, but
    /// keeps the entries themselves.
    /// </summary>
    public void DiscardSamples() {
        for ( int i = 0; i < Samples.GetPairCount(); i++ ) {
            ZenmevelSparseLookupPair<string, RefPair<ZenmevelProfilingStopwatch, ZenmevelProfilingStopwatchSet>> item = Samples.GetPairByIndex( i );
            if ( item.Value.RightItem != null )
                item.Value.RightItem.DiscardSamples();
            item.Value.LeftItem.Reset();
            SamplesEncounteredSinceLastClear.Clear();
        }
    }

    /// <summary>A wrapper around StopWatch with some very useful additional features.  Note that this is not thread safe!</summary>
    private class ZenmevelProfilingStopwatch {
        private readonly Stopwatch internalStopwatch = new Stopwatch();
        /// <summary>
        /// Counts Start calls since the last Reset and is the divisor for the average column.
        /// </summary>
        public int TimesStartedSinceReset;

        public ZenmevelProfilingStopwatch() {}

        public void Reset() {
            internalStopwatch.Reset();
            TimesStartedSinceReset = 0;
        }

        /// <summary>
        /// The count increases on every call, even if the underlying Stopwatch is already running.
        /// </summary>
        public void Start() {
            internalStopwatch.Start();
            TimesStartedSinceReset++;
        }

        public void Stop() {
            internalStopwatch.Stop();
        }

        public long ElapsedTicks {
            get {
                return internalStopwatch.ElapsedTicks;
            }
        }

        public long ElapsedMilliseconds {
            get {
                return internalStopwatch.ElapsedMilliseconds;
            }
        }
    }
}
