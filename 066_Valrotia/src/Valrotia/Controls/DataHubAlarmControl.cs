/*
 * Shows one alarm domain's active conditions and its event history in two grids, with
 * severity-coloured rows, per-column visibility switches and acknowledgement that can ask for
 * confirmation first. The AlarmDomain callback, the first Loaded event and a change of the default
 * alarm domain all lead to SetDomain. SetDomain fetches a view model, wraps its conditions and
 * events in PagedCollectionViews with default sorts, listens for condition changes and makes the
 * model the DataContext. Column visibility runs from bool dependency properties through
 * PropertyToNameMap and NameToColumnMap to the grid columns. Acknowledgements from row checkboxes
 * or from TriggerAckAll go through ConfirmAndAcknowledgeAlarms, which either acts at once or shows
 * an overlay and waits for the OK or Cancel handlers.
 */
#pragma warning disable 108
#pragma warning disable 114

using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Resources;
using System.Windows.Data;
using Valrotia.Controls;
using Valrotia.DHSilverlightAPI;

namespace Valrotia.Controls
{
    public partial class DataHubAlarmControl : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Maps a column name, the attached Col value, to the bool visibility property that drives
        /// that column. AddPropetyMap fills it together with PropertyToNameMap, so the two maps
        /// stay exact inverses of each other.
        /// </summary>
        Dictionary<String, DependencyProperty> NameToPropertyMap;
        /// <summary>
        /// The reverse of NameToPropertyMap. UpdateColumnVisibility uses it to find the column name
        /// that a changed visibility property belongs to.
        /// </summary>
        Dictionary<DependencyProperty, String> PropertyToNameMap;
        /// <summary>
        /// Maps a column name to a grid column. The alarm and event grids share this one map, so
        /// column names must be unique across both grids. A name missing here makes its visibility
        /// property change nothing on screen.
        /// </summary>
        Dictionary<String, DataGridColumn> NameToColumnMap;
        /// <summary>
        /// The view model now on display. It is null until SetDomain first gets a model and is
        /// replaced each time SetDomain gets a non-null one. MaxEventsChanged and
        /// ConfirmedAlarmAcknowledgeAll read it.
        /// </summary>
        Valrotia.DHSilverlightAPI.AlarmViewModel AlarmModel;
        /// <summary>
        /// The ack-all checkbox, captured in its own Loaded handler. Its DataContext is assigned
        /// directly rather than left to follow the control, so SetDomain copies the current
        /// DataContext to it after each model change.
        /// </summary>
        CheckBox CBAckAll;
        /// <summary>
        /// An attached column name with an empty-string default. AlarmColumnVisibility_Click treats
        /// an empty name as "no mapping" and skips it.
        /// </summary>
        static public readonly DependencyProperty ColProperty = DependencyProperty.RegisterAttached("Col", typeof(string), typeof(DataHubAlarmControl), new PropertyMetadata(""));
        static public void SetCol(DependencyObject obj, String value)
        {
            obj.SetValue(ColProperty, value);
        }
        static public String GetCol(DependencyObject obj)
        {
            return obj.GetValue(ColProperty) as String;
        }

        /// <summary>
        /// Handles a column-selector checkbox whose Tag holds the DataGridColumn it controls. The
        /// column's Col name selects a visibility property, and setting that property runs its
        /// changed callback, which reaches UpdateColumnVisibility. The public property and the
        /// checkbox therefore change the column the same way. The loop body runs at most once
        /// because of the break, and a missing Tag column skips it entirely.
        /// </summary>
        protected void AlarmColumnVisibility_Click(object sender, RoutedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            DataGridColumn col = (sender as FrameworkElement).Tag as DataGridColumn;
            while (col != null)
            {
                string propName = DataHubAlarmControl.GetCol(col);
                if (propName != null && !String.IsNullOrEmpty(propName))
                {
                    if (NameToPropertyMap.ContainsKey(propName))
                    {
                        DependencyProperty bindingProperty = NameToPropertyMap[propName];
                        SetValue(bindingProperty, cb.IsChecked);
                    }
                }
                break;
            }
        }

        /// <summary>
        /// Registers one name/property pair in both directions. Dictionary.Add throws on a repeated
        /// key, so each name and each property can be registered only once.
        /// </summary>
        private void AddPropetyMap(String name, DependencyProperty prop)
        {
            NameToPropertyMap.Add(name, prop);
            PropertyToNameMap.Add(prop, name);
        }
       
        #region Visibility Dependency Properties
        /// <summary>
        /// Reads the property's current bool value: true gives Visible and false gives Collapsed.
        /// For example, setting IsAlarmSourceVisible to false looks up its name, then the column
        /// for that name, and collapses the column. If either lookup misses, nothing happens.
        /// </summary>
        private void UpdateColumnVisibility(DependencyProperty sourceProperty)
        {
            if (PropertyToNameMap.ContainsKey(sourceProperty))
            {
                String name = PropertyToNameMap[sourceProperty];
                if (NameToColumnMap.ContainsKey(name))
                {
                    DataGridColumn column = NameToColumnMap[name];
                    Visibility v = (bool)GetValue(sourceProperty) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                    // Member access binds by static type, so each cast reaches whatever Visibility
                    // the extended column type exposes. Any other column gets the base
                    // DataGridColumn.Visibility.
                    if (column is ExtendedDataGridTemplateColumn)
                        (column as ExtendedDataGridTemplateColumn).Visibility = v;
                    else if (column is ExtendedDataGridTextColumn)
                        (column as ExtendedDataGridTextColumn).Visibility = v;
                    else
                        column.Visibility = v;
                }
            }
        }           
        #endregion

        /// <summary>
        /// A paged view over the current model's ActiveConditions. SetDomain rebuilds it for each
        /// new model, and AlarmModel_ConditionChanged refreshes it.
        /// </summary>
        public PagedCollectionView AlarmCollectionView
        {
            get { return (PagedCollectionView)GetValue(AlarmCollectionViewProperty); }
            set { SetValue(AlarmCollectionViewProperty, value); }
        }

        static public readonly DependencyProperty AlarmCollectionViewProperty = DependencyProperty.Register("AlarmCollectionView", typeof(PagedCollectionView), typeof(DataHubAlarmControl), null);

        /// <summary>
        /// A paged view over the current model's Events. SetDomain rebuilds it for each new model
        /// and sorts it newest first.
        /// </summary>
        public PagedCollectionView EventCollectionView
        {
            get { return (PagedCollectionView)GetValue(EventCollectionViewProperty); }
            set { SetValue(EventCollectionViewProperty, value); }
        }

        static public readonly DependencyProperty EventCollectionViewProperty = DependencyProperty.Register("EventCollectionView", typeof(PagedCollectionView), typeof(DataHubAlarmControl), null);

