using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Valrotia.DataHubAPI
{
    /// <summary>
    /// A point as a view shows it, below its parent's view model (null at the top) in its domain's
    /// view model. DataModelViewModel keeps BindableChildren (the child points) and BindableBranches
    /// (the child assemblies) up to date.
    /// </summary>
    public class DataPointViewModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public DataPointBase Point { get; set; }
        public DataPointViewModel Parent { get; internal set; }
        public DataDomainViewModel Domain { get; internal set; }

        public ObservableCollection<DataPointViewModel> BindableChildren { get; } = new ObservableCollection<DataPointViewModel>();
        public ObservableCollection<DataPointViewModel> BindableBranches { get; } = new ObservableCollection<DataPointViewModel>();

        /// <summary>
        /// The lists of the tree that hold this view model now.
        /// </summary>
        internal readonly List<ObservableCollection<DataPointViewModel>> Containers = new List<ObservableCollection<DataPointViewModel>>();

        public DataPointViewModel()
        {
        }

        public DataPointViewModel(DataPoint point, DataPointViewModel parent)
        {
            Point = point;
            Parent = parent;
        }

        public DataPointViewModel(DataPointBase point, DataDomainViewModel domain)
        {
            Point = point;
            Domain = domain;
        }

        public string Name { get { return Point?.Name; } }
        public string ShortName { get { return Point?.ShortName; } }
        public bool IsAssembly { get { return Point != null && Point.IsAssembly; } }
        public bool HaveValue { get { return Point != null && Point.HaveValue; } }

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

        public void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
