/*
 * Holds one mapping between a named property and a column of an imported file, by position and by
 * header text, and raises change notifications so bound UI follows edits. Each setter returns
 * early when the new value equals the old one, so PropertyChanged fires only on a real change.
 * ColumnName, FileColumnHeader and ColumnNumber are written as XML elements. Example is kept for
 * display only.
 */
using System;
using System.Xml.Serialization;
using Valrotia.NancyApi.Model;
using System.Windows;
using System.ComponentModel;

namespace RemoteConfig
{
	[XmlRoot()]
	public class ColumnConfig : INotifyPropertyChanged
	{
		#region Implementation of INotifyPropertyChanged

		public event PropertyChangedEventHandler PropertyChanged;
		#endregion
		private string _ColumnName;
		[XmlElement()]
		public string ColumnName
		{
			get { return _ColumnName; }
			set
			{
				// Ordinal comparison means a change of letter case alone still counts as a change
				// and raises a notification.
				if (string.Equals(_ColumnName, value, StringComparison.Ordinal))
				{
					return;
				}
				_ColumnName = value;
				OnPropertyChanged("ColumnName");
			}
		}

		private string _FileColumnHeader;
		[XmlElement()]
		public string FileColumnHeader
		{
			get { return _FileColumnHeader; }
			set
			{
				if (string.Equals(_FileColumnHeader, value, StringComparison.Ordinal))
				{
					return;
				}
				_FileColumnHeader = value;
				OnPropertyChanged("FileColumnHeader");
			}
		}


		private int _ColumnNumber;
		[XmlElement()]
		public int ColumnNumber
		{
			get { return _ColumnNumber; }
			set
			{
				if (_ColumnNumber == value)
				{
					return;
				}
				_ColumnNumber = value;
				OnPropertyChanged("ColumnNumber");
			}
		}


		private string _Example;
		/// <summary>
		/// Preview text from the current file, so it is left out of the serialized XML.
		/// </summary>
		[XmlIgnore()]
		public string Example
		{
			get { return _Example; }
			set
			{
				if (string.Equals(_Example, value, StringComparison.Ordinal))
				{
					return;
				}
				_Example = value;
				OnPropertyChanged("Example");
			}
		}
		#region INotifyPropertyChanged Members

		/// <summary>
		/// Copying the event to a local keeps the null check and the call on the same delegate even
		/// if a handler unsubscribes in between.
		/// </summary>
		public virtual void OnPropertyChanged(string propertyName)
		{
			var handler = PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion
	}


}
