/*
 * Holds the list of DownloadableFile entries serialized as the XML manifest, with a change notice
 * when the whole list is replaced.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Xml.Serialization;
using PropertyChanged;

namespace Valrotia.WebAppDownloadManager
{
	[XmlRoot]
	public class WebManifest : INotifyPropertyChanged
	{
		[XmlElement]
		public ObservableCollection<DownloadableFile> Files
		{
			get { return _files; }
			set
			{
				if (Equals(_files, value)) return;
				_files = value;
				OnPropertyChanged("Files");
			}
		}

		public WebManifest()
		{
			// Starting empty gives every new manifest, including one XmlSerializer creates through
			// this constructor, a non-null Files.
			Files = new ObservableCollection<DownloadableFile>();
		}

		#region INotifyPropertyChanged
		public event PropertyChangedEventHandler PropertyChanged;
		private ObservableCollection<DownloadableFile> _files;

		// ReSharper disable once InconsistentNaming
		// ReSharper disable once TooManyDeclarations
		public virtual void OnPropertyChanged(string propertyName)
		{
			var handler = PropertyChanged;
			if (handler != null)
				handler(this, new PropertyChangedEventArgs(propertyName));
		}

		#endregion
	}
}
