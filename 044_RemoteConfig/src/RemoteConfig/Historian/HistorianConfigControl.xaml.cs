/*
 * Edits the historian feature's list of history groups in a WPF control. Add builds a new group
 * with default settings under the About feature's config directory, and Edit works on a copy of
 * the selected group. Both go through EditHistoryGroup, which shows HistoryGroupDialog and reports
 * success only when the dialog returns true. The constructor binds the layout to UiFeatureConfig
 * and listens for property changes. When HistoryGroupDefault becomes empty while groups exist, the
 * handler makes the first group's name the default. The handler is hooked onto the Config again
 * whenever UiFeatureConfig reports a Config change.
 */
using Valrotia.DataHubAPI;
using Valrotia.NancyApi.Model;
using Newtonsoft.Json.Linq;
using RemoteConfig.Extras;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;

namespace RemoteConfig.Historian
{
    /// <summary>
    /// Interaction logic for HistorianConfigControl.xaml
    /// </summary>
    public partial class HistorianConfigControl : ConfigControlBase<HistorianApiWrapper, HistorianConfiguration, UiHistorianConfig>
    {
        /// <summary>
        /// Backs the selected list row. The setter raises a change notification only when the value
        /// actually differs.
        /// </summary>
        private Valrotia.NancyApi.Model.HistoryGroup _selectedGroup;
        public Valrotia.NancyApi.Model.HistoryGroup SelectedGroup {
            get { return _selectedGroup; }
            set {
                if (object.Equals(_selectedGroup, value))
                    return;
                _selectedGroup = value;
                OnPropertyChanged("SelectedGroup");
            }
        }

        private Dictionary<DataPoint,bool> _points;
        private Dictionary<DataPoint,bool> PointCheckState
        {
            get { return _points; }
            set
            {
                if (object.Equals(_points, value))
                    return;
                _points = value;
                OnPropertyChanged("PointCheckState");
            }
        }

        public override string TranslationDomain
        {
            get
            {
                return "historian";
            }
        }

        public override string FeatureName
        {
            get
            {
                return "Historian";
            }
        }

        public HistorianConfigControl() : base()
        {
            InitializeComponent();
            // Created before any edit runs, because EditHistoryGroup writes into it without a null
            // check.
            PointCheckState = new Dictionary<DataPoint, bool>();
            LayoutRoot.DataContext = UiFeatureConfig;
            UiFeatureConfig.PropertyChanged += UiFeatureConfig_PropertyChanged;
            // Config may still be null at construction. In that case the hook is attached later,
            // when UiFeatureConfig raises its Config change.
            if( UiFeatureConfig.Config != null )
                UiFeatureConfig.Config.PropertyChanged += Config_PropertyChanged;
        }

        private void UiFeatureConfig_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if( e.PropertyName == "Config" && UiFeatureConfig.Config != null )
            {
                // Detaching first keeps repeated Config notifications from attaching the handler
                // twice. Removing a handler that is not attached does nothing.
                UiFeatureConfig.Config.PropertyChanged -= Config_PropertyChanged;
                UiFeatureConfig.Config.PropertyChanged += Config_PropertyChanged;
            }
        }

        private void Config_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if( e.PropertyName == "HistoryGroupDefault" )
            {
                // If no group is selected as default, but we have at least one group, set the default to be the first group
                if( string.IsNullOrEmpty(UiFeatureConfig.Config.HistoryGroupDefault) && UiFeatureConfig.Config.HistoryGroups.Count > 0 )
                {
                    // Queues the assignment on the dispatcher instead of setting it inside this
                    // same HistoryGroupDefault notification. The new value is applied after the
                    // current change completes.
                    Dispatcher.BeginInvoke(new Action(() => {
                        UiFeatureConfig.Config.HistoryGroupDefault = UiFeatureConfig.Config.HistoryGroups[0].Name;
                    }));
                }
            }
        }

        /// <summary>
        /// Shows the edit dialog for a HistoryGroup.  Returns true if ok.
        /// </summary>
        /// <param name="group"></param>
        /// <returns></returns>
        private bool EditHistoryGroup(Valrotia.NancyApi.Model.HistoryGroup group)
        {
            // Stays false unless ShowDialog returns exactly true, so closing or cancelling the
            // dialog reports failure.
            bool result = false;

            HistoryGroupDialog dialog = new HistoryGroupDialog();
            dialog.DataContext = UiConfig; // this window inherets its datacontext from a parent window so this allows us to set the datacontext for ourselves.
            dialog.LayoutRoot.DataContext = group;

            DataModel<DataPoint> m = UiConfig.DataConnection.Model;
            foreach( string s in group.Points )            
            {
                // Names that the data model cannot resolve to a point are skipped.
                DataPoint p = (DataPoint)m.LookupPoint(s);
                if( p != null )
                {
                    PointCheckState[p] = true;
                }
            }

            if( dialog.ShowDialog() == true )
            {
                // Set checked points.
                ObservableCollection<string> points = new ObservableCollection<string>(dialog.DCPoints.GetCheckedPoints().Select(x => x.FullName));
                // Replaces the whole point list with the full names of the points checked in the
                // dialog, so any point left unchecked is dropped.
                group.Points = points;
                result = true;
            }

            return result;
        }


        private void BAdd_Click(object sender, RoutedEventArgs e)
        {
            // Read through dynamic at run time. Without the About feature's configuration there is
            // no directory on which to base the history folder.
            dynamic dataHubConfiguration = UiConfig.GetFeatureInstance("About").DataHubConfiguration;
            if( dataHubConfiguration == null )
            {
                MessageBox.Show("'About' module is not available.  Cannot determine configuration path.", "Path not available", MessageBoxButton.OK);
                return;
            }
            // For example, a ConfigDir of C:\Data gives C:\Data\Histories.
            string dataNetworksName = System.IO.Path.Combine(dataHubConfiguration.ConfigDir, "Histories");

            // The label is generated from the HIST prefix and the existing group names. The other
            // arguments are fixed defaults, and the point list starts empty.
            Valrotia.NancyApi.Model.HistoryGroup group = new Valrotia.NancyApi.Model.HistoryGroup(true, true, LabelGenerator.Generate("HIST", UiFeatureConfig.Config.HistoryGroups.Select(x => x.Name).ToList()), dataNetworksName,
                ".hist", 200, new HistoryGroupTimes(1, 0, 0), new HistoryGroupTimes(1, 0, 0), new HistoryGroupTimes(0, 0, 1), new HistoryGroupDeadbands(false, 0, false, 0, false, 0, false, 0), new ObservableCollection<string>());

            // The group joins the list only when the dialog is confirmed, so a cancelled add
            // leaves the list unchanged.
            if( EditHistoryGroup(group) )
            {
                UiFeatureConfig.Config.HistoryGroups.Add(group);
            }

        }

        private void BEdit_Click(object sender, RoutedEventArgs e)
        {
            if( SelectedGroup != null )
            {
                // Edits a copy so that a cancelled dialog leaves the selected group untouched.
                // CopyFrom writes the edits back only on OK.
                var copy = SelectedGroup.Copy();

                if( EditHistoryGroup(copy) )
                {
                    SelectedGroup.CopyFrom(copy);
                }
            }
        }

        private void BRemove_Click(object sender, RoutedEventArgs e)
        {
            if( SelectedGroup != null )
            {
                // Does nothing when no group is selected.
                UiFeatureConfig.Config.HistoryGroups.Remove(SelectedGroup);
            }
        }

        private void ListView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-clicking takes the same path as the edit button, so it also does nothing
            // without a selection.
            BEdit_Click(sender, e);
        }
    }

}
