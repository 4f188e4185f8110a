/*
 * Shows the active alarm conditions and the event history of one alarm domain in two data grids,
 * and lets the user acknowledge alarms one at a time or all at once. On load it subscribes to the
 * connector's default-domain change, gets an alarm view model for AlarmDomain, exposes the model's
 * ActiveConditions and Events as sorted collection views, and starts a 2-second timer; on unload
 * it undoes these steps. A condition change from the model only sets a flag, and the timer turns
 * that flag into one refresh on the UI thread. Column visibility uses three maps: column name to
 * dependency property, property to name, and name to grid column. Acknowledgements can pass
 * through a confirmation overlay first.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;
using System.ComponentModel;
using Valrotia.DHWebViewNetAPI;
using System.Threading;
using System.Timers;
using Valrotia.DataHubAPI;

namespace Valrotia.Controls
{
    public partial class DataHubAlarmControl : UserControl
    {
        /// <summary>
        /// Attached to each DataGridColumn to give it the name used as a key in the visibility
        /// maps. The default is empty, and an empty name means the column is left out of every map.
        /// </summary>
        public static readonly DependencyProperty ColProperty = DependencyProperty.RegisterAttached("Col", typeof(string), typeof(DataHubAlarmControl), new PropertyMetadata(""));
        /// <summary>
        /// SetDomain sets this to the default view of the model's ActiveConditions. If no model is
        /// found for a domain, it keeps its earlier value.
        /// </summary>
        public static readonly DependencyProperty AlarmCollectionViewProperty = DependencyProperty.Register("AlarmCollectionView", typeof(ICollectionView), typeof(DataHubAlarmControl));
        public static readonly DependencyProperty EventCollectionViewProperty = DependencyProperty.Register("EventCollectionView", typeof(ICollectionView), typeof(DataHubAlarmControl));
        public static readonly DependencyProperty  AlarmDomainProperty = DependencyProperty.Register("AlarmDomain", typeof(string), typeof(DataHubAlarmControl), new PropertyMetadata(string.Empty, AlarmDomainChanged));

        public ICollectionView AlarmCollectionView { 
            get { 
                return (ICollectionView)GetValue(AlarmCollectionViewProperty); 
            } 
            set { 
                SetValue(AlarmCollectionViewProperty, value);
            } }

        public ICollectionView EventCollectionView
        {
            get
            {
                return (ICollectionView)GetValue(EventCollectionViewProperty);
            }
            set
            {
                SetValue(EventCollectionViewProperty, value);
            }
        }

        /// <summary>
        /// Holds the model for the current domain. It is null before load, after DetachDomain, or
        /// when the API returns none, and DetachDomain treats null as meaning nothing needs
        /// unhooking.
        /// </summary>
        private AlarmViewModel AlarmModel = null;
        /// <summary>
        /// Keeps the AlarmDomain string exactly as it was set, including an empty string, so that
        /// SetDomain can skip the work when the same value arrives again.
        /// </summary>
        private string CurrentDomain;
        /// <summary>
        /// Saved when the acknowledge-all checkbox loads, so SetDomain can give it the new
        /// DataContext later.
        /// </summary>
        private CheckBox CBAckAll;
        /// <summary>
        /// AddAlarmDomainBinding returns this in SetDomain, and DetachDomain passes it back to
        /// RemoveAlarmDomainBinding.
        /// </summary>
        private DHWebViewNetAPI.RegexBinding AlarmRegexBinding;

        public static void SetCol(DependencyObject obj, string value)
        {
            obj.SetValue(ColProperty, value);
        }

        public static string GetCol(DependencyObject obj)
        {
            return (string)obj.GetValue(ColProperty);
        }

#region Column Visibility Property Name Map

        // Manual mapping of visibility properties to names
        private Dictionary<string, DependencyProperty> NameToPropertyMap = new Dictionary<string, DependencyProperty>();
        /// <summary>
        /// The reverse of NameToPropertyMap. UpdateColumnVisibility uses it to go from a changed
        /// property back to its column name.
        /// </summary>
        private Dictionary<DependencyProperty, string> PropertyToNameMap = new Dictionary<DependencyProperty, string>();
        /// <summary>
        /// The constructor fills this from the Col values on the columns of both grids.
        /// </summary>
        private Dictionary<string, DataGridColumn> NameToColumnMap = new Dictionary<string,DataGridColumn>();
        
        /// <summary>
        /// Handles the column chooser checkboxes, whose Tag holds the column they control. For
        /// example, a checkbox tagged with the column whose Col is "AlarmSource" finds
        /// IsAlarmSourceVisibleProperty. Storing IsChecked there fires that property's changed
        /// callback, which shows or collapses the column through UpdateColumnVisibility.
        /// </summary>
        protected void AlarmColumnVisibility_Click(object sender, RoutedEventArgs e)
        {
            // Determine if the checkbox is toggling the visibility on or off,
            // based on its IsChecked Property and the associated column.
            var checkbox = sender as CheckBox;
            var column = (checkbox as FrameworkElement).Tag as DataGridColumn;
            if (column != null)
            {
                // Search the name to Dependency Property map for
                // a match with this column name. This is stored in the column's Col attached property.
                var colName = GetCol(column);
                // Goes on only when the column has a non-empty name that is registered in
                // NameToPropertyMap; otherwise the click changes nothing.
                if (!(string.IsNullOrEmpty(colName) || !NameToPropertyMap.ContainsKey(colName)))
                {
                    var prop = NameToPropertyMap[colName];
                    // Set the visibility dependency property
                    SetValue(prop, checkbox.IsChecked);
                }
            }
        }
        
        /// <summary>
        /// Registers one name and property pair in both directions. Dictionary.Add throws on a
        /// repeated name or property, so each pair can be registered only once.
        /// </summary>
        private void AddPropetyMap(string name, DependencyProperty prop)
        {
            NameToPropertyMap.Add(name, prop);
            PropertyToNameMap.Add(prop, name);
        }
        
        /// <summary>
        /// Turns a changed visibility property into the column it controls: property to name, name
        /// to column, then true or false to Visible or Collapsed. It does nothing when either
        /// lookup fails, for example when no column in either grid has that Col name.
        /// </summary>
        private void UpdateColumnVisibility(DependencyProperty sourceProperty)
        {
            if (PropertyToNameMap.ContainsKey(sourceProperty))
            {
                var name = PropertyToNameMap[sourceProperty];
                if (NameToColumnMap.ContainsKey(name))
                {
                    var visibility = ((bool)GetValue(sourceProperty)) ? Visibility.Visible : Visibility.Collapsed;
                    var column = NameToColumnMap[name];

                    // The two Extended column types are set through their own type, so a
                    // Visibility member they declare is the one that gets assigned. Any other
                    // column type uses DataGridColumn.Visibility.
                    if (column is ExtendedDataGridTemplateColumn)
                    {
                        (column as ExtendedDataGridTemplateColumn).Visibility = visibility;
                    }
                    else if (column is ExtendedDataGridTextColumn)
                    {
                        (column as ExtendedDataGridTextColumn).Visibility = visibility;
                    }
                    else
                        column.Visibility = visibility;
                }
            }
        }
#endregion
        /// <summary>
        /// Builds the maps once per instance, after InitializeComponent has created both grids and
        /// their columns.
        /// </summary>
        public DataHubAlarmControl()
        {
            InitializeComponent();

            // Setup column visibility map
            AddPropetyMap("AlarmAck", IsAlarmAckVisibleProperty);
            AddPropetyMap("AlarmTimestamp", IsAlarmTimestampVisibleProperty);
            AddPropetyMap("AlarmSeverity", IsAlarmSeverityVisibleProperty);
            AddPropetyMap("AlarmCategory", IsAlarmCategoryVisibleProperty);
            AddPropetyMap("AlarmType", IsAlarmTypeVisibleProperty);
            AddPropetyMap("AlarmSource", IsAlarmSourceVisibleProperty);
            AddPropetyMap("AlarmMessage", IsAlarmMessageVisibleProperty);
            AddPropetyMap("AlarmCondition", IsAlarmConditionVisibleProperty);
            AddPropetyMap("AlarmSubcondition", IsAlarmSubconditionVisibleProperty);
            AddPropetyMap("AlarmActor", IsAlarmActorVisibleProperty);
            AddPropetyMap("AlarmState", IsAlarmStateVisibleProperty);
            AddPropetyMap("AlarmAttributes", IsAlarmAttributesVisibleProperty);

            AddPropetyMap("EventTimestamp", IsEventTimestampVisibleProperty);
            AddPropetyMap("EventSeverity", IsEventSeverityVisibleProperty);
            AddPropetyMap("EventCategory", IsEventCategoryVisibleProperty);
            AddPropetyMap("EventType", IsEventTypeVisibleProperty);
            AddPropetyMap("EventSource", IsEventSourceVisibleProperty);
            AddPropetyMap("EventMessage", IsEventMessageVisibleProperty);
            AddPropetyMap("EventAttributes", IsEventAttributesVisibleProperty);

            // Create Column visibility wrappers
            foreach (var col in DGAlarms.Columns)
            {
                // Columns without a name are skipped, and when a name appears twice the first
                // column found keeps it. The alarm grid is scanned first, so it wins over the
                // event grid for a shared name.
                var name = GetCol(col);
                if (!(string.IsNullOrEmpty(name) || NameToColumnMap.ContainsKey(name)))
                    NameToColumnMap.Add(name, col);
            }

            foreach (var col in DGEvents.Columns)
            {
                var name = GetCol(col);
                if (!(string.IsNullOrEmpty(name) || NameToColumnMap.ContainsKey(name)))
                    NameToColumnMap.Add(name, col);
            }

            // Row colouring is attached only to the alarm grid, so event rows keep the background
            // from their template.
            DGAlarms.LoadingRow += new EventHandler<DataGridRowEventArgs>(DGAlarms_LoadingRow);
            DGAlarms.UnloadingRow += new EventHandler<DataGridRowEventArgs>(DGAlarms_UnloadingRow);

            this.Loaded += new RoutedEventHandler(DataHubAlarmControl_Loaded);
            this.Unloaded += new RoutedEventHandler(DataHubAlarmControl_Unloaded);
        }

        /// <summary>
        /// Runs each time the control enters the tree. Unload cleared CurrentDomain through
        /// DetachDomain, so SetDomain here fetches the model again instead of seeing no change.
        /// </summary>
        private void DataHubAlarmControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Hook up any event listeners
            DHWebViewNetAPI.DataHubAPI.getConnector().DefaultAlarmDomainChanged += DataHubAlarmControl_DefaultAlarmDomainChanged;
            SetDomain(AlarmDomain);
            EnableThrottleTimer(true);
        }

        /// <summary>
        /// Undoes the Loaded handler in reverse order: stops the timer, drops the connector
        /// subscription, then releases the model.
        /// </summary>
        private void DataHubAlarmControl_Unloaded(object sender, RoutedEventArgs e)
        {
            // Unhook any event listeners
            EnableThrottleTimer(false);
            DHWebViewNetAPI.DataHubAPI.getConnector().DefaultAlarmDomainChanged -= DataHubAlarmControl_DefaultAlarmDomainChanged;
            DetachDomain();
        }


        /// <summary>
        /// The background rectangle may not exist yet while the row is being prepared, and then
        /// BindRowColor finds nothing. row_Loaded tries again once the row is in the visual tree.
        /// </summary>
        private void DGAlarms_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            var row = e.Row;
            row.Loaded += row_Loaded;
            BindRowColor(row, true);
        }

        /// <summary>
        /// Unsubscribes itself first, so each hook added in DGAlarms_LoadingRow gives exactly one
        /// retry.
        /// </summary>
        void row_Loaded(object sender, RoutedEventArgs e)
        {
            var row = sender as DataGridRow;
            row.Loaded -= row_Loaded;
            BindRowColor(row, true);
        }

        /// <summary>
        /// When enable is true, binds the Fill of the row's "BackgroundRectangle" to the row item's
        /// Status through RowColorConverter, passing this control as the converter parameter. When
        /// enable is false, it removes that binding and paints the rectangle white. It does nothing
        /// if the row has no such rectangle.
        /// </summary>
        private void BindRowColor(DataGridRow row, bool enable)
        {
            var rect = DataGridExtensions.FindVisualChild(row, null, "BackgroundRectangle") as Rectangle;
            if (rect != null)
            {
                if (enable)
                {
                    var editStatusBinding = new System.Windows.Data.Binding("Status");

                    editStatusBinding.ConverterParameter = this;
                    editStatusBinding.Converter = new RowColorConverter();

                    System.Windows.Data.BindingOperations.SetBinding(rect, Rectangle.FillProperty, editStatusBinding);
                }
                else
                {
                    rect.ClearValue(Rectangle.FillProperty);
                    rect.Fill = new SolidColorBrush(Colors.White);
                }
            }
        }

        /// <summary>
        /// Removes the status binding from a row that is leaving the grid and sets its fill back to
        /// white.
        /// </summary>
        private void DGAlarms_UnloadingRow(object sender, DataGridRowEventArgs e)
        {
            var row = e.Row;
            BindRowColor(row, false);
        }

        /// <summary>
        /// Sorts a severity into a level using two inclusive upper limits. With the defaults of 333
        /// and 667, a severity of 333 is Low, 334 through 667 are Medium, and 668 is High. If
        /// MediumSeverityLimit is not above LowSeverityLimit, no value comes out Medium.
        /// </summary>
        public AlarmSeverityLevel MapSeverityLevel(int severity)
        {
            if (severity <= LowSeverityLimit)
                return AlarmSeverityLevel.Low;
            else if (severity <= MediumSeverityLimit)
                return AlarmSeverityLevel.Medium;
            else return AlarmSeverityLevel.High;
        }

        #region Dependency Properties

        public string AlarmDomain { get { return (string)GetValue(AlarmDomainProperty); } set { SetValue(AlarmDomainProperty, value); } }
        /// <summary>
        /// Runs only when the value actually changes, and passes the new string straight to
        /// SetDomain, which also handles an empty string.
        /// </summary>
        private static void AlarmDomainChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            // update the domain
            var alarmCtrl = sender as DataHubAlarmControl;
            var domain = (string)e.NewValue;
            alarmCtrl.SetDomain(domain);
        }

        /// <summary>
        /// When AlarmDomain is empty, the control follows the default domain. DetachDomain clears
        /// CurrentDomain, so the SetDomain call that follows no longer matches "" and fetches the
        /// model for the new default. With an explicit domain, SetDomain sees no change and does
        /// nothing.
        /// </summary>
        private void DataHubAlarmControl_DefaultAlarmDomainChanged(object sender, DomainsChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(AlarmDomain))
                DetachDomain();
            SetDomain(AlarmDomain);
        }

        /// <summary>
        /// Switches to a different domain in one pass: detaches the old model, records the new
        /// name, gets the model, then sets up the views, sort order, change handler, connector
        /// binding, DataContext and MaxEvents.
        /// </summary>
        private void SetDomain(string domain)
        {
            if (CurrentDomain != domain)
            {
                if (AlarmModel != null)
                    DetachDomain();
                CurrentDomain = domain;

                // Only the API call sees null here. CurrentDomain keeps "", so a repeated "" is
                // recognised as unchanged.
                if (string.IsNullOrEmpty(domain)) domain = null;

                AlarmModel = DHWebViewNetAPI.DataHubAPI.getAlarmViewModel(domain);

                // If no model comes back, the collection views and DataContext keep their earlier
                // values.
                if (AlarmModel != null)
                {
                    AlarmCollectionView = CollectionViewSource.GetDefaultView(AlarmModel.ActiveConditions);
                    EventCollectionView = CollectionViewSource.GetDefaultView(AlarmModel.Events);
                    SetDefaultAlarmColumnSort();
                    SetDefaultEventColumnSort();
                    AlarmModel.ConditionChanged += new AlarmViewModel.ConditionChangedEventHandler(AlarmModel_ConditionChanged);
                    AlarmRegexBinding = DHWebViewNetAPI.DataHubAPI.getConnector().AddAlarmDomainBinding(domain);
                    this.DataContext = AlarmModel;
                    AlarmModel.MaxEvents = MaxEvents;
                }

                // The checkbox may not have loaded yet; in that case AckAllButton_Loaded copies
                // the DataContext itself.
                if (CBAckAll != null)
                    CBAckAll.DataContext = this.DataContext;
            }
        }

        /// <summary>
        /// With no model attached, this only resets the two fields. Removing the handler with a new
        /// delegate instance works because delegates are compared by target and method.
        /// </summary>
        private void DetachDomain()
        {
            if (AlarmModel != null)
            {
                AlarmModel.ConditionChanged -= new AlarmViewModel.ConditionChangedEventHandler(AlarmModel_ConditionChanged);
                DHWebViewNetAPI.DataHubAPI.getConnector().RemoveAlarmDomainBinding(AlarmRegexBinding);
            }

            AlarmModel = null;
            CurrentDomain = null;
        }

        /// <summary>
        /// Sorts by State and Severity descending, then by TimeEvent, SourcePath and Message
        /// ascending. DeferRefresh holds back the re-sort until all five descriptions are in place,
        /// instead of re-sorting after each change.
        /// </summary>
        private void SetDefaultAlarmColumnSort()
        {
            if (AlarmCollectionView != null)
            {
                using (AlarmCollectionView.DeferRefresh())
                {
                    AlarmCollectionView.SortDescriptions.Clear();
                    AlarmCollectionView.SortDescriptions.Add(new SortDescription("State", ListSortDirection.Descending));
                    AlarmCollectionView.SortDescriptions.Add(new SortDescription("Severity", ListSortDirection.Descending));
                    AlarmCollectionView.SortDescriptions.Add(new SortDescription("TimeEvent", ListSortDirection.Ascending));
                    AlarmCollectionView.SortDescriptions.Add(new SortDescription("SourcePath", ListSortDirection.Ascending));
                    AlarmCollectionView.SortDescriptions.Add(new SortDescription("Message", ListSortDirection.Ascending));
                }

                AlarmCollectionView.Refresh();
            }
        }

        /// <summary>
        /// Shows the newest events first. It edits the sort descriptions directly, without
        /// deferring the refresh.
        /// </summary>
        private void SetDefaultEventColumnSort()
        {
            if (EventCollectionView != null)
            {
                EventCollectionView.SortDescriptions.Clear();
                EventCollectionView.SortDescriptions.Add(new SortDescription("TimeEvent", ListSortDirection.Descending));
            }
        }

        // Constants
        private const int THROTTLE_TIMER_INTERVAL_MS = 2000;

        // Alarm Throttling Timer 
        // Buffers alarm updates used to refresh the control
        private System.Timers.Timer m_AlarmConditionChangedThrottle_Timer = null;
        /// <summary>
        /// Is 0 while no refresh is queued on the dispatcher, and 1 from queuing until the worker
        /// finishes. It is changed with Interlocked because the timer fires on a thread-pool
        /// thread.
        /// </summary>
        private int m_AlarmConditionChangedThrottle_ElapsedEventInterlock = 0;
        /// <summary>
        /// Every ConditionChanged sets this, and it is cleared after a refresh.
        /// </summary>
        private bool m_AlarmConditionChangedThrottle_SomethingChanged = false;

        /// <summary>
        /// Calling this twice in the same direction does nothing extra: disabling with no timer, or
        /// enabling while a timer exists, changes nothing.
        /// </summary>
        private void EnableThrottleTimer(bool enabled)
        {
            if (!enabled && m_AlarmConditionChangedThrottle_Timer != null)
            {
                m_AlarmConditionChangedThrottle_Timer.Stop();
                m_AlarmConditionChangedThrottle_Timer.Dispose();
                m_AlarmConditionChangedThrottle_Timer = null;
            }

            if (enabled && m_AlarmConditionChangedThrottle_Timer == null)
            {
                m_AlarmConditionChangedThrottle_Timer = new System.Timers.Timer(THROTTLE_TIMER_INTERVAL_MS);
                m_AlarmConditionChangedThrottle_Timer.Elapsed += M_AlarmConditionChangedThrottle_Timer_Elapsed;
                m_AlarmConditionChangedThrottle_Timer.Start();
            }
        }

        /// <summary>
        /// The single condition waiting for acknowledgement. It is null for acknowledge-all or when
        /// nothing is pending, and is shared between ConfirmAndAcknowledgeAlarms and the
        /// single-alarm OK handler.
        /// </summary>
        AEViewCondition AlarmBeingAcknowledged = null;

        /// <summary>
        /// Only records that something changed. The timer does the refresh, so a burst of changes
        /// costs at most one refresh per interval.
        /// </summary>
        private void AlarmModel_ConditionChanged(object sender, Valrotia.DataHubAPI.ConditionChangedEventArgs e)
        {
            m_AlarmConditionChangedThrottle_SomethingChanged = true;
        }

        /// <summary>
        /// Runs on a thread-pool thread every 2000 ms. Exchange returns the old value, so only a
        /// tick that finds 0 queues the worker, and ticks that arrive while the UI thread is still
        /// busy are dropped.
        /// </summary>
        private void M_AlarmConditionChangedThrottle_Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            if (Interlocked.Exchange(ref m_AlarmConditionChangedThrottle_ElapsedEventInterlock, 1) == 0)
            {
                Dispatcher.BeginInvoke(() => { M_AlarmConditionChangedThrottle_Timer_Elapsed_Worker(); });
            }
        }

        /// <summary>
        /// Runs on the UI thread. For example, 50 condition changes within one interval cause one
        /// Refresh on the next tick, and later ticks refresh nothing until another change arrives.
        /// </summary>
        private void M_AlarmConditionChangedThrottle_Timer_Elapsed_Worker()
        {
            try
            {
                if (AlarmCollectionView != null && m_AlarmConditionChangedThrottle_SomethingChanged)
                {
                    AlarmCollectionView.Refresh();
                    m_AlarmConditionChangedThrottle_SomethingChanged = false;
                }
            }
            finally
            {
                // Placed in finally so that an exception from Refresh still lets later ticks queue
                // work.
                Interlocked.Exchange(ref m_AlarmConditionChangedThrottle_ElapsedEventInterlock, 0);
            }
        }

        /// <summary>
        /// Keeps a reference to the checkbox so SetDomain can update its DataContext later.
        /// </summary>
        protected void AckAllButton_Loaded(object sender, RoutedEventArgs e)
        {
            CBAckAll = sender as CheckBox;
            CBAckAll.DataContext = this.DataContext;

        }

        /// <summary>
        /// Unchecks the checkbox after the click has been handled, so it acts like a momentary
        /// button.
        /// </summary>
        protected void AckAllButton_Click(object sender, RoutedEventArgs e)
        {
            // Just reset the toggle button when clicked, it doesn't need to stay toggled.
            System.Windows.Threading.StaticDispatcher.BeginInvoke(new Action(() =>
            {
                (sender as CheckBox).IsChecked = false;
            }), System.Windows.Threading.DispatcherPriority.Normal);
        }

        /// <summary>
        /// Acknowledges the alarm whose row holds this checkbox. The later reset raises Unchecked
        /// rather than Checked, so it does not run this handler again.
        /// </summary>
        protected void AckCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            var row = DataGridRow.GetRowContainingElement(sender as FrameworkElement);
            if (row != null)
            {
                AEViewCondition cond = row.DataContext as AEViewCondition;
                if (cond != null)
                {
                    AcknowledgeAlarm(cond);
                }
            }
            var cb = sender as CheckBox;
            System.Windows.Threading.StaticDispatcher.BeginInvoke(new Action(() =>
            {
                cb.IsChecked = false;
            }), System.Windows.Threading.DispatcherPriority.Normal);
        }

        protected void BSortDefault_Click(object sender, RoutedEventArgs e)
        {
            SetDefaultAlarmColumnSort();
        }
        
        protected void BSortEventDefault_Click(object sender, RoutedEventArgs e)
        {
            SetDefaultEventColumnSort();
        }

        /// <summary>
        /// A null condition is what tells ConfirmAndAcknowledgeAlarms to acknowledge all alarms.
        /// </summary>
        private void AcknowledgeAll()
        {
            ConfirmAndAcknowledgeAlarms(AckAllRequiresConfirmation, null);
        }

        private void AcknowledgeAlarm(AEViewCondition cond)
        {
            ConfirmAndAcknowledgeAlarms(AckRequiresConfirmation, cond);
        }

        /// <summary>
        /// Runs either at once or from the single-alarm OK button, and needs AlarmBeingAcknowledged
        /// to have been set by ConfirmAndAcknowledgeAlarms. It acknowledges through the condition's
        /// Parent and reports a null Username as "Remote".
        /// </summary>
        private void ConfirmedAlarmAcknowledge()
        {
            string user = Username == null ? "Remote" : Username;
            AlarmBeingAcknowledged.Parent.Acknowledge(user, "Acknowledged");
            AlarmBeingAcknowledged = null;
        }

        /// <summary>
        /// Works on the current model, so a domain must have been resolved first.
        /// </summary>
        private void ConfirmedAlarmAcknowledgeAll()
        {
            string user = Username == null ? "Remote" : Username;
            AlarmModel.AcknowledgeAll(user, "Acknowledge All");
        }

        /// <summary>
        /// Saves the target in AlarmBeingAcknowledged before branching, so the OK handler can find
        /// it later. When confirmation is needed, it only shows the overlay with the dialog for one
        /// alarm or for all, and the work happens in the OK handlers. Otherwise it acts at once.
        /// </summary>
        private void ConfirmAndAcknowledgeAlarms(bool needsConfirmation, AEViewCondition cond)
        {
            bool isAll = (cond == null);
            AlarmBeingAcknowledged = cond;

            if (needsConfirmation)
            {
                AckOverlay.Visibility = Visibility.Visible;
                AckAllAlarmsDialog.Visibility = isAll ? Visibility.Visible : Visibility.Collapsed;
                AckSingleAlarmDialog.Visibility = (!isAll) ? Visibility.Visible : Visibility.Collapsed;
            }
            else
            {
                if (cond == null)
                    ConfirmedAlarmAcknowledgeAll();
                else ConfirmedAlarmAcknowledge();
            }
        }

        /// <summary>
        /// Also clears AlarmBeingAcknowledged, so cancelling forgets the pending alarm as well.
        /// </summary>
        private void HideConfirmationDialog()
        {
            AckOverlay.Visibility = Visibility.Collapsed;
            AlarmBeingAcknowledged = null;
        }

        /// <summary>
        /// Acknowledges before hiding the dialog, because hiding clears the pending condition.
        /// </summary>
        protected void AckSingleAlarmOK_Click(object sender, RoutedEventArgs e) { ConfirmedAlarmAcknowledge(); HideConfirmationDialog(); }
        protected void AckSingleAlarmCancel_Click(object sender, RoutedEventArgs e) { HideConfirmationDialog(); }
        protected void AckAllAlarmsOK_Click(object sender, RoutedEventArgs e) { ConfirmedAlarmAcknowledgeAll(); HideConfirmationDialog(); }
        protected void AckAllAlarmsCancel_Click(object sender, RoutedEventArgs e) { HideConfirmationDialog(); }
 
#endregion
    }
}
