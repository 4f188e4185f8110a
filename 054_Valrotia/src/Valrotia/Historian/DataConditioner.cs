/*
 * Groups incoming points by name and gives each name its own DataConditionerItem, which buffers or
 * reduces values over time windows. Add can drop points whose quality is not good, and it creates
 * an item on a name's first accepted point using the shared accumulation settings. GetReadyValues
 * drains the finished values of every item into one list, optionally sorted by timestamp, or
 * drains one named item.
 */
using System;
using System.Collections.Generic;

namespace Valrotia.Historian
{
    public class DataConditioner
    {
        public bool IsManual { get; private set; }

        public bool IsEnabled { get; set; }

        bool IsSorted;
        bool OnlyGoodValues;
        AccumulationTypes AccumulationType;
        Dictionary<string, DataConditionerItem> DataItems;
        TimeSpan AccumulationTime;

        public DataConditioner(AccumulationTypes accumulationType, TimeSpan accumulationTime, bool isEnabled, bool isSorted, bool onlyGoodValues, bool isManual)
        {
            IsSorted = isSorted;
            IsEnabled = isEnabled;
            IsManual = isManual;
            AccumulationType = accumulationType;
            DataItems = new Dictionary<string, DataConditionerItem>();
            AccumulationTime = accumulationTime;
            OnlyGoodValues = onlyGoodValues;
        }

        /// <summary>
        /// Returns true if at least one point made its item produce ready values; every point is
        /// added either way.
        /// </summary>
        public bool Add(IEnumerable<PointVQT> points)
        {
            bool retVal = false;
            foreach (var point in points)
            {
                if (Add(point))
                {
                    retVal = true;
                }
            }

            return retVal;
        }

        public bool Add(PointVQT point)
        {
            bool retVal = false;

            // A rejected point never creates an item, so a name seen only with bad quality has no
            // entry.
            if (OnlyGoodValues && !point.Quality.IsGood())
                return retVal;

            if (!DataItems.ContainsKey(point.Name))
            {
                DataItems[point.Name] = new DataConditionerItem(point.Name, AccumulationType, AccumulationTime, IsManual);
            }

            retVal = DataItems[point.Name].Add(point);

            return retVal;
        }

        public List<PointVQT> GetReadyValues(bool forceCompute = false)
        {
            List<PointVQT> retVal = new List<PointVQT>();

            foreach (var item in DataItems.Values)
            {
                retVal.AddRange(item.GetReadyValues(forceCompute));
            }

            if (IsSorted)
            {
                // Sorts ascending by Timestamp; Math.Sign turns the difference into the -1, 0 or 1
                // that the comparison delegate returns.
                retVal.Sort((x, y) => Math.Sign(x.Timestamp - y.Timestamp));
            }

            return retVal;
        }

        public List<PointVQT> GetReadyValues(string pointFullName)
        {
            List<PointVQT> retVal = new List<PointVQT>();

            DataConditionerItem item;
            // An unknown name yields an empty list, not an error, and the item's open window is
            // not forced closed.
            if (DataItems.TryGetValue(pointFullName, out item))
            {
                retVal.AddRange(item.GetReadyValues(false));
            }

            return retVal;
        }  
    }

}
