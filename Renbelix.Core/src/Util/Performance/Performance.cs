/*
 * Samples Windows performance counters on a background thread and keeps, for each counter, a
 * decaying average, a count of samples above a threshold and a peak. The PerfMonProcessor
 * constructor registers four counters and starts a worker. Every PollingInterval milliseconds,
 * that worker calls Update on each PerfListItem while it holds the counterList lock. Callers add
 * items, reset them or take copies under that same lock. Snapshot puts the same item objects into
 * a new dictionary, so an item from GetSnapshotItem keeps changing as the worker updates it.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Collections.Specialized;
using System.Reflection;
using System.Threading;
using Renbelix.Util.Statistics;

namespace Renbelix.Util.Performance
{
    /// <summary>
    /// Binds one named performance counter to a WMAWithThreshold and a running peak. Its fields are
    /// public, and PerfMonProcessor.Reset writes them directly as well.
    /// </summary>
    public class PerfListItem
    {
        public const double DefaultDecayRate = 0.5;
        public const double DefaultThreshold = 0.0;

        public string ourName;
        public PerformanceCounter counter;
        public WMAWithThreshold wma;
        public float peak;

        public PerfListItem(string ourName, string category, string counterName, string instanceName, 
            double decayRate, double threshold)
        {
            this.ourName = ourName;
            this.counter = new PerformanceCounter( category, counterName, instanceName );
            this.wma = new WMAWithThreshold( decayRate, threshold );			
            this.peak = 0.0f;
        }
        /// <summary>
        /// Uses DefaultDecayRate, so each new sample carries half the weight of the average.
        /// </summary>
        public PerfListItem(string ourName, string category, string counterName, string instanceName, 
            double threshold)
            : this(ourName, category, counterName, instanceName, DefaultDecayRate, threshold)
        {
        }


        /// <summary>
        /// Resets internal variables including peak.
        /// </summary>
        public void Reset()
        {
            wma.Reset();
            ResetPeak();
        }

        /// <summary>
        /// Resets peak tracking only.
        /// </summary>
        public void ResetPeak()
        {
            peak = 0.0f;
        }

        /// <summary>
        /// Update wma calculations.  Catches counter read exceptions and reports Win32 errors.
        /// </summary>
        public void Update()
        {
            // If NextValue throws, newValue stays 0. That zero is still fed into the average and
            // the threshold count, which pulls Current down. The peak is unaffected because it
            // only ever rises.
            float newValue = 0;
            try {
                newValue = counter.NextValue();
            }
            catch(InvalidOperationException) {
                // Counter too young - can be ignored
            }
            catch(System.ComponentModel.Win32Exception e) {
                Renbelix.Core.Engine.SuspiciousException(e);
            }
            wma.Update( newValue );
            if ( peak < newValue )
                peak = newValue;
        }

    }

    public class PerfMonProcessor {

        // Recommended counter list
        public const string PercentProcessorTotal   = "TotalCPU";
        public const string AvailableMemMB          = "AvailableMemMB";
        public const string ThisProcessCPU          = "ThisProcessCPU";
        public const string ThisProcessMem          = "ThisProcessMem";

        /// <summary>
        /// Keyed by each item's ourName. The constructor creates it case-insensitive, so names that
        /// differ only in case collide.
        /// </summary>
        HybridDictionary    counterList     =   null;
        HybridDictionary    snapshotList    =   null;
        /// <summary>
        /// Milliseconds slept between sampling passes. The constructor overwrites this default with
        /// its argument.
        /// </summary>
        int                 pollingInterval =  15 * 1000; // every 15 seconds

        Thread workerThread = null;

        public PerfMonProcessor( int sampleIntervalMS ) {

            pollingInterval = sampleIntervalMS;

            // The Process counters choose their instance by this name, so they track the process
            // whose entry assembly carries it.
            String thisAssemblyName = Assembly.GetEntryAssembly().GetName().Name;

            counterList = new HybridDictionary( 10, true );
            snapshotList = new HybridDictionary();

            // CPU performance counter uses statistical sampling method
            AddItem( PercentProcessorTotal, "Processor", "% Processor Time", "_Total", 0.15, 85.0 );

            // Uses the defaults of decay 0.5 and threshold 0.0, so every positive sample counts as
            // over the threshold.
            AddItem( AvailableMemMB, "Memory", "Available MBytes", "" );

            AddItem( ThisProcessCPU, "Process", "% Processor Time", thisAssemblyName, 0.15, 85.0 );
            AddItem( ThisProcessMem, "Process", "Working Set", thisAssemblyName );

            // The worker starts before the constructor returns, so items added later are picked up
            // on its next pass through counterList.
            workerThread = new Thread( new ThreadStart (WorkerThreadProc) );
            workerThread.Name = "Performance Monitor Processor";
            workerThread.Start();
        }

        /// <summary>
        /// Adds item to performance monitor using the standard decay rate and no flag threshold.
        /// </summary>
        /// <param name="ourName">An arbitrary name to identify counter.</param>
        /// <param name="category">Performance counter category.</param>
        /// <param name="itemName">Performance counter name.</param>
        /// <param name="instance">Performance counter instance.</param>
        public void AddItem( String ourName, String category, String itemName, String instance ) {
            AddItem( ourName, category, itemName, instance, PerfListItem.DefaultDecayRate, PerfListItem.DefaultThreshold );
        }

        public void AddItem( String ourName, String category, String itemName, String instance, double decayRate, double threshold )
        {
            AddItem(new PerfListItem(ourName, category, itemName, instance, decayRate, threshold));
        }

        /// <summary>
        /// HybridDictionary.Add throws ArgumentException when an item with the same name already
        /// exists, compared case-insensitively.
        /// </summary>
        public void AddItem( PerfListItem item ) {
            lock(counterList) {
                counterList.Add( item.ourName, item );
            }
        }

        /// <summary>
        /// Holds counterList so that no item can be added while the copy is being made.
        /// </summary>
        public void Snapshot()
        {
            lock(counterList) {
                lock(snapshotList) {
                    snapshotList = GetItemsCopy();
                }
            }
        }

        /// <summary>
        /// Returns null when the name is absent or when no Snapshot has been taken yet. The
        /// dictionary built by GetItemsCopy is not case-insensitive, so the name must match the
        /// stored case exactly.
        /// </summary>
        public PerfListItem GetSnapshotItem( String ourName ) {
            PerfListItem theItem;
            lock(snapshotList) {
                theItem = (snapshotList[ourName] as PerfListItem);
            }
            return theItem;
        }


        /// <summary>
        /// Reset all counters.
        /// </summary>
        public void Reset() {
            lock(counterList) {
                foreach(PerfListItem item in counterList.Values) {
                    item.wma.Reset();
                    item.peak = 0.0f;
                }
            }
        }

        /// <summary>
        /// Reset peak tracking in all counters.
        /// </summary>
        public void ResetPeak()
        {
            lock(counterList) {
                foreach(PerfListItem item in counterList.Values) {
                    item.ResetPeak();
                }
            }
        }

        /// <summary>
        /// The copies made here and by GetItemsArrayCopy share the PerfListItem objects with
        /// counterList. Only the collection is new, so later Update calls show through them.
        /// </summary>
        public HybridDictionary GetItemsCopy() {
            HybridDictionary counterListCopy = null;
            lock(counterList) {
                counterListCopy = new HybridDictionary( counterList.Count );
                foreach( DictionaryEntry entry in counterList ) {
                    counterListCopy.Add( entry.Key, entry.Value );
                }
            }
            return counterListCopy;
        }
        public PerfListItem[] GetItemsArrayCopy() {
            PerfListItem[] counterArray = null;
            lock(counterList) {
                counterArray = new PerfListItem[ counterList.Count ];
                counterList.Values.CopyTo( counterArray, 0 );
            }
            return counterArray;
        }

        public void Resume() {
            workerThread.Resume();
        }

        public void Abort() {
            try {
                workerThread.Abort();
            } catch(Exception e) {
                Renbelix.Core.Engine.SuspiciousException(e);
            }
        }

        public void Suspend() {
            try {
                workerThread.Suspend();
            } catch(Exception e) {
                Renbelix.Core.Engine.SuspiciousException(e);
            }
        }

        /// <summary>
        /// Runs for the life of the processor. An exception in one pass is reported, and the loop
        /// goes on with the next pass.
        /// </summary>
        void WorkerThreadProc() {
            Thread.CurrentThread.Priority = ThreadPriority.BelowNormal;
            Thread.CurrentThread.IsBackground = true;

            while( true ) {
                try {
                    lock(counterList) {
                        foreach( PerfListItem item in counterList.Values ) {
                            item.Update();
                        }
                    }
                    // Sleeps outside the counterList lock, so AddItem, Reset and the copy methods
                    // can run between passes. The interval is read again on each pass, so a change
                    // to PollingInterval takes effect after the current sleep.
                    Thread.Sleep(this.PollingInterval);
                }
                catch( ThreadAbortException ) {
                    // Ignore
                }
                catch( Exception e ) {
                    Renbelix.Core.Engine.SuspiciousException( e );
                }
            }
        }

        // Properties

        public int PollingInterval {
            get {
                int real;
                lock(this) {
                    real = pollingInterval;
                }
                return real;
            }
            set {
                lock(this) {
                        pollingInterval = value;
                }
            }
        }

    }

}
