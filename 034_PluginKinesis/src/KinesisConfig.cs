/*
 * Top-level connector configuration that holds an ordered list of Kinesis connection settings and
 * an enabled flag; copying is done by the base class.
 */
using System;
using System.Linq;
using System.Xml.Serialization;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;

using Valrotia;

namespace Plugin_Kinesis
{
	[XmlRoot]
	public class KinesisConfig : ConnectorConfigImpl<KinesisConnectionConfig, DataPoint>, INotifyPropertyChanged, IEquatable<KinesisConfig>
	{
		public KinesisConfig()
		{
			Connections = new ObservableCollection<KinesisConnectionConfig>();
			IsEnabled = true;
		}

		public KinesisConfig(KinesisConfig other) : this()
		{
			CopyFrom(other);
		}

	public override void CopyFrom(IConnectorConfig<KinesisConnectionConfig, DataPoint> other)
	{
		base.CopyFrom(other);
	}

	/// <summary>
	/// Two configs are equal only when IsEnabled matches and the connections match pairwise in the
	/// same order, so the same connections in a different order count as unequal.
	/// </summary>
	public bool Equals(KinesisConfig other)
	{
		if (IsEnabled != other.IsEnabled)
			return false;

		if (Connections.Count != other.Connections.Count)
			return false;

		for (int idx = 0; idx < Connections.Count; idx++)
		{
			if (!Connections[idx].Equals(other.Connections[idx]))
				return false;
		}

		return true;
	}
}
}
