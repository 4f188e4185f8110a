using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Valrotia.DataHubAPI
{
    /// <summary>
    /// A domain as a view shows it: its top-level points (BindableRootPoints) and top-level
    /// assemblies (BindableRootAssemblies), kept by DataModelViewModel.
    /// </summary>
    public class DataDomainViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public DataDomain Domain { get; private set; }
        public string Name { get { return Domain.Name; } }

        public ObservableCollection<DataPointViewModel> BindableRootPoints { get; } = new ObservableCollection<DataPointViewModel>();
        public ObservableCollection<DataPointViewModel> BindableRootAssemblies { get; } = new ObservableCollection<DataPointViewModel>();

        public DataDomainViewModel(DataDomain domain)
        {
            Domain = domain;
        }

        bool isExpanded;
        public bool IsExpanded
        {
            get { return isExpanded; }
            set
            {
                if (isExpanded == value) return;
                isExpanded = value;
                OnPropertyChanged("IsExpanded");
            }
        }

        bool isChecked;
        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                if (isChecked == value) return;
                isChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }

        bool isLoading;
        /// <summary>
        /// True while the domain's points are being asked for.
        /// </summary>
        public bool IsLoading
        {
            get { return isLoading; }
        }

        public void SetLoading(bool loading)
        {
            if (isLoading == loading) return;
            isLoading = loading;
            OnPropertyChanged("IsLoading");
        }

        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
