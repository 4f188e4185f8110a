/*
 * Extends BrowseElement with a WriteTo flag and is read back from stored XML item selections; the
 * setter calls OnPropertyChanged with the name WriteTo only when the new value differs.
 */
namespace RemoteConfig.GeneralHistorian
{
    using System.ComponentModel;

    using Valrotia.NancyApi.Model;

    public class BrowseInformation : BrowseElement, INotifyPropertyChanged
    {
        private bool _writeTo;
        public bool WriteTo
        {
            get
            {
                return _writeTo;
            }

            set
            {
                if (_writeTo == value)
                    return;

                _writeTo = value;
                this.OnPropertyChanged("WriteTo");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
