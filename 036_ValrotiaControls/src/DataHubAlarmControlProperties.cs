/*
 * Declares the control's public settings as dependency properties: column visibility flags for the
 * alarm and event grids, panel visibility, the event limit, severity limits, status brushes,
 * acknowledgement options and the user name. Each column flag's changed callback passes its own
 * property key to UpdateColumnVisibility, which finds the matching column through the maps filled
 * in the constructor. The two panel flags together set AreBothPanelsVisible, whose callback
 * resizes the rows of the grid that holds the splitter. MaxEvents is copied into the current alarm
 * model, and TriggerAckAll starts acknowledge-all when it changes to true.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Valrotia.DHWebViewNetAPI;


namespace Valrotia.Controls
{
    public partial class DataHubAlarmControl : UserControl
    {
        // Column Visibility Properties
        public static readonly DependencyProperty IsAlarmAckVisibleProperty = DependencyProperty.Register("IsAlarmAckVisible", typeof(bool), typeof(DataHubAlarmControl), new PropertyMetadata(true, IsAlarmAckVisibleChanged));
        public static readonly DependencyProperty IsAlarmTimestampVisibleProperty = DependencyProperty.Register("IsAlarmTimestampVisible", typeof(bool), typeof(DataHubAlarmControl), new PropertyMetadata(true, IsAlarmTimestampVisibleChanged));
        public static readonly DependencyProperty IsAlarmSeverityVisibleProperty = DependencyProperty.Register("IsAlarmSeverityVisible", typeof(bool), typeof(DataHubAlarmControl), new PropertyMetadata(true, IsAlarmSeverityVisibleChanged));
        public static readonly DependencyProperty IsAlarmCategoryVisibleProperty = DependencyProperty.Register("IsAlarmCategoryVisible", typeof(bool), typeof(DataHubAlarmControl), new PropertyMetadata(true, IsAlarmCategoryVisibleChanged));
        public static readonly DependencyProperty IsAlarmTypeVisibleProperty = DependencyProperty.Register("IsAlarmTypeVisible", typeof(bool), typeof(DataHubAlarmControl), new PropertyMetadata(true, IsAlarmTypeVisibleChanged));
        public static readonly DependencyProperty IsAlarmSourceVisibleProperty = DependencyProperty.Register("IsAlarmSourceVisible", typeof(bool), typeof(DataHubAlarmControl), new PropertyMetadata(true, IsAlarmSourceVisibleChanged));
        public static readonly DependencyProperty IsAlarmMessageVisibleProperty = DependencyProperty.Register("IsAlarmMessageVisible", typeof(bool), typeof(DataHubAlarmControl), new PropertyMetadata(true, IsAlarmMessageVisibleChanged));
        public static readonly DependencyProperty IsAlarmConditionVisibleProperty = DependencyProperty.Register("IsAlarmConditionVisible", typeof(bool), typeof(DataHubAlarmControl), new PropertyMetadata(true, IsAlarmConditionVisibleChanged));
        public static readonly DependencyProperty IsAlarmSubconditionVisibleProperty = DependencyProperty.Register("IsAlarmSubconditionVisible", typeof(bool), typeof(DataHubAlarmControl), new PropertyMetadata(true, IsAlarmSubconditionVisibleChanged));
        public static readonly DependencyProperty IsAlarmActorVisibleProperty = DependencyProperty.Register("IsAlarmActorVisible", typeof(bool), typeof(DataHubAlarmControl), new PropertyMetadata(true, IsAlarmActorVisibleChanged));
        public static readonly DependencyProperty IsAlarmStateVisibleProperty = DependencyProperty.Register("IsAlarmStateVisible", typeof(bool), typeof(DataHubAlarmControl), new PropertyMetadata(true, IsAlarmStateVisibleChanged));
        public static readonly DependencyProperty IsAlarmAttributesVisibleProperty = DependencyProperty.Register("IsAlarmAttributesVisible", typeof(bool), typeof(DataHubAlarmControl), new PropertyMetadata(true, IsAlarmAttributesVisibleChanged));
        /// <summary>
        /// Registered without metadata, so it defaults to false and has no changed callback;
        /// changing it touches no column directly.
        /// </summary>
        public static readonly DependencyProperty IsAlarmColumnSelectorVisibleProperty = DependencyProperty.Register("IsAlarmColumnSelectorVisible", typeof(bool), typeof(DataHubAlarmControl));

        public static readonly DependencyProperty IsEventTimestampVisibleProperty = DependencyProperty.Register("IsEventTimestampVisible", typeof(bool), typeof(DataHubAlarmControl), new PropertyMetadata(true, IsEventTimestampVisibleChanged));
        public static readonly DependencyProperty IsEventSeverityVisibleProperty = DependencyProperty.Register("IsEventSeverityVisible", typeof(bool), typeof(DataHubAlarmControl), new PropertyMetadata(true, IsEventSeverityVisibleChanged));
        public static readonly DependencyProperty IsEventCategoryVisibleProperty = DependencyProperty.Register("IsEventCategoryVisible", typeof(bool), typeof(DataHubAlarmControl), new PropertyMetadata(true, IsEventCategoryVisibleChanged));
        public static readonly DependencyProperty IsEventTypeVisibleProperty = DependencyProperty.Register("IsEventTypeVisible", typeof(bool), typeof(DataHubAlarmControl), new PropertyMetadata(true, IsEventTypeVisibleChanged));
        public static readonly DependencyProperty IsEventSourceVisibleProperty = DependencyProperty.Register("IsEventSourceVisible", typeof(bool), typeof(DataHubAlarmControl), new PropertyMetadata(true, IsEventSourceVisibleChanged));
        public static readonly DependencyProperty IsEventMessageVisibleProperty = DependencyProperty.Register("IsEventMessageVisible", typeof(bool), typeof(DataHubAlarmControl), new PropertyMetadata(true, IsEventMessageVisibleChanged));
        public static readonly DependencyProperty IsEventAttributesVisibleProperty = DependencyProperty.Register("IsEventAttributesVisible", typeof(bool), typeof(DataHubAlarmControl), new PropertyMetadata(true, IsEventAttributesVisibleChanged));
        /// <summary>
        /// Like the alarm selector flag, this defaults to false and has no callback.
        /// </summary>
        public static readonly DependencyProperty IsEventColumnSelectorVisibleProperty = DependencyProperty.Register("IsEventColumnSelectorVisible", typeof(bool), typeof(DataHubAlarmControl));


        public bool IsAlarmAckVisible { get { return (bool)GetValue(IsAlarmAckVisibleProperty); } set { SetValue(IsAlarmAckVisibleProperty, value); } }
        /// <summary>
        /// Each pair below has the same shape: a CLR wrapper, and a static callback that casts the
        /// sender and passes its own property key. UpdateColumnVisibility maps that key to a name,
        /// "AlarmAck" here, and then to a column.
        /// </summary>
        private static void IsAlarmAckVisibleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e) { ((sender as DataHubAlarmControl)).UpdateColumnVisibility(IsAlarmAckVisibleProperty); }

        public bool IsAlarmTimestampVisible { get { return (bool)GetValue(IsAlarmTimestampVisibleProperty); } set { SetValue(IsAlarmTimestampVisibleProperty, value); } }
        private static void IsAlarmTimestampVisibleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e) { ((sender as DataHubAlarmControl)).UpdateColumnVisibility(IsAlarmTimestampVisibleProperty); }

        public bool IsAlarmSeverityVisible { get { return (bool)GetValue(IsAlarmSeverityVisibleProperty); } set { SetValue(IsAlarmSeverityVisibleProperty, value); } }
        private static void IsAlarmSeverityVisibleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e) { ((sender as DataHubAlarmControl)).UpdateColumnVisibility(IsAlarmSeverityVisibleProperty); }

        public bool IsAlarmCategoryVisible { get { return (bool)GetValue(IsAlarmCategoryVisibleProperty); } set { SetValue(IsAlarmCategoryVisibleProperty, value); } }
        private static void IsAlarmCategoryVisibleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e) { ((sender as DataHubAlarmControl)).UpdateColumnVisibility(IsAlarmCategoryVisibleProperty); }

        public bool IsAlarmTypeVisible { get { return (bool)GetValue(IsAlarmTypeVisibleProperty); } set { SetValue(IsAlarmTypeVisibleProperty, value); } }
        private static void IsAlarmTypeVisibleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e) { ((sender as DataHubAlarmControl)).UpdateColumnVisibility(IsAlarmTypeVisibleProperty); }

        public bool IsAlarmSourceVisible { get { return (bool)GetValue(IsAlarmSourceVisibleProperty); } set { SetValue(IsAlarmSourceVisibleProperty, value); } }
        private static void IsAlarmSourceVisibleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e) { ((sender as DataHubAlarmControl)).UpdateColumnVisibility(IsAlarmSourceVisibleProperty); }

        public bool IsAlarmMessageVisible { get { return (bool)GetValue(IsAlarmMessageVisibleProperty); } set { SetValue(IsAlarmMessageVisibleProperty, value); } }
        private static void IsAlarmMessageVisibleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e) { ((sender as DataHubAlarmControl)).UpdateColumnVisibility(IsAlarmMessageVisibleProperty); }

        public bool IsAlarmConditionVisible { get { return (bool)GetValue(IsAlarmConditionVisibleProperty); } set { SetValue(IsAlarmConditionVisibleProperty, value); } }
        private static void IsAlarmConditionVisibleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e) { ((sender as DataHubAlarmControl)).UpdateColumnVisibility(IsAlarmConditionVisibleProperty); }

        public bool IsAlarmSubconditionVisible { get { return (bool)GetValue(IsAlarmSubconditionVisibleProperty); } set { SetValue(IsAlarmSubconditionVisibleProperty, value); } }
        private static void IsAlarmSubconditionVisibleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e) { ((sender as DataHubAlarmControl)).UpdateColumnVisibility(IsAlarmSubconditionVisibleProperty); }

        public bool IsAlarmActorVisible { get { return (bool)GetValue(IsAlarmActorVisibleProperty); } set { SetValue(IsAlarmActorVisibleProperty, value); } }
        private static void IsAlarmActorVisibleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e) { ((sender as DataHubAlarmControl)).UpdateColumnVisibility(IsAlarmActorVisibleProperty); }

        public bool IsAlarmStateVisible { get { return (bool)GetValue(IsAlarmStateVisibleProperty); } set { SetValue(IsAlarmStateVisibleProperty, value); } }
        private static void IsAlarmStateVisibleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e) { ((sender as DataHubAlarmControl)).UpdateColumnVisibility(IsAlarmStateVisibleProperty); }

        public bool IsAlarmAttributesVisible { get { return (bool)GetValue(IsAlarmAttributesVisibleProperty); } set { SetValue(IsAlarmAttributesVisibleProperty, value); } }
        private static void IsAlarmAttributesVisibleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e) { ((sender as DataHubAlarmControl)).UpdateColumnVisibility(IsAlarmAttributesVisibleProperty); }
        /// <summary>
        /// Wrapper for the alarm selector flag; setting it changes no column.
        /// </summary>
        public bool IsAlarmColumnSelectorVisible { get { return (bool)GetValue(IsAlarmColumnSelectorVisibleProperty); } set { SetValue(IsAlarmColumnSelectorVisibleProperty, value); } }



        /// <summary>
        /// The event flags work like the alarm ones. Their names ("EventTimestamp" and the rest)
        /// have to match Col values on DGEvents columns for any column to change.
        /// </summary>
        public bool IsEventTimestampVisible { get { return (bool)GetValue(IsEventTimestampVisibleProperty); } set { SetValue(IsEventTimestampVisibleProperty, value); } }
        private static void IsEventTimestampVisibleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e) { ((sender as DataHubAlarmControl)).UpdateColumnVisibility(IsEventTimestampVisibleProperty); }

        public bool IsEventSeverityVisible { get { return (bool)GetValue(IsEventSeverityVisibleProperty); } set { SetValue(IsEventSeverityVisibleProperty, value); } }
        private static void IsEventSeverityVisibleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e) { ((sender as DataHubAlarmControl)).UpdateColumnVisibility(IsEventSeverityVisibleProperty); }

        public bool IsEventCategoryVisible { get { return (bool)GetValue(IsEventCategoryVisibleProperty); } set { SetValue(IsEventCategoryVisibleProperty, value); } }
        private static void IsEventCategoryVisibleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e) { ((sender as DataHubAlarmControl)).UpdateColumnVisibility(IsEventCategoryVisibleProperty); }

        public bool IsEventTypeVisible { get { return (bool)GetValue(IsEventTypeVisibleProperty); } set { SetValue(IsEventTypeVisibleProperty, value); } }
        private static void IsEventTypeVisibleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e) { ((sender as DataHubAlarmControl)).UpdateColumnVisibility(IsEventTypeVisibleProperty); }

        public bool IsEventSourceVisible { get { return (bool)GetValue(IsEventSourceVisibleProperty); } set { SetValue(IsEventSourceVisibleProperty, value); } }
        private static void IsEventSourceVisibleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e) { ((sender as DataHubAlarmControl)).UpdateColumnVisibility(IsEventSourceVisibleProperty); }

        public bool IsEventMessageVisible { get { return (bool)GetValue(IsEventMessageVisibleProperty); } set { SetValue(IsEventMessageVisibleProperty, value); } }
        private static void IsEventMessageVisibleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e) { ((sender as DataHubAlarmControl)).UpdateColumnVisibility(IsEventMessageVisibleProperty); }

        public bool IsEventAttributesVisible { get { return (bool)GetValue(IsEventAttributesVisibleProperty); } set { SetValue(IsEventAttributesVisibleProperty, value); } }
        private static void IsEventAttributesVisibleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e) { ((sender as DataHubAlarmControl)).UpdateColumnVisibility(IsEventAttributesVisibleProperty); }

        public bool IsEventColumnSelectorVisible { get { return (bool)GetValue(IsEventColumnSelectorVisibleProperty); } set { SetValue(IsEventColumnSelectorVisibleProperty, value); } }


        // Panel Visibility Properties
        public static readonly DependencyProperty IsAlarmPanelVisibleProperty = DependencyProperty.Register("IsAlarmPanelVisible", typeof(bool), typeof(DataHubAlarmControl), new PropertyMetadata(true, IsAlarmPanelVisibleChanged));
        /// <summary>
        /// Both panel flags default to true, which matches the default of true for
        /// AreBothPanelsVisible.
        /// </summary>
        public bool IsAlarmPanelVisible
        {
            get
            {
                return (bool)GetValue(IsAlarmPanelVisibleProperty);
            }
            set
            {
                SetValue(IsAlarmPanelVisibleProperty, value);
            }
        }

        /// <summary>
        /// Recomputes AreBothPanelsVisible. When the result is false, the callback is also called
        /// directly, because a property that is already false raises no change event, and the rows
        /// would otherwise never move to the other panel. For example, with the event panel hidden,
        /// row 0 is star and row 1 is zero. Hiding the alarm panel as well gives active -1, so no
        /// row changes. Showing the event panel then gives active 1, so row 1 becomes star and row
        /// 0 becomes zero.
        /// </summary>
        private static void IsAlarmPanelVisibleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var ctrl = sender as DataHubAlarmControl;
            ctrl.AreBothPanelsVisible = (ctrl.IsAlarmPanelVisible && ctrl.IsEventPanelVisible);
            if (!ctrl.AreBothPanelsVisible) AreBothPanelsVisibleChanged(ctrl, new DependencyPropertyChangedEventArgs(AreBothPanelsVisibleProperty, false, false));
        }

        public static readonly DependencyProperty IsEventPanelVisibleProperty = DependencyProperty.Register("IsEventPanelVisible", typeof(bool), typeof(DataHubAlarmControl), new PropertyMetadata(true, IsEventPanelVisibleChanged));
        public bool IsEventPanelVisible
        {
            get
            {
                return (bool)GetValue(IsEventPanelVisibleProperty);
            }
            set
            {
                SetValue(IsEventPanelVisibleProperty, value);
            }
        }

        /// <summary>
        /// Same logic as the alarm panel callback, so a change to either flag can trigger the
        /// re-layout.
        /// </summary>
        private static void IsEventPanelVisibleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var ctrl = sender as DataHubAlarmControl;
            ctrl.AreBothPanelsVisible = (ctrl.IsAlarmPanelVisible && ctrl.IsEventPanelVisible);
            if (!ctrl.AreBothPanelsVisible) AreBothPanelsVisibleChanged(ctrl, new DependencyPropertyChangedEventArgs(AreBothPanelsVisibleProperty, false, false));
        }

        public static readonly DependencyProperty AreBothPanelsVisibleProperty = DependencyProperty.Register("AreBothPanelsVisible", typeof(bool), typeof(DataHubAlarmControl), new PropertyMetadata(true, AreBothPanelsVisibleChanged));
        /// <summary>
        /// A value derived from the two panel callbacks. Setting it directly also runs the layout
        /// callback.
        /// </summary>
        public bool AreBothPanelsVisible
        {
            get
            {
                return (bool)GetValue(AreBothPanelsVisibleProperty);
            }
            set
            {
                SetValue(AreBothPanelsVisibleProperty, value);
            }
        }

        /// <summary>
        /// Expects the splitter to sit in a Grid whose row 0 holds the alarm panel and row 1 the
        /// event panel. True splits the two rows equally, which discards any height set by dragging
        /// the splitter. False gives the whole height to the visible panel, preferring the alarm
        /// panel if both flags are set. With neither panel visible, the rows keep their heights.
        /// </summary>
        private static void AreBothPanelsVisibleChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var ctrl = sender as DataHubAlarmControl;
            var grid = ctrl.AlarmEventSplitter.Parent as Grid;
            var active = -1;
            if (ctrl.IsAlarmPanelVisible) active = 0;
            else if (ctrl.IsEventPanelVisible) active = 1;
            
            // Reads NewValue rather than the property, which is why the direct calls above pass
            // false explicitly.
            if ((bool)e.NewValue)
            {
                grid.RowDefinitions[0].Height = new GridLength(1.0, GridUnitType.Star);
                grid.RowDefinitions[1].Height = new GridLength(1.0, GridUnitType.Star);
            }
            else
            {
                if (active != -1)
                {
                    grid.RowDefinitions[active].Height = new GridLength(1.0, GridUnitType.Star);
                    // 1 - active picks the other row: an active of 0 gives row 1, and an active of
                    // 1 gives row 0.
                    grid.RowDefinitions[1 - active].Height = new GridLength(0);
                }
            }
        }

        // Other properties
        public static readonly DependencyProperty MaxEventsProperty = DependencyProperty.Register("MaxEvents", typeof(int), typeof(DataHubAlarmControl), new PropertyMetadata(10, MaxEventsChanged));
        /// <summary>
        /// Defaults to 10. SetDomain also copies it into each newly resolved model, so a value set
        /// before load or during a domain switch still reaches the model.
        /// </summary>
        public int MaxEvents { get { return (int)GetValue(MaxEventsProperty); } set { SetValue(MaxEventsProperty, value); } }
        /// <summary>
        /// Updates only the current model. With no model attached, the value waits for SetDomain to
        /// pass it on.
        /// </summary>
        private static void MaxEventsChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var ctrl = sender as DataHubAlarmControl;
            if (ctrl.AlarmModel != null)
            {
                ctrl.AlarmModel.MaxEvents = (int)e.NewValue;
            }
        }

        /// <summary>
        /// The inclusive upper limits used by MapSeverityLevel. The defaults make Low cover values
        /// up to 333, Medium 334 to 667, and High anything above 667.
        /// </summary>
        public static readonly DependencyProperty LowSeverityLimitProperty = DependencyProperty.Register("LowSeverityLimit", typeof(int), typeof(DataHubAlarmControl), new PropertyMetadata(333));
        public static readonly DependencyProperty MediumSeverityLimitProperty = DependencyProperty.Register("MediumSeverityLimit", typeof(int), typeof(DataHubAlarmControl), new PropertyMetadata(667));

        public int LowSeverityLimit { get { return (int)GetValue(LowSeverityLimitProperty); } set { SetValue(LowSeverityLimitProperty, value); } }
        public int MediumSeverityLimit { get { return (int)GetValue(MediumSeverityLimitProperty); } set { SetValue(MediumSeverityLimitProperty, value); } }

        /// <summary>
        /// The Low brushes default to null. The Medium and High brushes default to red for active,
        /// green for inactive and yellow for acknowledged.
        /// </summary>
        public static readonly DependencyProperty LowActiveBrushProperty = DependencyProperty.Register("LowActiveBrush", typeof(Brush), typeof(DataHubAlarmControl), new PropertyMetadata(null));
        public static readonly DependencyProperty LowInactiveBrushProperty = DependencyProperty.Register("LowInactiveBrush", typeof(Brush), typeof(DataHubAlarmControl), new PropertyMetadata(null));
        public static readonly DependencyProperty LowAckedBrushProperty = DependencyProperty.Register("LowAckedBrush", typeof(Brush), typeof(DataHubAlarmControl), new PropertyMetadata(null));
        public Brush LowActiveBrush { get { return (Brush)GetValue(LowActiveBrushProperty); } set { SetValue(LowActiveBrushProperty, value); } }
        public Brush LowInactiveBrush { get { return (Brush)GetValue(LowInactiveBrushProperty); } set { SetValue(LowInactiveBrushProperty, value); } }
        public Brush LowAckedBrush { get { return (Brush)GetValue(LowAckedBrushProperty); } set { SetValue(LowAckedBrushProperty, value); } }

        /// <summary>
        /// Default brush instances in metadata are created once and shared by every control that
        /// does not set its own brush.
        /// </summary>
        public static readonly DependencyProperty MediumActiveBrushProperty = DependencyProperty.Register("MediumActiveBrush", typeof(Brush), typeof(DataHubAlarmControl), new PropertyMetadata(new SolidColorBrush(Colors.Red)));
        public static readonly DependencyProperty MediumInactiveBrushProperty = DependencyProperty.Register("MediumInactiveBrush", typeof(Brush), typeof(DataHubAlarmControl), new PropertyMetadata(new SolidColorBrush(Colors.Green)));
        public static readonly DependencyProperty MediumAckedBrushProperty = DependencyProperty.Register("MediumAckedBrush", typeof(Brush), typeof(DataHubAlarmControl), new PropertyMetadata(new SolidColorBrush(Colors.Yellow)));
        public Brush MediumActiveBrush { get { return (Brush)GetValue(MediumActiveBrushProperty); } set { SetValue(MediumActiveBrushProperty, value); } }
        public Brush MediumInactiveBrush { get { return (Brush)GetValue(MediumInactiveBrushProperty); } set { SetValue(MediumInactiveBrushProperty, value); } }
        public Brush MediumAckedBrush { get { return (Brush)GetValue(MediumAckedBrushProperty); } set { SetValue(MediumAckedBrushProperty, value); } }

        public static readonly DependencyProperty HighActiveBrushProperty = DependencyProperty.Register("HighActiveBrush", typeof(Brush), typeof(DataHubAlarmControl), new PropertyMetadata(new SolidColorBrush(Colors.Red)));
        public static readonly DependencyProperty HighInactiveBrushProperty = DependencyProperty.Register("HighInactiveBrush", typeof(Brush), typeof(DataHubAlarmControl), new PropertyMetadata(new SolidColorBrush(Colors.Green)));
        public static readonly DependencyProperty HighAckedBrushProperty = DependencyProperty.Register("HighAckedBrush", typeof(Brush), typeof(DataHubAlarmControl), new PropertyMetadata(new SolidColorBrush(Colors.Yellow)));
        public Brush HighActiveBrush { get { return (Brush)GetValue(HighActiveBrushProperty); } set { SetValue(HighActiveBrushProperty, value); } }
        public Brush HighInactiveBrush { get { return (Brush)GetValue(HighInactiveBrushProperty); } set { SetValue(HighInactiveBrushProperty, value); } }
        public Brush HighAckedBrush { get { return (Brush)GetValue(HighAckedBrushProperty); } set { SetValue(HighAckedBrushProperty, value); } }

        /// <summary>
        /// Acts only on a change to true. To acknowledge all a second time it has to be set back to
        /// false first, since setting true twice raises no second change.
        /// </summary>
        public static readonly DependencyProperty TriggerAckAllProperty = DependencyProperty.Register("TriggerAckAll", typeof(bool), typeof(DataHubAlarmControl), new PropertyMetadata(false, TriggerAckAllChanged));

        public bool TriggerAckAll
        {
            get { return (bool)GetValue(TriggerAckAllProperty); }
            set { SetValue(TriggerAckAllProperty, value); }
        }

        /// <summary>
        /// Goes through AcknowledgeAll, so AckAllRequiresConfirmation still decides whether the
        /// confirmation dialog appears.
        /// </summary>
        private static void TriggerAckAllChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            bool flag = (bool)e.NewValue;
            if (flag == true)
            {
                (sender as DataHubAlarmControl).AcknowledgeAll();
            }
        }

        /// <summary>
        /// Both default to false, so acknowledgements happen at once unless a confirmation flag is
        /// set.
        /// </summary>
        public static readonly DependencyProperty AckRequiresConfirmationProperty = DependencyProperty.Register("AckRequiresConfirmation", typeof(bool), typeof(DataHubAlarmControl));
        public static readonly DependencyProperty AckAllRequiresConfirmationProperty = DependencyProperty.Register("AckAllRequiresConfirmation", typeof(bool), typeof(DataHubAlarmControl));

        public bool AckRequiresConfirmation { get { return (bool)GetValue(AckRequiresConfirmationProperty); } set { SetValue(AckRequiresConfirmationProperty, value); } }
        public bool AckAllRequiresConfirmation { get { return (bool)GetValue(AckAllRequiresConfirmationProperty); } set { SetValue(AckAllRequiresConfirmationProperty, value); } }


        /// <summary>
        /// Defaults to "Remote", and the acknowledge methods also report an explicit null as
        /// "Remote".
        /// </summary>
        public static readonly DependencyProperty UsernameProperty = DependencyProperty.Register("Username", typeof(string), typeof(DataHubAlarmControl), new PropertyMetadata("Remote"));

        /// <summary>
        /// The username associated with any Acknowledgement of Alarms from the control. Defaults to "Remote".
        /// </summary>
        public string Username { get { return (string)GetValue(UsernameProperty); } set { SetValue(UsernameProperty, value); } }
    }
}