        /// <summary>
        /// Unhooks itself first, so this setup runs once. It then loads the model for the current
        /// AlarmDomain and subscribes to default-domain changes, which rerun SetDomain later.
        /// </summary>
        private void DataHubAlarmControl_Loaded(object sender, RoutedEventArgs e)
        {
            Loaded -= DataHubAlarmControl_Loaded;
            SetDomain(AlarmDomain);
            Valrotia.DHSilverlightAPI.DataHubAPI.DataSet.DefaultAlarmDomainChanged += new Valrotia.DHSilverlightAPI.DataHubDataSet.DefaultAlarmDomainChangedHandler(DataHubAlarmControl_DefaultAlarmDomainChanged);
        }

        /// <summary>
        /// Unhooks itself and the default-domain handler. Removing the handler with a new delegate
        /// instance works because delegates compare equal when they share target and method.
        /// </summary>
        private void DataHubAlarmControl_Unloaded(object sender, RoutedEventArgs e)
        {
            Unloaded -= DataHubAlarmControl_Unloaded;
            Valrotia.DHSilverlightAPI.DataHubAPI.DataSet.DefaultAlarmDomainChanged -= new Valrotia.DHSilverlightAPI.DataHubDataSet.DefaultAlarmDomainChangedHandler(DataHubAlarmControl_DefaultAlarmDomainChanged);
        }


        #region Alarm DataGrid Events

        /// <summary>
        /// DataGrid reuses row containers, so every row that is loaded gets its background binding
        /// here and loses it again in DGAlarms_UnloadingRow.
        /// </summary>
        private void DGAlarms_LoadingRow(object sender, DataGridRowEventArgs e)
        {
            DataGridRow row = e.Row;
            // If the row's template parts don't exist yet, the lookup in BindRowColor returns null
            // and nothing is bound. The Loaded hook then tries again once the row is in the visual
            // tree.
            row.Loaded += row_Loaded;
            BindRowColor(row, true);
        }


        /// <summary>
        /// This is the second binding attempt. The handler unhooks itself, so each LoadingRow adds
        /// at most one extra pass.
        /// </summary>
        private void row_Loaded(object sender, RoutedEventArgs e)
        {
            DataGridRow row = sender as DataGridRow;
            BindRowColor(row, true);
            row.Loaded -= row_Loaded;
        }

        /// <summary>
        /// Finds the row's element named BackgroundRectangle. If enable is true, its Fill is bound
        /// to the item's Status through a new RowColorConverter; otherwise the Fill is reset to
        /// plain white. If no such element is found, the row is left untouched in either case.
        /// </summary>
        private void BindRowColor(DataGridRow row, bool enable)
        {
            Rectangle statusRect = DataGridExtensions.FindVisualChild(row, null, "BackgroundRectangle") as Rectangle;
            if (statusRect != null)
            {
                if (enable)
                {
                    Binding b = new Binding("Status");
                    b.Converter = new RowColorConverter();

                    // The converter receives this control instance as its parameter rather than
                    // static data, so two controls with different settings can colour their rows
                    // differently.
                    b.ConverterParameter = this;
                    System.Windows.Data.BindingOperations.SetBinding(statusRect, Rectangle.FillProperty, b);
                }
                else
                {
                    // Clearing first drops the Status binding, so a reused row stops following the
                    // previous item's Status before it gets the neutral white fill.
                    statusRect.ClearValue(Rectangle.FillProperty);
                    statusRect.Fill = new SolidColorBrush(Colors.White);
                }
            }
        }

        /// <summary>
        /// Undoes the row colouring as the row leaves, so a reused container starts out white.
        /// </summary>
        private void DGAlarms_UnloadingRow(object sender, DataGridRowEventArgs e)
        {
            DataGridRow row = e.Row;
            BindRowColor(row, false);
        }

        /// <summary>
        /// Sorts a raw severity into three bands whose upper limits are inclusive. With the
        /// defaults 333 and 667, values up to 333 (including negatives) are Low, 334 to 667 are
        /// Medium, and 668 and above are High. If MediumSeverityLimit is at or below
        /// LowSeverityLimit, no value maps to Medium.
        /// </summary>
        public AlarmSeverityLevel MapSeverityLevel(int severity)
        {
            if (severity <= LowSeverityLimit)
                return AlarmSeverityLevel.Low;
            else if (severity <= MediumSeverityLimit)
                return AlarmSeverityLevel.Medium;
            else
                return AlarmSeverityLevel.High;
        }
        #endregion

        /// <summary>
        /// Fires when the default alarm domain changes. It re-fetches the model for the unchanged
        /// AlarmDomain value, which matters when that value is empty and is therefore passed on as
        /// null.
        /// </summary>
        private void DataHubAlarmControl_DefaultAlarmDomainChanged(object sender, Valrotia.DHSilverlightAPI.DataHubDataSet.DomainsChangedEventArgs e)
        {
            SetDomain(AlarmDomain);
        }

        private void SetDomain(String domain)
        {
            // An empty string, including the String.Empty default of AlarmDomain, is passed to
            // getAlarmViewModel as null.
            if (String.IsNullOrEmpty(domain))
            {
                domain = null;
            }

            // When no model is returned, the collection views, DataContext and MaxEvents keep
            // their earlier values. The old model's handler is removed first.
            if (AlarmModel != null)
                AlarmModel.ConditionChanged -= new DHSilverlightAPI.AlarmViewModel.ConditionChangedEventHandler(AlarmModel_ConditionChanged);
            AlarmModel = Valrotia.DHSilverlightAPI.DataHubAPI.getAlarmViewModel(domain);
            if (AlarmModel != null)
            {
                // The new views start with no sort of their own, so the default sorts are applied
                // right after they are created.
                AlarmCollectionView = new PagedCollectionView(AlarmModel.ActiveConditions);
                EventCollectionView = new PagedCollectionView(AlarmModel.Events);

                SetDefaultAlarmColumnSort();
                SetDefaultEventColumnSort();

                // Subscribed only after AlarmCollectionView exists, because the handler refreshes
                // that view.
                AlarmModel.ConditionChanged += new DHSilverlightAPI.AlarmViewModel.ConditionChangedEventHandler(AlarmModel_ConditionChanged);

                // Makes the model the binding source for the control's content, which is how the
                // row data and ack-all bindings see the new domain.
                DataContext = AlarmModel;

                // MaxEventsChanged forwards a value only while a model exists, so a MaxEvents
                // value set earlier reaches a new model here.
                AlarmModel.MaxEvents = MaxEvents;
            }
            // Runs even when no model came back, so the checkbox stays in step with whatever
            // DataContext the control still has. If the checkbox hasn't loaded yet,
            // AckAllButton_Loaded sets its DataContext later.
            if (CBAckAll != null)
                CBAckAll.DataContext = DataContext;
        }

