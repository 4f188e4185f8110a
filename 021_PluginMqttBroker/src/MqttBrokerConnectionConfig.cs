/*
 * Describes the broker as a historian connection that can only act as a destination and whose
 * worker type is MqttBrokerThread. Each property setter raises PropertyChanged only when the value
 * really changes, with ordinal comparison for strings. CopyFrom and Equals both cover only Id,
 * IsEnabled and Label, leaving Thread and Status out. The point methods do nothing here.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Valrotia;
using Valrotia.Historian;

namespace Plugin_MqttBroker
{
	public class MqttBrokerConnectionConfig : IConnectionConfig<MqttBrokerConnectionConfig, DataPoint>, IEquatable<MqttBrokerConnectionConfig>, INotifyPropertyChanged
	{
		public HistorianConnectionFlags ConnectionFlags { get => HistorianConnectionFlags.CanActAsDestination; }

		public Type ThreadType { get => typeof(MqttBrokerThread); }

		private Guid _Id;

		public Guid Id
		{
			get => _Id;
			set
			{
				if(EqualityComparer<Guid>.Default.Equals(Id, value))
				{
					return;
				}

				_Id = value;
				OnPropertyChanged(nameof(Id));
			}
		}

		private bool _IsEnabled;

		public bool IsEnabled
		{
			get => _IsEnabled;
			set
			{
				if(IsEnabled == value)
				{
					return;
				}

				_IsEnabled = value;
				OnPropertyChanged(nameof(IsEnabled));
			}
		}

		private ThreadClass _Thread;

		public ThreadClass Thread
		{
			get => _Thread;
			set {
				if(Equals(Thread, value))
				{
					return;
				}

				_Thread = value;
				OnPropertyChanged(nameof(Thread));
			}
		}

		private string _Status;

		public string Status
		{
			get => _Status;
			set
			{
				if(string.Equals(Status, value, StringComparison.Ordinal))
				{
					return;
				}

				_Status = value;
				OnPropertyChanged(nameof(Status));
			}
		}

		private string _Label;

		public string Label
		{
			get => _Label;
			set
			{
				if(string.Equals(Label, value, StringComparison.Ordinal))
				{
					return;
				}

				_Label = value;
				OnPropertyChanged(nameof(Label));
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public void AddPoint(string pointName)
		{
		}

		public void ClearPoints()
		{
		}

		/// <summary>
		/// Input of any other implementing type is ignored; values go through the setters, so only
		/// fields that differ raise PropertyChanged.
		/// </summary>
		public void CopyFrom(IConnectionConfig<MqttBrokerConnectionConfig, DataPoint> other)
		{
			if(other is MqttBrokerConnectionConfig config)
			{
				Id = config.Id;
				IsEnabled = config.IsEnabled;
				Label = config.Label;
			}
		}

		/// <summary>
		/// A null argument gives false; Label is compared ordinally, so case differences count.
		/// </summary>
		public bool Equals(MqttBrokerConnectionConfig other)
		{
			return other != null
				&& Id == other.Id
				&& IsEnabled == other.IsEnabled
				&& string.Equals(Label, other.Label, StringComparison.Ordinal);
		}

		/// <summary>
		/// Goes through the Status setter, so repeating the current status raises no event.
		/// </summary>
		public void SetStatus(string status)
		{
			Status = status;
		}

		public virtual void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
