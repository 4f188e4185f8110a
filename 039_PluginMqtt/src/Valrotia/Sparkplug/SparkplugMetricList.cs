/*
 * Holds a parent's metrics in two dictionaries, one keyed by alias and one by name, both filled by
 * Add. The indexers look up either key and return null on a miss. Enumeration walks whichever
 * dictionary holds more entries.
 */
using Google.Protobuf.Collections;
using Org.Eclipse.Tahu.Protobuf;
using System;
using System.Collections.Generic;
using System.Linq;
using static Org.Eclipse.Tahu.Protobuf.Payload.Types;

namespace Valrotia.Sparkplug
{
    public class SparkplugMetricList : IEnumerable<SparkplugMetric>
    {
        private Dictionary<ulong, SparkplugMetric> Metrics = new Dictionary<ulong, SparkplugMetric>();
        private Dictionary<string, SparkplugMetric> MetricsByName = new Dictionary<string, SparkplugMetric>();

        public SparkplugMetricList(SparkplugItem parent, RepeatedField<Metric> metrics)
        {
            if (metrics != null)
            {
                foreach (var metric in metrics)
                {
                    var sm = new SparkplugMetric(parent, metric);
                    Add(sm);
                }
            }
        }

        public void Add(SparkplugMetric metric)
        {
            // A later metric with the same alias or name replaces the earlier one in that
            // dictionary only.
            Metrics[metric.Alias] = metric;
            MetricsByName[metric.Name] = metric;
        }

        public virtual void CollectDataPoints(string domain, HashSet<string> points)
        {
            foreach (var metric in this)
            {
                metric.CollectDataPoints(domain, points);
            }
        }

        public SparkplugMetric this[ulong i]
        {
            get
            {
                return Metrics.ContainsKey(i) ? Metrics[i] : null;
            }
        }

        public SparkplugMetric this[string i]
        {
            get
            {
                return MetricsByName.ContainsKey(i) ? MetricsByName[i] : null;
            }
        }


        /// <summary>
        /// Metrics without an alias all carry the protobuf default 0 and share one alias slot.
        /// Three such metrics give counts of 1 by alias and 3 by name, so the name dictionary is
        /// enumerated to reach all three.
        /// </summary>
        public IEnumerator<SparkplugMetric> GetEnumerator()
        {
            if (Metrics.Count > MetricsByName.Count)
            {
                return Metrics.Values.GetEnumerator();
            }
            else
            {
                return MetricsByName.Values.GetEnumerator();
            }
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            if (Metrics.Count > MetricsByName.Count)
            {
                return Metrics.Values.GetEnumerator();
            }
            else
            {
                return MetricsByName.Values.GetEnumerator();
            }
        }
    }
}
