/*
 * Keeps running statistics over a sliding time window of timestamped values. AccumulatorList maps
 * keys to accumulators. It adds only keys it does not already hold and returns null for unknown
 * ones. Each SlidingWindowAccumulator holds its points in a deque. AddValue first drops front
 * points that have fallen out of the window measured back from the new timestamp, then adds the
 * new point's terms to running sums, which RemoveFirstValue subtracts again. Expiry only inspects
 * the front, so it relies on points arriving in time order. The statistic properties read only the
 * sums, the count and the two ends of the deque.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

using Valrotia;

namespace Plugin_Notification.Functions
{
   public class AccumulatorList<T> where T: IEquatable<T>
   {
      /// <summary>
      /// Keyed by the caller's value, using the custom comparer below.
      /// </summary>
      private Dictionary<T, SlidingWindowAccumulator> Accumulators { get; set; }

      public AccumulatorList()
      {
         this.Accumulators = new Dictionary<T, SlidingWindowAccumulator>(new ItemComparer());
      }

      /// <summary>
      /// A duplicate key returns false and leaves the existing accumulator in place.
      /// </summary>
      public bool Add(T key, SlidingWindowAccumulator value)
      {
         var result = false;
         if (!Accumulators.ContainsKey(key))
         {
            this.Accumulators.Add(key, value);
            result = true;
         }
         return result;
      }

      /// <summary>
      /// Returns null rather than throwing when the key is missing.
      /// </summary>
      public SlidingWindowAccumulator Get(T key)
      {
         if (this.Accumulators.ContainsKey(key))
         {
            return this.Accumulators[key];
         }

         return null;
      }

      private class ItemComparer : IEqualityComparer<T>
      {
         public bool Equals(T x, T y)
         {
            return x.Equals(y);
         }

         public int GetHashCode(T obj)
         {
            // Every key hashes to 0, so all keys share one bucket and are told apart only by
            // Equals.
            return 0;
         }
      }
   }

   public class SlidingWindowAccumulator
   {
      #region Private Properties
      private Deque<PointVQT> PointData { get; set; }

      private TimeSpan MaxTimeSpan { get; set; }

      /// <summary>
      /// OLE Automation date, in days, taken at construction. Each x is measured from here, so x
      /// values are small day fractions near zero rather than large serial numbers.
      /// </summary>
      private double OADateTimeBase { get; set; }

      private double SumX { get; set; }

      private double SumY { get; set; }

      private double SumSquaresX { get; set; }

      private double SumSquaresY { get; set; }

      private double SumXy { get; set; }

      /// <summary>
      /// Sum over consecutive point pairs of the earlier value times the gap in days: the area
      /// under a step line that holds each value until the next point.
      /// </summary>
      private double SumXyWeighted { get; set; }
      #endregion

      #region Constructors
      public SlidingWindowAccumulator(double seconds)
      {
         this.PointData = new Deque<PointVQT>();
         this.MaxTimeSpan = TimeSpan.FromSeconds(seconds);
         OADateTimeBase = DateTime.UtcNow.ToOADate();
      }
      #endregion

      #region Private Methods

      #region Determine DateTime from a Point's VQT Timestamp
      /// <summary>
      /// Timestamps are OLE Automation dates; the result is marked as UTC.
      /// </summary>
      private DateTime GetDateTime(PointVQT vqt)
      {
         // All times are in UTC
         return DateTime.SpecifyKind(DateTime.FromOADate(vqt.Timestamp), DateTimeKind.Utc);
      }
      #endregion

      #region Add Value to Window
      public void AddValue(PointVQT vqt)
      {
         PointVQT first = null;

         // Make sure we are inside the sliding window
         while (this.PointData.Count > 0)
         {
            first = this.PointData[0];
            if (first == null)
               continue;

            var oldestValidTime = GetDateTime(first) + this.MaxTimeSpan;
            var vqtTimestamp = GetDateTime(vqt);

            // Example with a 60 s window and the front point at 12:00:00: a new point at 12:01:00
            // keeps it (strict less-than), while one at 12:01:01 removes it, and the loop then
            // tests the next front point.
            if (oldestValidTime < vqtTimestamp)
               this.RemoveFirstValue();
            else
               break;
         }

         // Update the running sums
         double x = vqt.Timestamp - this.OADateTimeBase;

         this.SumX += x;
         this.SumSquaresX += x * x;
         this.SumY += vqt.DblVal;
         this.SumSquaresY += vqt.DblVal * vqt.DblVal;
         this.SumXy += x * vqt.DblVal;
         // Example: the last point is at x=0 with value 10 and the new one at x=0.5 day, so
         // 10×0.5=5 is added. A first point adds nothing, since no earlier value exists.
         if (this.PointData.Count > 0)
         {
            var last = this.PointData[this.PointData.Count - 1];
            var lastX = last.Timestamp - this.OADateTimeBase;
            var weight = last.DblVal * (x - lastX);
            this.SumXyWeighted += weight;
         }

         // And then finally add the new value
         this.PointData.AddToBack(vqt);
      }
      #endregion

      #region Remove the first value in the window
      /// <summary>
      /// Reverses AddValue's terms for the front point, including its rectangle up to the new front
      /// point. An emptied deque resets the weighted sum to exactly 0.
      /// </summary>
      private void RemoveFirstValue()
      {
         PointVQT v = this.PointData.RemoveFromFront();

         double x = v.Timestamp - this.OADateTimeBase;

         this.SumX -= x;
         this.SumSquaresX -= x * x;
         this.SumY -= v.DblVal;
         this.SumSquaresY -= v.DblVal * v.DblVal;
         this.SumXy -= x * v.DblVal;
         if (this.PointData.Count > 0)
         {
            var firstX = this.PointData[0].Timestamp - this.OADateTimeBase;
            var weight = v.DblVal * (firstX - x);
            this.SumXyWeighted -= weight;
         }
         else
         {
            this.SumXyWeighted = 0;
         }
      }
      #endregion
      #endregion

      #region Accumulator Data Properties
      [Description("The number of samples used to create these statistics")]
      public int Count => this.PointData.Count;

      [Description("The simple average of all samples")]
      public double Average
      {
         get
         {
            if (this.PointData.Count == 0)
               return 0;

            return this.SumY / this.PointData.Count;
         }
      }

      [Description("The time-weighted average of all samples")]
      public double TimeWeightedAverage
      {
         get
         {
            if (this.PointData.Count < 2)
               return 0;

            var last = this.PointData[this.PointData.Count - 1];
            if (this.PointData[0].Timestamp == last.Timestamp)
               return 0;

            // Area divided by the span in days from first to last point. Points (0,10) and
            // (0.5,20) give 5/0.5=10; the last value adds no area because nothing follows it.
            return this.SumXyWeighted / (last.Timestamp - this.PointData[0].Timestamp);
         }
      }

      [Description("The population variance (computed with N-1) across all samples")]
      public double PopulationVariance
      {
         get
         {
            if (this.PointData.Count <= 1)
               return 0;

            // (Σy² − n·mean²)/(n−1). Values 1 and 3 give Σy²=10 and n·mean²=8, so (10−8)/1 = 2.
            return (this.SumSquaresY - this.PointData.Count * this.Average * this.Average) / (this.PointData.Count - 1);
         }
      }

      [Description("The population variance across all samples")]
      public double PopulationStdDev
      {
         get
         {
            if (this.PointData.Count == 0)
               return 0;

            // With a single point the variance getter returns 0, so this returns 0 too.
            var result = Math.Sqrt(this.PopulationVariance);

            return result;
         }
      }

      [Description("The sample variance (computed with N) across all samples")]
      public double SampleVariance
      {
         get
         {
            if (this.PointData.Count <= 1)
               return 0;
            // Same numerator divided by n: values 1 and 3 give 2/2 = 1.
            return (this.SumSquaresY - this.PointData.Count * this.Average * this.Average) / (this.PointData.Count);
         }
      }

      [Description("The sample variance across all samples")]
      public double SampleStdDev
      {
         get
         {
            if (this.PointData.Count == 0)
               return 0;
            var result = Math.Sqrt(this.SampleVariance);

            return result;
         }
      }

      [Description("The slope of the linear regression Y = mX + B producing delta Y / day")]
      public double Slope
      {
         get
         {
            // Zero when there are no points or all x are equal; 0 is then returned instead of
            // dividing.
            var denom = this.PointData.Count * this.SumSquaresX - this.SumX * this.SumX;

            if (denom == 0)
            {
               return 0;
            }

            // Least-squares slope. Because x is in days, the result is in Y units per day.
            var result = (this.PointData.Count * this.SumXy - this.SumX * this.SumY) / denom;

            return result;
         }
      }

      [Description("The X-intercept of the linear regression Y = mX + B producing the date of Y == 0")]
      public DateTime Intercept
      {
         get
         {
            if (this.PointData.Count == 0)
               return DateTime.MinValue;

            var m = this.Slope;
            // Intercept on the shifted x axis. −b/m is then the root relative to OADateTimeBase,
            // and adding the base back gives an OA date.
            var b = (this.SumY - this.SumX * m) / this.PointData.Count;

            var result = DateTime.MinValue;
            // With m = 0 and b ≠ 0 the root is infinite. FromOADate throws on out-of-range values,
            // the catch swallows it, and MinValue is returned.
            try
            {
               result = DateTime.SpecifyKind(DateTime.FromOADate(-b / m + this.OADateTimeBase), DateTimeKind.Utc);
            }
            catch
            {
            }

            return result;
         }
      }
      #endregion
   }
}
