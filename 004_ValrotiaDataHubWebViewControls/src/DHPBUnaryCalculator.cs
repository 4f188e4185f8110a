/*
 * Exposes single-input results as WPF dependency properties so they can be bound. Each time
 * UpdateOutputValues runs, it reads the inherited Input1 and writes absolute value, trigonometric
 * and hyperbolic functions, rounding, logarithms, exponential, sign, square, square root, a truth
 * value and two Duration values into these properties. The properties are registered once in the
 * static constructor and read or written through thin CLR wrappers. OnApplyTemplate only supplies
 * the control's icon; all computation happens in UpdateOutputValues.
 */
using System;
using System.Windows;

namespace Valrotia.DataHubWebView.Controls
{

    /// <summary>
    /// Input1, PART_ControlImage and the UpdateOutputValues hook are not declared here and come
    /// from DHPBBase.
    /// </summary>
    public class DHPBUnaryCalculator : Valrotia.DataHubWebView.Controls.DHPBBase
    {

        public DHPBUnaryCalculator()
        {
        }


        /// <summary>
        /// Each field is assigned once in the static constructor with no metadata, so each property
        /// starts at the default of its type, for example 0.0 for the doubles and false for
        /// Boolean.
        /// </summary>
        public static readonly DependencyProperty AbsProperty;
        public static readonly DependencyProperty ACosProperty;
        public static readonly DependencyProperty ASinProperty;
        public static readonly DependencyProperty ATanProperty;
        public static readonly DependencyProperty BooleanProperty;
        public static readonly DependencyProperty CeilingProperty;
        public static readonly DependencyProperty CosProperty;
        public static readonly DependencyProperty CosHProperty;
        public static readonly DependencyProperty DurationFromTotalSecondsProperty;
        public static readonly DependencyProperty DurationFromRPMProperty;
        public static readonly DependencyProperty ExponentProperty;
        public static readonly DependencyProperty FloorProperty;
        public static readonly DependencyProperty LnProperty;
        public static readonly DependencyProperty Log10Property;
        public static readonly DependencyProperty SignProperty;
        public static readonly DependencyProperty SinProperty;
        public static readonly DependencyProperty SinHProperty;
        public static readonly DependencyProperty SquareProperty;
        public static readonly DependencyProperty SquareRootProperty;
        public static readonly DependencyProperty TanProperty;
        public static readonly DependencyProperty TanHProperty;

     
        /// <summary>
        /// Runs before any instance exists, so every property is registered before a wrapper's
        /// GetValue or SetValue can reach it. Each registered name matches its wrapper name, which
        /// XAML and bindings use to find the property.
        /// </summary>
        static DHPBUnaryCalculator()
        {      
            AbsProperty = DependencyProperty.Register("Abs", typeof(double), typeof(DHPBUnaryCalculator), null);

            ACosProperty = DependencyProperty.Register("ACos", typeof(double), typeof(DHPBUnaryCalculator), null);

            ASinProperty = DependencyProperty.Register("ASin", typeof(double), typeof(DHPBUnaryCalculator), null);

            ATanProperty = DependencyProperty.Register("ATan", typeof(double), typeof(DHPBUnaryCalculator), null);

            BooleanProperty = DependencyProperty.Register("Boolean", typeof(bool), typeof(DHPBUnaryCalculator), null);

            CeilingProperty = DependencyProperty.Register("Ceiling", typeof(double), typeof(DHPBUnaryCalculator), null);

            CosProperty = DependencyProperty.Register("Cos", typeof(double), typeof(DHPBUnaryCalculator), null);

            CosHProperty = DependencyProperty.Register("CosH", typeof(double), typeof(DHPBUnaryCalculator), null);

            // Both Duration properties use System.Windows.Duration, so the TimeSpan values
            // assigned in UpdateOutputValues convert to it implicitly.
            DurationFromTotalSecondsProperty = DependencyProperty.Register("DurationFromTotalSeconds", typeof(Duration), typeof(DHPBUnaryCalculator), null);

            DurationFromRPMProperty = DependencyProperty.Register("DurationFromRPM", typeof(Duration), typeof(DHPBUnaryCalculator), null);

            ExponentProperty = DependencyProperty.Register("Exponent", typeof(double), typeof(DHPBUnaryCalculator), null);

            FloorProperty = DependencyProperty.Register("Floor", typeof(double), typeof(DHPBUnaryCalculator), null);

            LnProperty = DependencyProperty.Register("Ln", typeof(double), typeof(DHPBUnaryCalculator), null);

            Log10Property = DependencyProperty.Register("Log10", typeof(double), typeof(DHPBUnaryCalculator), null);

            SignProperty = DependencyProperty.Register("Sign", typeof(double), typeof(DHPBUnaryCalculator), null);

            SinProperty = DependencyProperty.Register("Sin", typeof(double), typeof(DHPBUnaryCalculator), null);

            SinHProperty = DependencyProperty.Register("SinH", typeof(double), typeof(DHPBUnaryCalculator), null);

            SquareProperty = DependencyProperty.Register("Square", typeof(double), typeof(DHPBUnaryCalculator), null);

            SquareRootProperty = DependencyProperty.Register("SquareRoot", typeof(double), typeof(DHPBUnaryCalculator), null);

            TanProperty = DependencyProperty.Register("Tan", typeof(double), typeof(DHPBUnaryCalculator), null);

            TanHProperty = DependencyProperty.Register("TanH", typeof(double), typeof(DHPBUnaryCalculator), null);

        }