        /// <summary>
        /// Applies five sort keys, each one only breaking ties left by the keys before it: State
        /// descending, Severity descending, oldest TimeEvent first, then SourcePath and Message
        /// alphabetically. Clearing first lets BSortDefault_Click restore exactly this order after
        /// any other sort has been applied.
        /// </summary>
        private void SetDefaultAlarmColumnSort()
        {
            if (AlarmCollectionView != null)
            {
                AlarmCollectionView.SortDescriptions.Clear();
                AlarmCollectionView.SortDescriptions.Add(new System.ComponentModel.SortDescription("State", System.ComponentModel.ListSortDirection.Descending));
                AlarmCollectionView.SortDescriptions.Add(new System.ComponentModel.SortDescription("Severity", System.ComponentModel.ListSortDirection.Descending));
                AlarmCollectionView.SortDescriptions.Add(new System.ComponentModel.SortDescription("TimeEvent", System.ComponentModel.ListSortDirection.Ascending));
                AlarmCollectionView.SortDescriptions.Add(new System.ComponentModel.SortDescription("SourcePath", System.ComponentModel.ListSortDirection.Ascending));
                AlarmCollectionView.SortDescriptions.Add(new System.ComponentModel.SortDescription("Message", System.ComponentModel.ListSortDirection.Ascending));
            }
        }

        /// <summary>
        /// The events view gets a single key, TimeEvent descending, so the newest event comes
        /// first. Clearing first discards any other sort.
        /// </summary>
        private void SetDefaultEventColumnSort()
        {
            if (EventCollectionView != null)
            {
                EventCollectionView.SortDescriptions.Clear();
                EventCollectionView.SortDescriptions.Add(new System.ComponentModel.SortDescription("TimeEvent", System.ComponentModel.ListSortDirection.Descending));
            }
        }

        /// <summary>
        /// Refresh re-applies the view's sort descriptions, so a condition whose State or Severity
        /// changed moves to its new position.
        /// </summary>
        private void AlarmModel_ConditionChanged(object sender, Valrotia.DHSilverlightAPI.ConditionChangedEventArgs e)
        {
            AlarmCollectionView.Refresh();
        }


        #region Alarm Dialog

        /// <summary>
        /// The sender must be a CheckBox. It is stored so that SetDomain can later pass new
        /// DataContexts to it.
        /// </summary>
        protected void AckAllButton_Loaded(object sender, RoutedEventArgs e)
        {
            CBAckAll = sender as CheckBox;
            CBAckAll.DataContext = DataContext;
        }

        /// <summary>
        /// Makes the checkbox behave like a push button. After each click it is set back to
        /// unchecked, and the reset is queued with BeginInvoke so it runs after the current click
        /// handling finishes.
        /// </summary>
        protected void AckAllButton_Click(object sender, RoutedEventArgs e)
        {
            System.Windows.Threading.StaticDispatcher.BeginInvoke(() =>
                {
                    CheckBox ackAll = sender as CheckBox;
                    ackAll.IsChecked = false;
                });
        }

        /// <summary>
        /// Handles a row's ack checkbox. It finds the enclosing row, takes its DataContext as an
        /// AEViewCondition and acknowledges it, with a confirmation dialog if
        /// AckRequiresConfirmation is set. If no row or condition is found, nothing is
        /// acknowledged.
        /// </summary>
        protected void AckCheckBox_Checked(object sender, RoutedEventArgs e)
        {
            DataGridRow row = DataGridRow.GetRowContainingElement(sender as FrameworkElement);

            if (row != null)
            {
                AEViewCondition condition = (row as FrameworkElement).DataContext as AEViewCondition;
                if (condition != null)
                    AcknowledgeAlarm(condition);
            }

            // The checkbox is unchecked again in every case. The reset is queued with BeginInvoke
            // so it runs after the Checked event has finished.
            CheckBox ackChecked = sender as CheckBox;
            System.Windows.Threading.StaticDispatcher.BeginInvoke(() =>
                {
                    ackChecked.IsChecked = false;
                });
        }

        /// <summary>
        /// Restores the five-key alarm order, whatever sort is in place.
        /// </summary>
        protected void BSortDefault_Click(object sender, RoutedEventArgs e)
        {
            SetDefaultAlarmColumnSort();
        }

        /// <summary>
        /// Restores newest-first ordering of the event list.
        /// </summary>
        protected void BSortEventDefault_Click(object sender, RoutedEventArgs e)
        {
            SetDefaultEventColumnSort();
        }

        #region Acknowledgment

        /// <summary>
        /// The condition waiting in the single-alarm dialog, or null for ack-all and when no dialog
        /// is open. ConfirmAndAcknowledgeAlarms sets it, ConfirmedAlarmAcknowledge uses and clears
        /// it, and HideConfirmationDialog also clears it.
        /// </summary>
        AEViewCondition AlarmBeingAcknowledged;

        /// <summary>
        /// A null condition selects the acknowledge-all path. The dialog is shown only if
        /// AckAllRequiresConfirmation is true.
        /// </summary>
        private void AcknowledgeAll()
        {
            ConfirmAndAcknowledgeAlarms(this.AckAllRequiresConfirmation, null);
        }

        /// <summary>
        /// Acknowledges one condition, first showing the single-alarm dialog if
        /// AckRequiresConfirmation is true.
        /// </summary>
        private void AcknowledgeAlarm(AEViewCondition cond)
        {
            ConfirmAndAcknowledgeAlarms(this.AckRequiresConfirmation, cond);
        }

        /// <summary>
        /// Requires AlarmBeingAcknowledged to be set. It acknowledges through the condition's
        /// Parent with the comment "Acknowledged", using "Remote" as the user name when Username is
        /// null, then clears the pending condition.
        /// </summary>
        private void ConfirmedAlarmAcknowledge()
        {
            AlarmBeingAcknowledged.Parent.Acknowledge(Username == null ? "Remote" : Username, "Acknowledged");
            AlarmBeingAcknowledged = null;
        }

        /// <summary>
        /// Acknowledges every condition in the current AlarmModel with the comment "Acknowledge
        /// All", using the same "Remote" fallback for a null Username.
        /// </summary>
        private void ConfirmedAlarmAcknowledgeAll()
        {
            AlarmModel.AcknowledgeAll(Username == null ? "Remote" : Username, "Acknowledge All");
        }

