using System;
using System.Windows;
using System.Windows.Controls;
using Valrotia.DataHubAPI;

namespace RemoteConfig.Extras
{
    /// <summary>
    /// This class is used to pick a point from the local datahub data set. Typically this user control will be used within a modal dialog window to select a point for History purposes
    /// Selecting a point closes the dialog with a True dialog result and sets the selected point property that can be used to set a property in the target data model
    /// </summary>
    public partial class PointPickerDialog : PersistentWindow
    {
        private DataPointViewModel _selectedPoint;
        public DataPointViewModel SelectedPoint
        {
            get { return _selectedPoint; }
            private set
            {
                // Reassigning the same point raises no change notification.
                if (Equals(_selectedPoint, value))
                {
                    return;
                }
                _selectedPoint = value;
                OnPropertyChanged("SelectedPoint");
            }
        }


        private string _initialPointName;
        public string InitialPointName
        {
            get { return _initialPointName; }
            private set
            {
                // The comparison is ordinal, so a change in letter case alone counts as a new
                // name.
                if (String.Equals(_initialPointName, value, StringComparison.Ordinal))
                {
                    return;
                }
                _initialPointName = value;
                OnPropertyChanged("InitialPointName");
            }
        }


        public PointPickerDialog(DataModel<DataPoint> model, string initialPointName)
        {
            InitializeComponent();
            PointPicker.Model = model;
            InitialPointName = initialPointName;

            Loaded += PointPickerDialog_Loaded;

            SetWindowConfiguration("PointPickerDialog");
        }

        private void PointPickerDialog_Loaded(object sender, RoutedEventArgs e)
        {
            PointPicker.SelectPoint(InitialPointName);
        }

        private void PointPicker_PointSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // This takes the newly selected point (the list holds DataPointBase items) and closes
            // the dialog with a true result.
            if (e.AddedItems.Count > 0 && e.AddedItems[0] is DataPointBase point)
            {
                SelectedPoint = PointPicker.ViewModel?.GetPointViewModel(point);
            }
            DialogResult = true;
        }

        private void PointPicker_TreeSelectionChanged(object sender, DataPointViewModel e)
        {
            // A null tree selection is ignored and the dialog stays open.
            if (e != null)
            {
                SelectedPoint = e;
                // Setting DialogResult closes a window opened with ShowDialog. On a window not
                // shown modally it throws InvalidOperationException.
                DialogResult = true;
            }
        }
    }
}
