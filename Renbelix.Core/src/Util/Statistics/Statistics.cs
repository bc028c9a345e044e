/*
 * Supplies small statistics holders used by the performance monitor. One is a string-keyed
 * dictionary of longs, and the other is an exponentially weighted moving average that can also
 * count samples above a threshold. WMAWithThreshold adds its counting on top of the base average
 * by overriding Update and Reset and calling the base versions first.
 */
using System;
using System.Collections.Specialized;

namespace Renbelix.Util.Statistics
{
    /// <summary>
    /// A dictionary of long values and properties.
    /// </summary>
    public class LongDictionary {
        HybridDictionary  pairs = null;

        /// <summary>
        /// Construct a new dictionary.
        /// </summary>
        public LongDictionary() {
            pairs = new HybridDictionary();
        }

        /// <summary>
        /// Reading a name that was never set returns 0 instead of throwing.
        /// </summary>
        public long this[ string property ] {
            get {
                Object val = pairs[property];
                if( val != null )
                    return (long)val;
                return default(long);
            }
            set {
                pairs[property] = value;
            }
        }
    }


    /// <summary>
    /// Keeps one running average in which each new sample is weighted by currWeight and the
    /// previous average by prevWeight. The average starts at 0, so early values are pulled toward
    /// zero.
    /// </summary>
    public class WeightedMovingAvg
    {
        private double          currentAverage  = 0.0;
        private double          peak            = 0.0;
        private double          prevWeight      = 0.5;
        private double          currWeight      = 0.5;
        protected long          numSamples      = 0;

        public WeightedMovingAvg() {
        }

        /// <summary>
        /// decayRate must lie strictly between 0 and 1, and it becomes the weight of each new
        /// sample. Example with 0.15 and samples of 100: the first Update gives 15, and the second
        /// gives 0.15*100 + 0.85*15 = 27.75.
        /// </summary>
        public WeightedMovingAvg( double decayRate ) {           
            if( decayRate <= 0.0 || decayRate >= 1.0 )
                throw new ArgumentException( "Value must be greater than 0.0 and less than 1.0", "decayRate" );
            this.currWeight = decayRate;
            this.prevWeight = 1.0 - decayRate;
            if( currWeight+prevWeight != 1.0 )
                throw new ApplicationException( "Weights do not total 1.0" );
        }

        public virtual void Reset()
        {
            this.currentAverage     = 0.0;
            this.numSamples         = 0;
            ResetPeak();
        } 

        public void ResetPeak() {
            this.peak               = 0.0;
        } 

        public  virtual double Update( double newValue ) {
            numSamples += 1;
            currentAverage = ( currWeight * newValue ) + ( prevWeight * currentAverage );
            return currentAverage;
        }

        public  double Current {
            get {
                return currentAverage;
            }
        }

        public  double Peak {
            get {
                return peak;
            }
        }

        public  long Samples {
            get {
                return numSamples;
            }
        }

    }


    /// <summary>
    /// This class extends wma with an over threshold counter.
    /// </summary>
    public class WMAWithThreshold : WeightedMovingAvg {

        long samplesExceedingThreshold = 0;
        /// <summary>
        /// With this default, no realistic sample exceeds the threshold, so instances built without
        /// a threshold count nothing.
        /// </summary>
        double threshold = Int64.MaxValue;

        public WMAWithThreshold() {
        }

        public WMAWithThreshold( double decayRate )  : base( decayRate )  {
        }

        public WMAWithThreshold( double decayRate, double threshold ) : this(decayRate) {
            this.threshold = threshold;
        }

        /// <summary>
        /// Compares the raw sample, not the average, with the threshold. Only values strictly
        /// greater than the threshold are counted.
        /// </summary>
        public override double Update( double newValue ) {
            double avg = base.Update(newValue);
            // If our sample is above the threshold
            if( newValue > threshold )
                samplesExceedingThreshold += 1;
            return avg;
        }

        /// <summary>
        /// Reset all samples and timing.
        /// </summary>
        public override void Reset() {
            base.Reset();
            samplesExceedingThreshold = 0;
        }

        public long SamplesExceedingThreshold {
            get {
                return samplesExceedingThreshold;
            }
        }

        public double Threshold {
            get {
                return threshold;
            }
            set {
                threshold = value;
            }
        }

        /// <summary>
        /// Returns a fraction from 0 to 1, not a percentage. For example, 3 samples over the
        /// threshold out of 12 gives 0.25. Returns 0 when there are no samples.
        /// </summary>
        public double PercentOverThreshold {
            get {
                if( numSamples > 0 ) {
                    return ((double)samplesExceedingThreshold /(double) numSamples);
                } else {
                    return 0.0;
                }
            }
        }
    }

}
