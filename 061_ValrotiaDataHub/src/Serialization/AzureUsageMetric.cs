using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Valrotia.DataHub.Serialization {
  /// <summary>
  /// Serialization of AzureUsageMetric format
  /// </summary>
  public class AzureUsageMetric {

    [XmlElement("Type")]
    public string Type { get; set; }

    [XmlElement("Context")]
    public string Context { get; set; }

    [XmlElement("Metric")]
    public string Metric { get; set; }

    [XmlElement("Timestamp")]
    public DateTime Timestamp { get; set; }

    /// <summary>
    /// A double, so fractional usage values are kept; a missing element reads back as 0.
    /// </summary>
    [XmlElement("Value")]
    public double Value { get; set; }
  } // end AzureUsageMetric

  /// <summary>
  /// List wrapper for serialization of AzureUsageMetric format
  /// </summary>
  public class AzureUsageMetrics {
    /// <summary>
    /// Initialized so that an empty wrapper reads back as an empty list, not null.
    /// </summary>
    public AzureUsageMetrics() {
      // empty public constructor for XML serialization
      Metrics = new List<AzureUsageMetric>();
    }

    /// <summary>
    /// The metrics are written as flat repeated AzureUsageMetric elements with no extra wrapper.
    /// </summary>
    [XmlElement("AzureUsageMetric")]
    public List<AzureUsageMetric> Metrics { get; set; }
  } // end AzureUsageMetrics

} // end namespace
