using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Valrotia.DataHubWebView.Controls
{
    /// <summary>
    /// Maps Input1 from [MinimumInput, MaximumInput] onto [MinimumOutput, MaximumOutput], with
    /// optional clamping at each end and optional flooring. Defaults map 0..100 onto 0..10.
    /// </summary>
    public class DHPBRangeMapper : DHPBBase
    {
        /// <summary>
        /// Every configuration property shares ConfigInput_Changed, so editing any of them
        /// recomputes OutputValue immediately.
        /// </summary>
        public static readonly DependencyProperty IsLinearMappingProperty = DependencyProperty.Register("IsLinearMapping", typeof(bool), typeof(DHPBRangeMapper), new PropertyMetadata(true, ConfigInput_Changed));

        public static readonly DependencyProperty ClampMinimumProperty = DependencyProperty.Register("ClampMinimum", typeof(bool), typeof(DHPBRangeMapper), new PropertyMetadata(true, ConfigInput_Changed));

        public static readonly DependencyProperty ClampMaximumProperty = DependencyProperty.Register("ClampMaximum", typeof(bool), typeof(DHPBRangeMapper), new PropertyMetadata(true, ConfigInput_Changed));

        public static readonly DependencyProperty MinimumInputProperty = DependencyProperty.Register("MinimumInput", typeof(double), typeof(DHPBRangeMapper), new PropertyMetadata(0.0, ConfigInput_Changed));

        public static readonly DependencyProperty MaximumInputProperty = DependencyProperty.Register("MaximumInput", typeof(double), typeof(DHPBRangeMapper), new PropertyMetadata(100.0, ConfigInput_Changed));

        public static readonly DependencyProperty MinimumOutputProperty = DependencyProperty.Register("MinimumOutput", typeof(double), typeof(DHPBRangeMapper), new PropertyMetadata(0.0, ConfigInput_Changed));

        public static readonly DependencyProperty MaximumOutputProperty = DependencyProperty.Register("MaximumOutput", typeof(double), typeof(DHPBRangeMapper), new PropertyMetadata(10.0, ConfigInput_Changed));

        public static readonly DependencyProperty ConvertOutputToIntegerProperty = DependencyProperty.Register("ConvertOutputToInteger", typeof(bool), typeof(DHPBRangeMapper), new PropertyMetadata(false, ConfigInput_Changed));

        /// <summary>
        /// Result only, so it has no callback. It is written by UpdateOutputValues.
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
        /// Assumes the sender is a DHPBRangeMapper.
        /// </summary>
        private static void ConfigInput_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            (sender as DHPBRangeMapper).UpdateOutputValues();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // Update the Image
            this.PART_ControlImage.Source = ImageHelper.CreateBitmapImage(this.PART_ControlImage, GetIconUri("PBRangeMapper"));
        }

        protected override void UpdateOutputValues()
        {
            double resultValue;

            if (IsLinearMapping)
            {
                // Clamp checks come before the degenerate-range checks, so a clamped input yields
                // the bound output even when the ranges are zero-width.
                if(ClampMinimum && (Input1 <= MinimumInput))
                {
                    resultValue =  MinimumOutput;
                }
                else if (ClampMaximum && (Input1 >= MaximumInput))
                {
                    resultValue = MaximumOutput;
                }
                else if(MaximumOutput == MinimumOutput)
                {
                    resultValue = MinimumOutput;
                }
                else if(MaximumInput == MinimumInput)
                {
                    resultValue =  MinimumOutput;
                }
                else
                {
                    // Linear interpolation. With inputs 0..100, outputs 0..10 and Input1 25, the
                    // result is 25/100*10+0 = 2.5. Without clamping, inputs outside the range
                    // extrapolate, so Input1 150 gives 15.
                    resultValue =  (Input1 - MinimumInput) / (MaximumInput - MinimumInput) * (MaximumOutput - MinimumOutput) + MinimumOutput;
                }
            }
            else
            {
                // Non-linear mapping is not computed, so the output is NaN. Math.Floor leaves NaN
                // unchanged.
                resultValue =  double.NaN;
            }

            if (ConvertOutputToInteger)
            {
                // Floor rounds toward negative infinity, so 2.7 gives 2 and -2.3 gives -3. The
                // value stays a double.
                resultValue = Math.Floor(resultValue);
            }

            // OutputValue is written on every update, even when the value is unchanged, unlike the
            // comparator's guarded writes.
            OutputValue = resultValue;
        }

    }
}
