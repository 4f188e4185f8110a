/*
 * Stores a client certificate, a client private key and a CA root certificate as XML elements,
 * raising PropertyChanged whenever one of them actually changes. Equals compares the three
 * strings, and CopyFrom copies them through the setters.
 */
using System;

using System.ComponentModel;

using System.Xml.Serialization;

namespace Plugin_Mqtt
{
	[XmlRoot]	public class MqttAmazonConfig : INotifyPropertyChanged, IEquatable<MqttAmazonConfig>
	{
		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		#endregion

		#region Private Variables

		string _clientCertificate;
		string _clientPrivateKey;
		string _caRootCertificate;
		#endregion
				
		#region Public Properties

		[XmlElement]
		public string ClientCertificate
		{
			get
			{
				return _clientCertificate;
			}
			set
			{
				// Skipping an unchanged value, with null equal to null, keeps PropertyChanged from
				// firing on no-op assignments.
				if (string.Equals(_clientCertificate, value))
					return;

				_clientCertificate = value;
				OnPropertyChanged("ClientCertificate");
			}
		}
		
		[XmlElement]
		public string ClientPrivateKey
		{
			get
			{
				return _clientPrivateKey;
			}
			set
			{
				if (string.Equals(_clientPrivateKey, value))
					return;

				_clientPrivateKey = value;
				OnPropertyChanged("ClientPrivateKey");
			}
		}
		
		[XmlElement]
		public string CaRootCertificate
		{
			get
			{
				return _caRootCertificate;
			}
			set
			{
				if (string.Equals(_caRootCertificate, value))
					return;

				_caRootCertificate = value;
				OnPropertyChanged("CaRootCertificate");
			}
		}
		#endregion


		public MqttAmazonConfig()
		{
			
		}
				

		public bool Equals(MqttAmazonConfig other)
		{
			// other must not be null; the strings are compared by ordinal value, so a difference
			// in case or whitespace makes the configs unequal.
			return ClientCertificate == other.ClientCertificate && ClientPrivateKey == other.ClientPrivateKey && CaRootCertificate == other.CaRootCertificate;
		}

		public void CopyFrom(MqttAmazonConfig other)
		{
			// Going through the setters raises one PropertyChanged for each field that really
			// differs.
			ClientCertificate = other.ClientCertificate;
			ClientPrivateKey = other.ClientPrivateKey;
			CaRootCertificate = other.CaRootCertificate;
		}
		
		
		public virtual void OnPropertyChanged(string propertyName)
		{
			// The handler is read into a local once, so a subscriber leaving between the null
			// check and the call cannot cause a NullReferenceException.
			var propertyChanged = PropertyChanged;
			if (propertyChanged != null)
				propertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
