/*
 * XML-serializable settings for one import source: name, filename, separator, header flag, column
 * definitions, empty-collapsing, replace mode and point split character. Each setter stores the
 * value and raises PropertyChanged only when it differs from the current one, so bound views
 * refresh without redundant notifications. The constructor supplies the defaults for a new source.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Xml.Serialization;
using Valrotia.NancyApi.Model;

namespace RemoteConfig
{
    [XmlRoot]
    public class ImportConfig : INotifyPropertyChanged
    {
        private string m_Name;
        private ObservableCollection<ColumnConfig> m_Columns;
        private bool m_HaveHeader;
        private bool m_HavePointSplitChar;
        private string m_Filename;
        private string m_Separator;
        private bool m_CollapseEmpty;
        private ImportReplaceType m_ReplaceType;
        private string m_PointSplitChar;

        #region Events

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        [XmlElement]
        public string Name
        {
            get { return m_Name; }
            set
            {
                // string.Equals compares ordinally and treats two nulls as equal, so assigning
                // null over null raises nothing.
                if (string.Equals(m_Name, value)) return;
                m_Name = value;
                OnPropertyChanged("Name");
            }
        }

        [XmlElement]
        public ObservableCollection<ColumnConfig> Columns
        {
            get { return m_Columns; }
            set
            {
                // This is reference equality: assigning a different collection raises
                // PropertyChanged even when it holds the same columns. Edits made inside the
                // collection do not raise it here.
                if (Equals(m_Columns, value)) return;
                m_Columns = value;
                OnPropertyChanged("Columns");
            }
        }

        [XmlElement]
        public bool HaveHeader
        {
            get { return m_HaveHeader; }
            set
            {
                if (m_HaveHeader == value) return;
                m_HaveHeader = value;
                OnPropertyChanged("HaveHeader");
            }
        }

        [XmlElement]
        public bool HavePointSplitChar
        {
            get { return m_HavePointSplitChar; }
            set
            {
                if (m_HavePointSplitChar == value) return;
                m_HavePointSplitChar = value;
                OnPropertyChanged("HavePointSplitChar");
            }
        }

        [XmlElement]
        public string Filename
        {
            get { return m_Filename; }
            set
            {
                if (string.Equals(m_Filename, value)) return;
                m_Filename = value;
                OnPropertyChanged("Filename");
            }
        }

        [XmlElement]
        public string Separator
        {
            get { return m_Separator; }
            set
            {
                if (string.Equals(m_Separator, value)) return;
                m_Separator = value;
                OnPropertyChanged("Separator");
            }
        }

        [XmlElement]
        public bool CollapseEmpty
        {
            get { return m_CollapseEmpty; }
            set
            {
                if (m_CollapseEmpty == value) return;
                m_CollapseEmpty = value;
                OnPropertyChanged("CollapseEmpty");
            }
        }

        [XmlElement]
        public ImportReplaceType ReplaceType
        {
            get { return m_ReplaceType; }
            set
            {
                if (m_ReplaceType == value) return;
                m_ReplaceType = value;
                OnPropertyChanged("ReplaceType");
            }
        }

        [XmlElement]
        public string PointSplitChar
        {
            get { return m_PointSplitChar; }
            set
            {
                if (string.Equals(m_PointSplitChar, value)) return;
                m_PointSplitChar = value;
                OnPropertyChanged("PointSplitChar");
            }
        }

        /// <summary>
        /// XmlSerializer runs this constructor before assigning the elements it reads, so elements
        /// missing from the XML keep these defaults. These assignments raise PropertyChanged, but
        /// no handler can be attached yet.
        /// </summary>
        public ImportConfig()
        {
            Separator = ",";  // For new sources, default to comma  
            Columns = new ObservableCollection<ColumnConfig>();
            ReplaceType = ImportReplaceType.ReplaceMatching;
            // PointSplitChar defaults to "." while HavePointSplitChar stays false until it is set.
            PointSplitChar = ".";
        }

        /// <summary>
        /// This takes no CallerMemberName, so each setter passes its own property name explicitly.
        /// </summary>
        public virtual void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

}
