/*
 * Maps the inherited Input1 from a configured input span onto an output span and publishes the
 * result in OutputValue. Eight configuration properties share ConfigInput_Changed: mapping mode,
 * clamping at each end, the two bounds of each span, and integer conversion. Any change to one of
 * them recomputes the output through UpdateOutputValues. The arithmetic lives in
 * DHPBRules.MapRange; this class only gathers the arguments and stores the returned value.
 * OutputValue has no callback, so writing it does not loop back into another recompute.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Valrotia.DataHubWebView.Controls
{
    public class DHPBRangeMapper : DHPBBase
    {
        /// <summary>
        /// The defaults are linear mapping on, both clamps on, an input span of 0 to 100, an output
        /// span of 0 to 10 and integer conversion off. WPF skips the change callback for defaults,
        /// so these values reach OutputValue only when one of them changes or UpdateOutputValues
        /// runs by some other path.
        /// </summary>
        public static readonly DependencyProperty IsLinearMappingProperty = DependencyProperty.Register("IsLinearMapping", typeof(bool), typeof(DHPBRangeMapper), new PropertyMetadata(true, ConfigInput_Changed));

        public static readonly DependencyProperty ClampMinimumProperty = DependencyProperty.Register("ClampMinimum", typeof(bool), typeof(DHPBRangeMapper), new PropertyMetadata(true, ConfigInput_Changed));

        public static readonly DependencyProperty ClampMaximumProperty = DependencyProperty.Register("ClampMaximum", typeof(bool), typeof(DHPBRangeMapper), new PropertyMetadata(true, ConfigInput_Changed));

        /// <summary>
        /// No coerce or validate callback is registered on any bound, so nothing stops a minimum
        /// from exceeding its maximum. For example, with MaximumInput at its default of 100,
        /// setting MinimumInput to 200 before raising MaximumInput makes MapRange run once with an
        /// inverted input span, so how MapRange handles that case matters.
        /// </summary>
        public static readonly DependencyProperty MinimumInputProperty = DependencyProperty.Register("MinimumInput", typeof(double), typeof(DHPBRangeMapper), new PropertyMetadata(0.0, ConfigInput_Changed));

        public static readonly DependencyProperty MaximumInputProperty = DependencyProperty.Register("MaximumInput", typeof(double), typeof(DHPBRangeMapper), new PropertyMetadata(100.0, ConfigInput_Changed));

        public static readonly DependencyProperty MinimumOutputProperty = DependencyProperty.Register("MinimumOutput", typeof(double), typeof(DHPBRangeMapper), new PropertyMetadata(0.0, ConfigInput_Changed));

        public static readonly DependencyProperty MaximumOutputProperty = DependencyProperty.Register("MaximumOutput", typeof(double), typeof(DHPBRangeMapper), new PropertyMetadata(10.0, ConfigInput_Changed));

        public static readonly DependencyProperty ConvertOutputToIntegerProperty = DependencyProperty.Register("ConvertOutputToInteger", typeof(bool), typeof(DHPBRangeMapper), new PropertyMetadata(false, ConfigInput_Changed));

        /// <summary>
        /// This is the result property. Null metadata gives it a 0.0 default and no callback, and
        /// it stays 0.0 until UpdateOutputValues first assigns it.
        /// </summary>
        public static readonly DependencyProperty OutputValueProperty = DependencyProperty.Register("OutputValue", typeof(double), typeof(DHPBRangeMapper), null);

        public DHPBRangeMapper()
            : base()
        {
        }

        public bool IsLinearMapping
        {
            get
            {
                return (bool)this.GetValue(IsLinearMappingProperty);
            }
            set
            {
                this.SetValue(IsLinearMappingProperty, value);
            }
        }
        

        public bool ClampMinimum
        {
            get
            {
                return (bool)this.GetValue(ClampMinimumProperty);
            }
            set
            {
                this.SetValue(ClampMinimumProperty, value);
            }
        }

        public bool ClampMaximum
        {
            get
            {
                return (bool)this.GetValue(ClampMaximumProperty);
            }
            set
            {
                this.SetValue(ClampMaximumProperty, value);
            }
        }

        public double MinimumInput
        {
            get
            {
                return (double)this.GetValue(MinimumInputProperty);
            }
            set
            {
                this.SetValue(MinimumInputProperty, value);
            }
        }

        public double MaximumInput
        {
            get
            {
                return (double)this.GetValue(MaximumInputProperty);
            }
            set
            {
                this.SetValue(MaximumInputProperty, value);
            }
        }

        public double MinimumOutput
        {
            get
            {
                return (double)this.GetValue(MinimumOutputProperty);
            }
            set
            {
                this.SetValue(MinimumOutputProperty, value);
            }
        }

        public double MaximumOutput
        {
            get
            {
                return (double)this.GetValue(MaximumOutputProperty);
            }
            set
            {
                this.SetValue(MaximumOutputProperty, value);
            }
        }

        public bool ConvertOutputToInteger
        {
            get
            {
                return (bool)this.GetValue(ConvertOutputToIntegerProperty);
            }
            set
            {
                this.SetValue(ConvertOutputToIntegerProperty, value);
            }
        }

        public double OutputValue
        {
            get
            {
                return (double)this.GetValue(OutputValueProperty);
            }
            set
            {
                this.SetValue(OutputValueProperty, value);
            }
        }

        /// <summary>
        /// All eight configuration properties share this callback. Every single change recomputes
        /// at once, so editing three settings in a row runs MapRange three times, each time on a
        /// partly updated configuration.
        /// </summary>
        private static void ConfigInput_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            (sender as DHPBRangeMapper).UpdateOutputValues();
        }

        /// <summary>
        /// The base template step runs first, and then the icon registered under the key
        /// PBRangeMapper is loaded into PART_ControlImage.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Update the Image
            this.PART_ControlImage.Source = ImageHelper.CreateBitmapImage(this.PART_ControlImage, GetIconUri("PBRangeMapper"));
        }

        /// <summary>
        /// Only Input1 feeds the mapping; Input2 from the base is not read here. The result from
        /// MapRange is assigned to OutputValue without the equality guard the comparator uses, so
        /// after the first run OutputValue always holds a local value.
        /// </summary>
        protected override void UpdateOutputValues()
        {
            OutputValue = DHPBRules.MapRange(Input1, IsLinearMapping, ClampMinimum, ClampMaximum, MinimumInput, MaximumInput, MinimumOutput, MaximumOutput, ConvertOutputToInteger);
        }

    }
}