        /// <summary>
        /// The base template handling runs first, then the control's icon is loaded through
        /// ImageHelper from the icon URI for "PBUnaryCalculator".
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            PART_ControlImage.Source = ImageHelper.CreateBitmapImage(PART_ControlImage, DHPBBase.GetIconUri("PBUnaryCalculator"));
        }

        /// <summary>
        /// Wrapper over AbsProperty holding the absolute value of Input1. Every wrapper below
        /// follows this pattern, casting GetValue to the registered type and passing writes to
        /// SetValue.
        /// </summary>
        public double Abs
        {
            get
            {
                return (double)GetValue(AbsProperty);
            }
            set
            {
                SetValue(AbsProperty, value);
            }
        }

        public double ACos
        {
            get
            {
                return (double)GetValue(ACosProperty);
            }
            set
            {
                SetValue(ACosProperty, value);
            }
        }

        public double ASin
        {
            get
            {
                return (double)GetValue(ASinProperty);
            }
            set
            {
                SetValue(ASinProperty, value);
            }
        }

        public double ATan
        {
            get
            {
                return (double)GetValue(ATanProperty);
            }
            set
            {
                SetValue(ATanProperty, value);
            }
        }

        /// <summary>
        /// Holds Convert.ToBoolean of the input: false only for exactly 0 or -0, true for any other
        /// value, including NaN and infinities.
        /// </summary>
        public Boolean Boolean
        {
            get
            {
                return (bool)GetValue(BooleanProperty);
            }
            set
            {
                SetValue(BooleanProperty, value);
            }
        }

        public double Ceiling
        {
            get
            {
                return (double)GetValue(CeilingProperty);
            }
            set
            {
                SetValue(CeilingProperty, value);
            }
        }

        public double Cos
        {
            get
            {
                return (double)GetValue(CosProperty);
            }
            set
            {
                SetValue(CosProperty, value);
            }
        }

        public double CosH
        {
            get
            {
                return (double)GetValue(CosHProperty);
            }
            set
            {
                SetValue(CosHProperty, value);
            }
        }

        /// <summary>
        /// Whole seconds taken from Input1, or zero when Input1 is not positive.
        /// </summary>
        public Duration DurationFromTotalSeconds
        {
            get
            {
                return (Duration)GetValue(DurationFromTotalSecondsProperty);
            }
            set
            {
                SetValue(DurationFromTotalSecondsProperty, value);
            }
        }

        /// <summary>
        /// Length of one revolution at Input1 revolutions per minute, or zero when Input1 is not
        /// positive.
        /// </summary>
        public Duration DurationFromRPM
        {
            get
            {
                return (Duration)GetValue(DurationFromRPMProperty);
            }
            set
            {
                SetValue(DurationFromRPMProperty, value);
            }
        }

        public double Exponent
        {
            get
            {
                return (double)GetValue(ExponentProperty);
            }
            set
            {
                SetValue(ExponentProperty, value);
            }
        }

        public double Floor
        {
            get
            {
                return (double)GetValue(FloorProperty);
            }
            set
            {
                SetValue(FloorProperty, value);
            }
        }

        public double Ln
        {
            get
            {
                return (double)GetValue(LnProperty);
            }
            set
            {
                SetValue(LnProperty, value);
            }
        }

        public double Log10
        {
            get
            {
                return (double)GetValue(Log10Property);
            }
            set
            {
                SetValue(Log10Property, value);
            }
        }

        public double Sign
        {
            get
            {
                return (double)GetValue(SignProperty);
            }
            set
            {
                SetValue(SignProperty, value);
            }
        }

        public double Sin
        {
            get
            {
                return (double)GetValue(SinProperty);
            }
            set
            {
                SetValue(SinProperty, value);
            }
        }

        public double SinH
        {
            get
            {
                return (double)GetValue(SinHProperty);
            }
            set
            {
                SetValue(SinHProperty, value);
            }
        }

