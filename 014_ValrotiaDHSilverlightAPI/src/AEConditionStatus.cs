/*
 * Holds a snapshot of a condition's state flags and severity as bindable dependency properties,
 * together with a plain reference back to the condition the snapshot was taken from.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Valrotia.DHSilverlightAPI
{
    public class AEConditionStatus : DependencyObject
    {
        public static readonly DependencyProperty StateProperty = DependencyProperty.Register("State", typeof(AEStateFlags), typeof(AEConditionStatus), null);

        public static readonly DependencyProperty SeverityProperty = DependencyProperty.Register("Severity", typeof(int), typeof(AEConditionStatus), null);

        /// <summary>
        /// Plain field, not a dependency property, so assigning it raises no property-change
        /// notification.
        /// </summary>
        public AEViewCondition Condition;

        public AEStateFlags State
        {
            get { return (AEStateFlags)GetValue(StateProperty); }
            set { SetValue(StateProperty, value); }
        }

        public int Severity
        {
            get { return (int)GetValue(SeverityProperty); }
            set { SetValue(SeverityProperty, value); }
        }
    }
}
