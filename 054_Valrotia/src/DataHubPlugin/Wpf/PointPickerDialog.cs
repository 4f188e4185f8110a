/*
 * A dialog that lets the user choose one data point from the given model, starting from a
 * preselected name. The embedded picker is bound to the owner thread and model in the constructor.
 * The initial point is selected once the window has loaded. Picking a point from the list or the
 * tree stores it in SelectedPoint and sets DialogResult to true for the caller.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Interop;
using Valrotia.Wpf;
using Valrotia;

namespace DataHubPlugin.Wpf
{
    /// <summary>
    /// Interaction logic for PointPickerDialog.xaml
    /// </summary>
    public partial class PointPickerDialog : PartlyModalDialog
    {
        public DataPoint SelectedPoint { get; private set; }
        public string InitialPointName { get; private set; }

        public PointPickerDialog(Valrotia.ThreadClass ownerThread, Valrotia.DataModel<Valrotia.DataPoint> model, string initialPointName)
        {
            InitializeComponent();
            // The picker gets an empty list of points alongside the model.
            this.PointPicker.SetOwnerThread(ownerThread, new List<DataPoint>(), model);

            // Window configuration is keyed by "PointPickerDialog" in a ConfigurationSet that all
            // instances share.
            SetWindowConfiguration(WindowSettings, "PointPickerDialog");

            this.InitialPointName = initialPointName;
            this.Loaded += PointPickerDialog_Loaded;
        }

        private void PointPickerDialog_Loaded(object sender, RoutedEventArgs e)
        {
            // Selection waits for Loaded so that the picker has been built when the initial name
            // is looked up.
            this.PointPicker.SelectPoint(this.InitialPointName);
        }

        private static ConfigurationSet WindowSettings = new Valrotia.ConfigurationSet();

        private void PointPicker_PointSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // No added items, or an item that is not a DataPoint, gives null and leaves the dialog
            // open.
            DataPoint point = e.AddedItems.Count > 0 ? e.AddedItems[0] as DataPoint : null;
            if (point != null)
            {
                // SelectedPoint is set before DialogResult so the caller can read it as soon as
                // the result is seen.
                this.SelectedPoint = point;
                this.DialogResult = true;
            }
        }

        private void PointPicker_TreeSelectionChanged(object sender, DataPoint e)
        {
            if (e != null)
            {
                this.SelectedPoint = e;
                this.DialogResult = true;
            }
        }
    }
}
