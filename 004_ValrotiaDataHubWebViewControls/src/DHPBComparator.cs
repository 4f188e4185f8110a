/*
 * Compares the two inherited inputs, Input1 and Input2, within a tolerance and exposes the outcome
 * as six boolean dependency properties that can be bound to. Tolerance is the only configuration
 * value here. Changing it goes through ConfigInput_Changed into UpdateOutputValues, which asks
 * DHPBRules.Compare for all six results at once and writes back only those that differ. The six
 * result properties have no change callback, so writing them never triggers another recompute.
 * OnApplyTemplate only sets this control's icon once the base template work is done.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Valrotia.DataHubWebView.Controls
{
    public class DHPBComparator : DHPBBase
    {
        /// <summary>
        /// Defaults to 0.001. WPF does not call the change callback for a default value, so
        /// registration alone recomputes nothing; only a later change to Tolerance triggers a
        /// recompute through this path.
        /// </summary>
        public static readonly DependencyProperty ToleranceProperty = DependencyProperty.Register("Tolerance", typeof(double), typeof(DHPBComparator), new PropertyMetadata(0.001, ConfigInput_Changed));

        /// <summary>
        /// The result properties are registered with null metadata. They default to false and have
        /// no callback, so they stay false until UpdateOutputValues writes them, and setting one
        /// from outside recomputes nothing.
        /// </summary>
        public static readonly DependencyProperty IsGreaterThanProperty = DependencyProperty.Register("IsGreaterThan", typeof(bool), typeof(DHPBComparator), null);

        public static readonly DependencyProperty IsGreaterThanOrEqualToProperty = DependencyProperty.Register("IsGreaterThanOrEqualTo", typeof(bool), typeof(DHPBComparator), null);

        public static readonly DependencyProperty IsLessThanProperty = DependencyProperty.Register("IsLessThan", typeof(bool), typeof(DHPBComparator), null);

        public static readonly DependencyProperty IsLessThanOrEqualToProperty = DependencyProperty.Register("IsLessThanOrEqualTo", typeof(bool), typeof(DHPBComparator), null);

        public static readonly DependencyProperty IsEqualToProperty = DependencyProperty.Register("IsEqualTo", typeof(bool), typeof(DHPBComparator), null);

        public static readonly DependencyProperty IsNotEqualToProperty = DependencyProperty.Register("IsNotEqualTo", typeof(bool), typeof(DHPBComparator), null);

        public DHPBComparator()
            : base()
        {
        }

        public double Tolerance
        {
            get
            {
                return (double)this.GetValue(ToleranceProperty);
            }
            set
            {
                this.SetValue(ToleranceProperty, value);
            }
        }

        public bool IsGreaterThan
        {
            get
            {
                return (bool)this.GetValue(IsGreaterThanProperty);
            }
            set
            {
                this.SetValue(IsGreaterThanProperty, value);
            }
        }

        public bool IsGreaterThanOrEqualTo
        {
            get
            {
                return (bool)this.GetValue(IsGreaterThanOrEqualToProperty);
            }
            set
            {
                this.SetValue(IsGreaterThanOrEqualToProperty, value);
            }
        }

        public bool IsLessThan
        {
            get
            {
                return (bool)this.GetValue(IsLessThanProperty);
            }
            set
            {
                this.SetValue(IsLessThanProperty, value);
            }
        }

        public bool IsLessThanOrEqualTo
        {
            get
            {
                return (bool)this.GetValue(IsLessThanOrEqualToProperty);
            }
            set
            {
                this.SetValue(IsLessThanOrEqualToProperty, value);
            }
        }

        public bool IsEqualTo
        {
            get
            {
                return (bool)this.GetValue(IsEqualToProperty);
            }
            set
            {
                this.SetValue(IsEqualToProperty, value);
            }
        }

        public bool IsNotEqualTo
        {
            get
            {
                return (bool)this.GetValue(IsNotEqualToProperty);
            }
            set
            {
                this.SetValue(IsNotEqualToProperty, value);
            }
        }

        /// <summary>
        /// Only Tolerance's registration points at this callback, so the sender is always a
        /// DHPBComparator (or a subclass) and the cast succeeds.
        /// </summary>
        private static void ConfigInput_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            (sender as DHPBComparator).UpdateOutputValues();
        }

        /// <summary>
        /// The base template step runs first, and PART_ControlImage is then given the icon looked
        /// up under the key PBComparator.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Update the Image
            this.PART_ControlImage.Source = ImageHelper.CreateBitmapImage(this.PART_ControlImage, GetIconUri("PBComparator"));
        }

        /// <summary>
        /// Gets all six relations in one call to DHPBRules.Compare, using the current Input1,
        /// Input2 and Tolerance, and then copies each one into its dependency property.
        /// </summary>
        protected override void UpdateOutputValues()
        {
            bool isEqualTo, isNotEqualTo, isGreaterThan, isGreaterThanOrEqualTo, isLessThan, isLessThanOrEqualTo;
            DHPBRules.Compare(Input1, Input2, Tolerance, out isEqualTo, out isNotEqualTo, out isGreaterThan, out isGreaterThanOrEqualTo, out isLessThan, out isLessThanOrEqualTo);

            // Each write is guarded by an inequality check. A property that already holds the
            // computed value gets no SetValue at all, so it keeps its current value source, for
            // example its registered default.
            if (IsEqualTo != isEqualTo)
            {
                IsEqualTo = isEqualTo;
            }

            if (IsNotEqualTo != isNotEqualTo)
            {
                IsNotEqualTo = isNotEqualTo;
            }

            if (IsGreaterThan != isGreaterThan)
            {
                IsGreaterThan = isGreaterThan;
            }

            if(IsGreaterThanOrEqualTo != isGreaterThanOrEqualTo)
            {
                IsGreaterThanOrEqualTo = isGreaterThanOrEqualTo;
            }

            if (IsLessThan != isLessThan)
            {
                IsLessThan = isLessThan;
            }

            if (IsLessThanOrEqualTo != isLessThanOrEqualTo)
            {
                IsLessThanOrEqualTo = isLessThanOrEqualTo;
            }

        }
    }
}