        public double Square
        {
            get
            {
                return (double)GetValue(SquareProperty);
            }
            set
            {
                SetValue(SquareProperty, value);
            }
        }

        public double SquareRoot
        {
            get
            {
                return (double)GetValue(SquareRootProperty);
            }
            set
            {
                SetValue(SquareRootProperty, value);
            }
        }

        public double Tan
        {
            get
            {
                return (double)GetValue(TanProperty);
            }
            set
            {
                SetValue(TanProperty, value);
            }
        }

        public double TanH
        {
            get
            {
                return (double)GetValue(TanHProperty);
            }
            set
            {
                SetValue(TanHProperty, value);
            }
        }

        /// <summary>
        /// Recomputes every output from the current Input1 in a fixed order, assigning through the
        /// wrappers so each result goes through SetValue. The Math functions used here return NaN
        /// or infinity for out-of-domain input instead of throwing, so such input shows up as NaN
        /// or infinite outputs.
        /// </summary>
        protected override void UpdateOutputValues()
        {
            Abs = Math.Abs(Input1);

            // Acos and Asin return NaN for inputs outside -1 to 1; Atan accepts any value and
            // stays between about -1.571 and 1.571 radians.
            ACos = Math.Acos(Input1);
            ASin = Math.Asin(Input1);
            ATan = Math.Atan(Input1);

            Boolean = Convert.ToBoolean(Input1);

            Ceiling = Math.Ceiling(Input1);
            // The trigonometric functions treat Input1 as radians, so an input of 3.14159 gives a
            // Cos close to -1.
            Cos = Math.Cos(Input1);
            // Cosh overflows to positive infinity once the magnitude passes roughly 710.
            CosH = Math.Cosh(Input1);

   
            // Exp overflows to positive infinity above about 709.78 and underflows to 0 below
            // about -745.
            Exponent = Math.Exp(Input1);
            Floor = Math.Floor(Input1);
            // Math.Log is the natural logarithm: 0 gives negative infinity and a negative input
            // gives NaN. Log10 behaves the same way, and 1000 gives 3.
            Ln = Math.Log(Input1);
            Log10 = Math.Log10(Input1);
            // Math.Sign returns an int, which widens to double. It throws ArithmeticException for
            // NaN, so a NaN input gives a NaN Sign without calling it, and the later outputs are
            // still updated.
            Sign = double.IsNaN(Input1) ? double.NaN : Math.Sign(Input1);
            Sin = Math.Sin(Input1);
            SinH = Math.Sinh(Input1);
            
            // Uses plain multiplication; the result overflows to infinity once the magnitude of
            // Input1 passes about 1.34e154.
            Square = Input1 * Input1;
            // A negative input gives NaN.
            SquareRoot = Math.Sqrt(Input1);
            

            
            Tan = Math.Tan(Input1);
            TanH = Math.Tanh(Input1);


            // NaN fails this comparison, so NaN, zero and negative inputs all take the else branch
            // and produce zero durations. Both Duration outputs are set only after every numeric
            // output.
            if (Input1 > 0)
            {
                // Convert.ToInt32 rounds to the nearest integer with ties to even, so 2.5 gives 2
                // seconds and 0.4 gives 0. An input beyond int range, including positive infinity,
                // throws OverflowException, leaving DurationFromRPM at its value from the previous
                // update.
                DurationFromTotalSeconds = new TimeSpan(0, 0, Convert.ToInt32(Input1));

                // Converts revolutions per minute to the time of one revolution in milliseconds:
                // 60 / rpm seconds, times 1000. For example, 40 rpm gives 1500 ms. Convert.ToInt32
                // rounds half to even. If 60000 / Input1 exceeds int.MaxValue, which happens for
                // very small positive inputs, the value is capped at int.MaxValue.
                int milli = Convert.ToInt32(Math.Min(Math.Abs((60.0 / Input1) * 1000), int.MaxValue));
                // Splits the milliseconds into whole seconds and leftover milliseconds. For 7 rpm,
                // 60000 / 7 = 8571.43 rounds to 8571, so remainder is 571 and seconds is 8.
                int remainder = Convert.ToInt32(milli % 1000);
                int seconds = Convert.ToInt32((milli - remainder) / 1000);

                // The five-argument TimeSpan constructor takes days, hours, minutes, seconds and
                // milliseconds, so 1 second and 500 ms for 40 rpm rebuild 1.5 seconds, which is
                // then wrapped in a Duration.
                DurationFromRPM = new Duration(new TimeSpan(0, 0, 0, seconds, remainder));
            }
            else
            {
                // Zero-length TimeSpans convert implicitly to Duration values with a zero time
                // span.
                DurationFromTotalSeconds = new TimeSpan(0);
                DurationFromRPM = new TimeSpan(0);
            }
        }
    }
}