        /// <summary>
        /// Routes a request. If needsConfirmation is true, the overlay shows the dialog that
        /// matches the request; otherwise the acknowledgement runs at once. For example, a null
        /// cond with needsConfirmation true shows the ack-all dialog, while a condition with
        /// needsConfirmation false is acknowledged immediately.
        /// </summary>
        private void ConfirmAndAcknowledgeAlarms(Boolean needsConfirmation, AEViewCondition cond)
        {
            // This flag is true exactly when cond is null, that is on the ack-all path. It is used
            // only to choose which of the two dialogs becomes visible.
            Boolean askForConfirmation = (cond == null);
            // Stored before the branch so that the single-alarm OK handler finds the condition
            // later. In the immediate case ConfirmedAlarmAcknowledge reads it right away.
            AlarmBeingAcknowledged = cond;

            if (needsConfirmation)
            {
                // Both inner dialogs are set every time the overlay opens, so whichever one was
                // left visible last time gets switched correctly.
                AckOverlay.Visibility = Visibility.Visible;
                AckAllAlarmsDialog.Visibility = askForConfirmation ? Visibility.Visible : Visibility.Collapsed;
                AckSingleAlarmDialog.Visibility = !askForConfirmation ? Visibility.Visible : Visibility.Collapsed;
            }
            else if (cond != null)
            {
                ConfirmedAlarmAcknowledge();
            }
            else
            {
                ConfirmedAlarmAcknowledgeAll();
            }
        }

        /// <summary>
        /// Only the overlay is collapsed; the inner dialogs are reset when it next opens. Clearing
        /// the pending condition keeps it from carrying over into the next request.
        /// </summary>
        private void HideConfirmationDialog()
        {
            AckOverlay.Visibility = Visibility.Collapsed;
            AlarmBeingAcknowledged = null;
        }


        /// <summary>
        /// Acknowledges before hiding, because HideConfirmationDialog clears the condition that
        /// ConfirmedAlarmAcknowledge reads.
        /// </summary>
        protected void AckSingleAlarmOK_Click(object sender, RoutedEventArgs e)
        {
            ConfirmedAlarmAcknowledge();
            HideConfirmationDialog();
        }

        /// <summary>
        /// Closes the dialog without acknowledging; the pending condition is simply dropped.
        /// </summary>
        protected void AckSingleAlarmCancel_Click(object sender, RoutedEventArgs e)
        {
            HideConfirmationDialog();
        }


        /// <summary>
        /// Acknowledges all conditions of the current model, then closes the overlay.
        /// </summary>
        protected void AckAllAlarmsOK_Click(object sender, RoutedEventArgs e)
        {
            ConfirmedAlarmAcknowledgeAll();
            HideConfirmationDialog();
        }

        /// <summary>
        /// Closes the ack-all dialog and leaves every condition as it was.
        /// </summary>
        protected void AckAllAlarmsCancel_Click(object sender, RoutedEventArgs e)
        {
            HideConfirmationDialog();
        }


        #endregion

        #endregion

        #region API Properties


        /// <summary>
        /// Names the alarm domain to display. The default String.Empty is passed to
        /// getAlarmViewModel as null.
        /// </summary>
        public String AlarmDomain
        {
            get { return (String)GetValue(AlarmDomainProperty); }
            set { SetValue(AlarmDomainProperty, value); }
        }

        public static readonly DependencyProperty AlarmDomainProperty = DependencyProperty.Register("AlarmDomain", typeof(String), typeof(DataHubAlarmControl), new PropertyMetadata(String.Empty,
                                                                   new PropertyChangedCallback(AlarmDomainChanged)));
        /// <summary>
        /// Every change of AlarmDomain reloads the model through SetDomain, independently of
        /// Loaded. A value set before load is therefore fetched here and fetched again when the
        /// control loads.
        /// </summary>
        private static void AlarmDomainChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DataHubAlarmControl owner = sender as DataHubAlarmControl;
            String newDomain = e.NewValue as String;
            owner.SetDomain(newDomain);
        }

        #region Alaram Panel Properties 
        #region Alaram Panel Visibility Properties 
        /// <summary>
        /// Column visibility flag. All these flags follow one pattern: the default is true, and the
        /// changed callback passes the property itself to UpdateColumnVisibility, which resolves
        /// the column through the name maps.
        /// </summary>
        public bool IsAlarmAckVisible
        {
            get { return (bool)GetValue(IsAlarmAckVisibleProperty); }
            set { SetValue(IsAlarmAckVisibleProperty, value); }
        }

        public static readonly DependencyProperty IsAlarmAckVisibleProperty = DependencyProperty.Register("IsAlarmAckVisible", typeof(bool), typeof(DataHubAlarmControl), new PropertyMetadata(true,
                                                                   new PropertyChangedCallback(IsAlarmAckVisibleChanged)));

        /// <summary>
        /// A static callback; the sender is the control whose flag changed, and only that
        /// instance's column is updated.
        /// </summary>
        private static void IsAlarmAckVisibleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DataHubAlarmControl owner = sender as DataHubAlarmControl;
            owner.UpdateColumnVisibility(IsAlarmAckVisibleProperty);
        }

        /// <summary>
        /// Timestamp column switch. It has an effect only if AddPropetyMap has registered this
        /// property and NameToColumnMap holds a column for its name.
        /// </summary>
        public bool IsAlarmTimestampVisible
        {
            get { return (bool)GetValue(IsAlarmTimestampVisibleProperty); }
            set { SetValue(IsAlarmTimestampVisibleProperty, value); }
        }

        public static readonly DependencyProperty IsAlarmTimestampVisibleProperty = DependencyProperty.Register("IsAlarmTimestampVisible", typeof(bool), typeof(DataHubAlarmControl), new PropertyMetadata(true,
                                                                   new PropertyChangedCallback(IsAlarmTimestampVisibleChanged)));

        private static void IsAlarmTimestampVisibleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DataHubAlarmControl owner = sender as DataHubAlarmControl;
            owner.UpdateColumnVisibility(IsAlarmTimestampVisibleProperty);
        }

        /// <summary>
        /// Shows or hides the severity column only; row colouring by severity carries on
        /// regardless.
        /// </summary>
        public bool IsAlarmSeverityVisible
        {
            get { return (bool)GetValue(IsAlarmSeverityVisibleProperty); }
            set { SetValue(IsAlarmSeverityVisibleProperty, value); }
        }

        public static readonly DependencyProperty IsAlarmSeverityVisibleProperty = DependencyProperty.Register("IsAlarmSeverityVisible", typeof(bool), typeof(DataHubAlarmControl), new PropertyMetadata(true,
                                                                   new PropertyChangedCallback(IsAlarmSeverityVisibleChanged)));

        private static void IsAlarmSeverityVisibleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DataHubAlarmControl owner = sender as DataHubAlarmControl;
            owner.UpdateColumnVisibility(IsAlarmSeverityVisibleProperty);
        }

        public bool IsAlarmCategoryVisible
        {
            get { return (bool)GetValue(IsAlarmCategoryVisibleProperty); }
            set { SetValue(IsAlarmCategoryVisibleProperty, value); }
        }

        public static readonly DependencyProperty IsAlarmCategoryVisibleProperty = DependencyProperty.Register("IsAlarmCategoryVisible", typeof(bool), typeof(DataHubAlarmControl), new PropertyMetadata(true,
                                                                   new PropertyChangedCallback(IsAlarmCategoryVisibleChanged)));

        private static void IsAlarmCategoryVisibleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DataHubAlarmControl owner = sender as DataHubAlarmControl;
            owner.UpdateColumnVisibility(IsAlarmCategoryVisibleProperty);
        }

        public bool IsAlarmTypeVisible
        {
            get { return (bool)GetValue(IsAlarmTypeVisibleProperty); }
            set { SetValue(IsAlarmTypeVisibleProperty, value); }
        }

        public static readonly DependencyProperty IsAlarmTypeVisibleProperty = DependencyProperty.Register("IsAlarmTypeVisible", typeof(bool), typeof(DataHubAlarmControl), new PropertyMetadata(true,
                                                                   new PropertyChangedCallback(IsAlarmTypeVisibleChanged)));

        private static void IsAlarmTypeVisibleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DataHubAlarmControl owner = sender as DataHubAlarmControl;
            owner.UpdateColumnVisibility(IsAlarmTypeVisibleProperty);
        }

        /// <summary>
        /// Source column switch. Setting it to the value it already holds does not run the
        /// callback, so the column keeps its current state.
        /// </summary>
        public bool IsAlarmSourceVisible
        {
            get { return (bool)GetValue(IsAlarmSourceVisibleProperty); }
            set { SetValue(IsAlarmSourceVisibleProperty, value); }
        }

        public static readonly DependencyProperty IsAlarmSourceVisibleProperty = DependencyProperty.Register("IsAlarmSourceVisible", typeof(bool), typeof(DataHubAlarmControl), new PropertyMetadata(true,
                                                                   new PropertyChangedCallback(IsAlarmSourceVisibleChanged)));

        private static void IsAlarmSourceVisibleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DataHubAlarmControl owner = sender as DataHubAlarmControl;
            owner.UpdateColumnVisibility(IsAlarmSourceVisibleProperty);
        }

        public bool IsAlarmMessageVisible
        {
            get { return (bool)GetValue(IsAlarmMessageVisibleProperty); }
            set { SetValue(IsAlarmMessageVisibleProperty, value); }
        }

        public static readonly DependencyProperty IsAlarmMessageVisibleProperty = DependencyProperty.Register("IsAlarmMessageVisible", typeof(bool), typeof(DataHubAlarmControl), new PropertyMetadata(true,
                                                                   new PropertyChangedCallback(IsAlarmMessageVisibleChanged)));

        private static void IsAlarmMessageVisibleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DataHubAlarmControl owner = sender as DataHubAlarmControl;
            owner.UpdateColumnVisibility(IsAlarmMessageVisibleProperty);
        }

        public bool IsAlarmConditionVisible
        {
            get { return (bool)GetValue(IsAlarmConditionVisibleProperty); }
            set { SetValue(IsAlarmConditionVisibleProperty, value); }
        }

        public static readonly DependencyProperty IsAlarmConditionVisibleProperty = DependencyProperty.Register("IsAlarmConditionVisible", typeof(bool), typeof(DataHubAlarmControl), new PropertyMetadata(true,
                                                                   new PropertyChangedCallback(IsAlarmConditionVisibleChanged)));

        private static void IsAlarmConditionVisibleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DataHubAlarmControl owner = sender as DataHubAlarmControl;
            owner.UpdateColumnVisibility(IsAlarmConditionVisibleProperty);
        }

        public bool IsAlarmSubconditionVisible
        {
            get { return (bool)GetValue(IsAlarmSubconditionVisibleProperty); }
            set { SetValue(IsAlarmSubconditionVisibleProperty, value); }
        }

        public static readonly DependencyProperty IsAlarmSubconditionVisibleProperty = DependencyProperty.Register("IsAlarmSubconditionVisible", typeof(bool), typeof(DataHubAlarmControl), new PropertyMetadata(true,
                                                                   new PropertyChangedCallback(IsAlarmSubconditionVisibleChanged)));

        private static void IsAlarmSubconditionVisibleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DataHubAlarmControl owner = sender as DataHubAlarmControl;
            owner.UpdateColumnVisibility(IsAlarmSubconditionVisibleProperty);
        }

        public bool IsAlarmActorVisible
        {
            get { return (bool)GetValue(IsAlarmActorVisibleProperty); }
            set { SetValue(IsAlarmActorVisibleProperty, value); }
        }

        public static readonly DependencyProperty IsAlarmActorVisibleProperty = DependencyProperty.Register("IsAlarmActorVisible", typeof(bool), typeof(DataHubAlarmControl), new PropertyMetadata(true,
                                                                   new PropertyChangedCallback(IsAlarmActorVisibleChanged)));

        private static void IsAlarmActorVisibleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DataHubAlarmControl owner = sender as DataHubAlarmControl;
            owner.UpdateColumnVisibility(IsAlarmActorVisibleProperty);
        }

        /// <summary>
        /// State column switch. Hiding it does not change the default alarm sort, which still
        /// orders by State first.
        /// </summary>
        public bool IsAlarmStateVisible
        {
            get { return (bool)GetValue(IsAlarmStateVisibleProperty); }
            set { SetValue(IsAlarmStateVisibleProperty, value); }
        }

        public static readonly DependencyProperty IsAlarmStateVisibleProperty = DependencyProperty.Register("IsAlarmStateVisible", typeof(bool), typeof(DataHubAlarmControl), new PropertyMetadata(true,
                                                                   new PropertyChangedCallback(IsAlarmStateVisibleChanged)));

        private static void IsAlarmStateVisibleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DataHubAlarmControl owner = sender as DataHubAlarmControl;
            owner.UpdateColumnVisibility(IsAlarmStateVisibleProperty);
        }

        public bool IsAlarmAttributesVisible
        {
            get { return (bool)GetValue(IsAlarmAttributesVisibleProperty); }
            set { SetValue(IsAlarmAttributesVisibleProperty, value); }
        }

        public static readonly DependencyProperty IsAlarmAttributesVisibleProperty = DependencyProperty.Register("IsAlarmAttributesVisible", typeof(bool), typeof(DataHubAlarmControl), new PropertyMetadata(true,
                                                                   new PropertyChangedCallback(IsAlarmAttributesVisibleChanged)));

        private static void IsAlarmAttributesVisibleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DataHubAlarmControl owner = sender as DataHubAlarmControl;
            owner.UpdateColumnVisibility(IsAlarmAttributesVisibleProperty);
        }

        /// <summary>
        /// No metadata, so the default is false and there is no callback. Nothing in this class
        /// reacts to this flag; bindings read it.
        /// </summary>
        public static readonly DependencyProperty IsAlarmColumnSelectorVisibleProperty = DependencyProperty.Register("IsAlarmColumnSelectorVisible", typeof(bool), typeof(DataHubAlarmControl), null);
        public bool IsAlarmColumnSelectorVisible
        {
            get { return (bool)GetValue(IsAlarmColumnSelectorVisibleProperty); }
            set { SetValue(IsAlarmColumnSelectorVisibleProperty, value); }
        }
        #endregion
        #endregion
        #region Event Panel Properties
        #region Event Panel Visibility Properties 
        /// <summary>
        /// Event-grid column flags work like the alarm flags and share UpdateColumnVisibility and
        /// the same name maps. The event grid's column names must therefore differ from the alarm
        /// grid's.
        /// </summary>
        public bool IsEventTimestampVisible
        {
            get { return (bool)GetValue(IsEventTimestampVisibleProperty); }
            set { SetValue(IsEventTimestampVisibleProperty, value); }
        }

        public static readonly DependencyProperty IsEventTimestampVisibleProperty = DependencyProperty.Register("IsEventTimestampVisible", typeof(bool), typeof(DataHubAlarmControl), new PropertyMetadata(true,
                                                                   new PropertyChangedCallback(IsEventTimestampVisibleChanged)));

        private static void IsEventTimestampVisibleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DataHubAlarmControl owner = sender as DataHubAlarmControl;
            owner.UpdateColumnVisibility(IsEventTimestampVisibleProperty);
        }

        public bool IsEventSeverityVisible
        {
            get { return (bool)GetValue(IsEventSeverityVisibleProperty); }
            set { SetValue(IsEventSeverityVisibleProperty, value); }
        }

        public static readonly DependencyProperty IsEventSeverityVisibleProperty = DependencyProperty.Register("IsEventSeverityVisible", typeof(bool), typeof(DataHubAlarmControl), new PropertyMetadata(true,
                                                                   new PropertyChangedCallback(IsEventSeverityVisibleChanged)));

        private static void IsEventSeverityVisibleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DataHubAlarmControl owner = sender as DataHubAlarmControl;
            owner.UpdateColumnVisibility(IsEventSeverityVisibleProperty);
        }

        public bool IsEventCategoryVisible
        {
            get { return (bool)GetValue(IsEventCategoryVisibleProperty); }
            set { SetValue(IsEventCategoryVisibleProperty, value); }
        }

        public static readonly DependencyProperty IsEventCategoryVisibleProperty = DependencyProperty.Register("IsEventCategoryVisible", typeof(bool), typeof(DataHubAlarmControl), new PropertyMetadata(true,
                                                                   new PropertyChangedCallback(IsEventCategoryVisibleChanged)));

        private static void IsEventCategoryVisibleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DataHubAlarmControl owner = sender as DataHubAlarmControl;
            owner.UpdateColumnVisibility(IsEventCategoryVisibleProperty);
        }

        public bool IsEventTypeVisible
        {
            get { return (bool)GetValue(IsEventTypeVisibleProperty); }
            set { SetValue(IsEventTypeVisibleProperty, value); }
        }

        public static readonly DependencyProperty IsEventTypeVisibleProperty = DependencyProperty.Register("IsEventTypeVisible", typeof(bool), typeof(DataHubAlarmControl), new PropertyMetadata(true,
                                                                   new PropertyChangedCallback(IsEventTypeVisibleChanged)));

        private static void IsEventTypeVisibleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DataHubAlarmControl owner = sender as DataHubAlarmControl;
            owner.UpdateColumnVisibility(IsEventTypeVisibleProperty);
        }

        public bool IsEventSourceVisible
        {
            get { return (bool)GetValue(IsEventSourceVisibleProperty); }
            set { SetValue(IsEventSourceVisibleProperty, value); }
        }

        public static readonly DependencyProperty IsEventSourceVisibleProperty = DependencyProperty.Register("IsEventSourceVisible", typeof(bool), typeof(DataHubAlarmControl), new PropertyMetadata(true,
                                                                   new PropertyChangedCallback(IsEventSourceVisibleChanged)));

        private static void IsEventSourceVisibleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DataHubAlarmControl owner = sender as DataHubAlarmControl;
            owner.UpdateColumnVisibility(IsEventSourceVisibleProperty);
        }

        /// <summary>
        /// Message column switch for the event grid. It defaults to true like the other event
        /// flags.
        /// </summary>
        public bool IsEventMessageVisible
        {
            get { return (bool)GetValue(IsEventMessageVisibleProperty); }
            set { SetValue(IsEventMessageVisibleProperty, value); }
        }

        public static readonly DependencyProperty IsEventMessageVisibleProperty = DependencyProperty.Register("IsEventMessageVisible", typeof(bool), typeof(DataHubAlarmControl), new PropertyMetadata(true,
                                                                   new PropertyChangedCallback(IsEventMessageVisibleChanged)));

        private static void IsEventMessageVisibleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DataHubAlarmControl owner = sender as DataHubAlarmControl;
            owner.UpdateColumnVisibility(IsEventMessageVisibleProperty);
        }

        public bool IsEventAttributesVisible
        {
            get { return (bool)GetValue(IsEventAttributesVisibleProperty); }
            set { SetValue(IsEventAttributesVisibleProperty, value); }
        }

        public static readonly DependencyProperty IsEventAttributesVisibleProperty = DependencyProperty.Register("IsEventAttributesVisible", typeof(bool), typeof(DataHubAlarmControl), new PropertyMetadata(true,
                                                                   new PropertyChangedCallback(IsEventAttributesVisibleChanged)));

        private static void IsEventAttributesVisibleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DataHubAlarmControl owner = sender as DataHubAlarmControl;
            owner.UpdateColumnVisibility(IsEventAttributesVisibleProperty);
        }

        /// <summary>
        /// Defaults to false with no callback, like the alarm column selector flag.
        /// </summary>
        public static readonly DependencyProperty IsEventColumnSelectorVisibleProperty = DependencyProperty.Register("IsEventColumnSelectorVisible", typeof(bool), typeof(DataHubAlarmControl), null);
        public bool IsEventColumnSelectorVisible
        {
            get { return (bool)GetValue(IsEventColumnSelectorVisibleProperty); }
            set { SetValue(IsEventColumnSelectorVisibleProperty, value); }
        }
        #endregion

        #region Alaram and Event Panel Visibility Properties 
        /// <summary>
        /// One of the two panel flags. Together they decide AreBothPanelsVisible and the Grid row
        /// heights.
        /// </summary>
        public bool IsAlarmPanelVisible
        {
            get { return (bool)GetValue(IsAlarmPanelVisibleProperty); }
            set { SetValue(IsAlarmPanelVisibleProperty, value); }
        }

        public static readonly DependencyProperty IsAlarmPanelVisibleProperty = DependencyProperty.Register("IsAlarmPanelVisible", typeof(bool), typeof(DataHubAlarmControl), new PropertyMetadata(true,
                                                                   new PropertyChangedCallback(IsAlarmPanelVisibleChanged)));

        /// <summary>
        /// Recomputes AreBothPanelsVisible from both flags. When the result is false the layout is
        /// applied directly as well, so if the value has just turned false, the same layout is
        /// applied twice with the same outcome.
        /// </summary>
        private static void IsAlarmPanelVisibleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DataHubAlarmControl owner = sender as DataHubAlarmControl;
            owner.AreBothPanelsVisible = owner.IsAlarmPanelVisible && owner.IsEventPanelVisible;
            if (!owner.AreBothPanelsVisible) AreBothPanelsVisibleChanged(owner, e);
        }

        public bool IsEventPanelVisible
        {
            get { return (bool)GetValue(IsEventPanelVisibleProperty); }
            set { SetValue(IsEventPanelVisibleProperty, value); }
        }

        public static readonly DependencyProperty IsEventPanelVisibleProperty = DependencyProperty.Register("IsEventPanelVisible", typeof(bool), typeof(DataHubAlarmControl), new PropertyMetadata(true,
                                                           new PropertyChangedCallback(IsEventPanelVisibleChanged)));

        /// <summary>
        /// Mirrors IsAlarmPanelVisibleChanged, so the order in which the two flags change does not
        /// matter.
        /// </summary>
        private static void IsEventPanelVisibleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DataHubAlarmControl owner = sender as DataHubAlarmControl;
            owner.AreBothPanelsVisible = owner.IsAlarmPanelVisible && owner.IsEventPanelVisible;
            if (!owner.AreBothPanelsVisible) AreBothPanelsVisibleChanged(owner, e);
        }

        /// <summary>
        /// A derived value written by the two panel callbacks. It is true only when both panels are
        /// shown, and its default of true matches the two panel defaults.
        /// </summary>
        public bool AreBothPanelsVisible
        {
            get { return (bool)GetValue(AreBothPanelsVisibleProperty); }
            set { SetValue(AreBothPanelsVisibleProperty, value); }
        }

        public static readonly DependencyProperty AreBothPanelsVisibleProperty = DependencyProperty.Register("AreBothPanelsVisible", typeof(bool), typeof(DataHubAlarmControl), new PropertyMetadata(true,
                                                                   new PropertyChangedCallback(AreBothPanelsVisibleChanged)));

        /// <summary>
        /// This runs when the computed value changes, and the panel flags rerun it while it stays
        /// false, so switching from "alarm only" to "event only" applies the new layout.
        /// </summary>
        private static void AreBothPanelsVisibleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DataHubAlarmControl owner = sender as DataHubAlarmControl;
            // The layout works on the Grid that holds AlarmEventSplitter, using its first two row
            // definitions: row 0 goes with the alarm panel flag and row 1 with the event panel
            // flag.
            Grid bothGrid = owner.AlarmEventSplitter.Parent as Grid;

            // -1 means neither panel is shown, 0 means the alarm row and 1 means the event row. If
            // both are shown, 0 is chosen, but that branch is not used then.
            Int32 IsTopVisible = -1;
            if (owner.IsAlarmPanelVisible)
                IsTopVisible = 0;
            else if (owner.IsEventPanelVisible)
                IsTopVisible = 1;

            if (owner.AreBothPanelsVisible)
            {
                // Both panels get equal star shares, so they split the space evenly.
                bothGrid.RowDefinitions[0].Height = new GridLength(1, GridUnitType.Star);
                bothGrid.RowDefinitions[1].Height = new GridLength(1, GridUnitType.Star);
            }
            else if (IsTopVisible != -1)
            {
                // 1 - IsTopVisible selects the other row. For example, with the alarm panel hidden
                // and the event panel shown, IsTopVisible is 1, so row 1 takes all the space and
                // row 0 gets zero height. With both panels hidden, the rows keep their previous
                // heights.
                bothGrid.RowDefinitions[IsTopVisible].Height = new GridLength(1, GridUnitType.Star);
                bothGrid.RowDefinitions[1 - IsTopVisible].Height = new GridLength(0);
            }

        }

        #endregion

        #endregion

        /// <summary>
        /// The event limit given to the model, defaulting to 10. What the model does with it is up
        /// to the model.
        /// </summary>
        public int MaxEvents
        {
            get { return (int)GetValue(MaxEventsProperty); }
            set { SetValue(MaxEventsProperty, value); }
        }

        public static readonly DependencyProperty MaxEventsProperty = DependencyProperty.Register("MaxEvents", typeof(int), typeof(DataHubAlarmControl), new PropertyMetadata(10,
                                                                   new PropertyChangedCallback(MaxEventsChanged)));

        /// <summary>
        /// Forwards the new value only while a model exists; otherwise SetDomain passes it on when
        /// a model arrives.
        /// </summary>
        private static void MaxEventsChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            DataHubAlarmControl owner = sender as DataHubAlarmControl;
            if (owner.AlarmModel != null)
                owner.AlarmModel.MaxEvents = (int)e.NewValue;
        }

        /// <summary>
        /// The inclusive upper bound of the Low band in MapSeverityLevel, defaulting to 333.
        /// </summary>
        public int LowSeverityLimit
        {
            get { return (int)GetValue(LowSeverityLimitProperty); }
            set { SetValue(LowSeverityLimitProperty, value); }
        }

        public static readonly DependencyProperty LowSeverityLimitProperty = DependencyProperty.Register("LowSeverityLimit", typeof(int), typeof(DataHubAlarmControl), new PropertyMetadata(333));

        /// <summary>
        /// The inclusive upper bound of the Medium band, defaulting to 667. Anything above it is
        /// High.
        /// </summary>
        public int MediumSeverityLimit
        {
            get { return (int)GetValue(MediumSeverityLimitProperty); }
            set { SetValue(MediumSeverityLimitProperty, value); }
        }

        public static readonly DependencyProperty MediumSeverityLimitProperty = DependencyProperty.Register("MediumSeverityLimit", typeof(int), typeof(DataHubAlarmControl), new PropertyMetadata(667));

        /// <summary>
        /// Row brushes, one for each severity band and state. The Low brushes default to null,
        /// while Medium and High share the same defaults: red for active, green for inactive,
        /// yellow for acknowledged.
        /// </summary>
        public System.Windows.Media.Brush LowActiveBrush
        {
            get { return (System.Windows.Media.Brush)GetValue(LowActiveBrushProperty); }
            set { SetValue(LowActiveBrushProperty, value); }
        }

        /// <summary>
        /// With only a null callback given, the default value is null, so the Low brushes stay null
        /// until a value is set.
        /// </summary>
        public static readonly DependencyProperty LowActiveBrushProperty = DependencyProperty.Register("LowActiveBrush", typeof(System.Windows.Media.Brush), typeof(DataHubAlarmControl), new PropertyMetadata(
                                                                                                        (System.Windows.PropertyChangedCallback)null));

        public System.Windows.Media.Brush LowInactiveBrush
        {
            get { return (System.Windows.Media.Brush)GetValue(LowInactiveBrushProperty); }
            set { SetValue(LowInactiveBrushProperty, value); }
        }

        public static readonly DependencyProperty LowInactiveBrushProperty = DependencyProperty.Register("LowInactiveBrush", typeof(System.Windows.Media.Brush), typeof(DataHubAlarmControl), new PropertyMetadata(
                                                                                                          (System.Windows.PropertyChangedCallback)null));

        public System.Windows.Media.Brush LowAckedBrush
        {
            get { return (System.Windows.Media.Brush)GetValue(LowAckedBrushProperty); }
            set { SetValue(LowAckedBrushProperty, value); }
        }

        public static readonly DependencyProperty LowAckedBrushProperty = DependencyProperty.Register("LowAckedBrush", typeof(System.Windows.Media.Brush), typeof(DataHubAlarmControl), new PropertyMetadata(
                                                                                                        (System.Windows.PropertyChangedCallback)null));

        public System.Windows.Media.Brush MediumActiveBrush
        {
            get { return (System.Windows.Media.Brush)GetValue(MediumActiveBrushProperty); }
            set { SetValue(MediumActiveBrushProperty, value); }
        }

        /// <summary>
        /// A default value in metadata is one brush instance shared by every control that doesn't
        /// set its own. Changing that instance in place would affect all of them, so assign a new
        /// brush instead.
        /// </summary>
        public static readonly DependencyProperty MediumActiveBrushProperty = DependencyProperty.Register("MediumActiveBrush", typeof(System.Windows.Media.Brush), typeof(DataHubAlarmControl), new PropertyMetadata(
                                                                                                        new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red)));

        public System.Windows.Media.Brush MediumInactiveBrush
        {
            get { return (System.Windows.Media.Brush)GetValue(MediumInactiveBrushProperty); }
            set { SetValue(MediumInactiveBrushProperty, value); }
        }

        public static readonly DependencyProperty MediumInactiveBrushProperty = DependencyProperty.Register("MediumInactiveBrush", typeof(System.Windows.Media.Brush), typeof(DataHubAlarmControl), new PropertyMetadata(
                                                                                                          new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Green)));

        public System.Windows.Media.Brush MediumAckedBrush
        {
            get { return (System.Windows.Media.Brush)GetValue(MediumAckedBrushProperty); }
            set { SetValue(MediumAckedBrushProperty, value); }
        }

        public static readonly DependencyProperty MediumAckedBrushProperty = DependencyProperty.Register("MediumAckedBrush", typeof(System.Windows.Media.Brush), typeof(DataHubAlarmControl), new PropertyMetadata(
                                                                                                        new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Yellow)));

        public System.Windows.Media.Brush HighActiveBrush
        {
            get { return (System.Windows.Media.Brush)GetValue(HighActiveBrushProperty); }
            set { SetValue(HighActiveBrushProperty, value); }
        }

        public static readonly DependencyProperty HighActiveBrushProperty = DependencyProperty.Register("HighActiveBrush", typeof(System.Windows.Media.Brush), typeof(DataHubAlarmControl), new PropertyMetadata(
                                                                                                        new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Red)));

        public System.Windows.Media.Brush HighInactiveBrush
        {
            get { return (System.Windows.Media.Brush)GetValue(HighInactiveBrushProperty); }
            set { SetValue(HighInactiveBrushProperty, value); }
        }

        public static readonly DependencyProperty HighInactiveBrushProperty = DependencyProperty.Register("HighInactiveBrush", typeof(System.Windows.Media.Brush), typeof(DataHubAlarmControl), new PropertyMetadata(
                                                                                                          new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Green)));

        public System.Windows.Media.Brush HighAckedBrush
        {
            get { return (System.Windows.Media.Brush)GetValue(HighAckedBrushProperty); }
            set { SetValue(HighAckedBrushProperty, value); }
        }

        public static readonly DependencyProperty HighAckedBrushProperty = DependencyProperty.Register("HighAckedBrush", typeof(System.Windows.Media.Brush), typeof(DataHubAlarmControl), new PropertyMetadata(
                                                                                                        new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Yellow)));


        /// <summary>
        /// Acknowledges everything only on a change to true. Changed callbacks fire only when the
        /// value actually changes, so it must be set back to false before another true can trigger
        /// again.
        /// </summary>
        public bool TriggerAckAll
        {
            get { return (Boolean)GetValue(TriggerAckAllProperty); }
            set { SetValue(TriggerAckAllProperty, value); }
        }

        public static readonly DependencyProperty TriggerAckAllProperty = DependencyProperty.Register("TriggerAckAll", typeof(Boolean), typeof(DataHubAlarmControl), new PropertyMetadata(false,
                                                                    new PropertyChangedCallback(TriggerAckAllChanged)));
        /// <summary>
        /// A change to false does nothing. A change to true goes through AcknowledgeAll, so
        /// AckAllRequiresConfirmation still decides whether the dialog appears.
        /// </summary>
        private static void TriggerAckAllChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if ((Boolean)e.NewValue)
            {
                DataHubAlarmControl owner = sender as DataHubAlarmControl;
                owner.AcknowledgeAll();
            }
        }

        /// <summary>
        /// No metadata, so the default is false and single acknowledgements happen without a dialog
        /// unless this is set.
        /// </summary>
        public static readonly DependencyProperty AckRequiresConfirmationProperty = DependencyProperty.Register("AckRequiresConfirmation", typeof(Boolean), typeof(DataHubAlarmControl), null);
        public Boolean AckRequiresConfirmation
        {
            get { return (Boolean)GetValue(AckRequiresConfirmationProperty); }
            set { SetValue(AckRequiresConfirmationProperty, value); }
        }

        /// <summary>
        /// Defaults to false as well, so acknowledge-all runs at once unless this is set.
        /// </summary>
        public static readonly DependencyProperty AckAllRequiresConfirmationProperty = DependencyProperty.Register("AckAllRequiresConfirmation", typeof(Boolean), typeof(DataHubAlarmControl), null);
        public Boolean AckAllRequiresConfirmation
        {
            get { return (Boolean)GetValue(AckAllRequiresConfirmationProperty); }
            set { SetValue(AckAllRequiresConfirmationProperty, value); }
        } 

        /// <summary>
        /// Defaults to "Remote", the same fallback the acknowledge methods use for null, so the
        /// name sent with an acknowledgement is never null.
        /// </summary>
        public static readonly DependencyProperty UsernameProperty = DependencyProperty.Register("Username", typeof(String), typeof(DataHubAlarmControl), new PropertyMetadata("Remote"));
        public String Username
        {
            get { return (String)GetValue(UsernameProperty); }
            set { SetValue(UsernameProperty, value); }
        }
        #endregion        
    }
}
