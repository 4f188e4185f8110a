using System;
using System.Windows;
using System.Windows.Controls;

namespace Valrotia.DataHubWebView.Controls
{
    /// <summary>
    /// Calculator block that publishes arithmetic, comparison and logical results of Input1 and
    /// Input2 as dependency properties so templates can bind to them.
    /// </summary>
    public class DHPBCalculator : DHPBBase
    {
        public static readonly DependencyProperty SumProperty = DependencyProperty.Register("Sum", typeof(double), typeof(DHPBCalculator), null);
        public static readonly DependencyProperty DifferenceProperty = DependencyProperty.Register("Difference", typeof(double), typeof(DHPBCalculator), null);
        public static readonly DependencyProperty AbsoluteDifferenceProperty = DependencyProperty.Register("AbsoluteDifference", typeof(double), typeof(DHPBCalculator), null);
        public static readonly DependencyProperty ProductProperty = DependencyProperty.Register("Product", typeof(double), typeof(DHPBCalculator), null);
        public static readonly DependencyProperty QuotientProperty = DependencyProperty.Register("Quotient", typeof(double), typeof(DHPBCalculator), null);
        public static readonly DependencyProperty IntegerQuotientProperty = DependencyProperty.Register("IntegerQuotient", typeof(double), typeof(DHPBCalculator), null);
        public static readonly DependencyProperty ModuloProperty = DependencyProperty.Register("ModuloQuotient", typeof(double), typeof(DHPBCalculator), null);
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("MinimumQuotient", typeof(double), typeof(DHPBCalculator), null);
        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("MaximumQuotient", typeof(double), typeof(DHPBCalculator), null);
        public static readonly DependencyProperty LogProperty = DependencyProperty.Register("LogQuotient", typeof(double), typeof(DHPBCalculator), null);
        public static readonly DependencyProperty PowerProperty = DependencyProperty.Register("PowerQuotient", typeof(double), typeof(DHPBCalculator), null);
        public static readonly DependencyProperty RoundProperty = DependencyProperty.Register("RoundQuotient", typeof(double), typeof(DHPBCalculator), null);

        /// <summary>
        /// The logical outputs treat each input as a boolean: any nonzero value, NaN included, is
        /// true.
        /// </summary>
        public static readonly DependencyProperty LogicalAndProperty = DependencyProperty.Register("LogicalAnd", typeof(bool), typeof(DHPBCalculator), null);
        public static readonly DependencyProperty LogicalOrProperty = DependencyProperty.Register("LogicalOr", typeof(bool), typeof(DHPBCalculator), null);
        public static readonly DependencyProperty LogicalXorProperty = DependencyProperty.Register("LogicalXor", typeof(bool), typeof(DHPBCalculator), null);

        public double Sum
        {
            get { return (double)GetValue(SumProperty); }
            set { SetValue(SumProperty, value); }
        }

        public double Difference
        {
            get { return (double)GetValue(DifferenceProperty); }
            set { SetValue(DifferenceProperty, value); }
        }

        public double AbsoluteDifference
        {
            get { return (double)GetValue(AbsoluteDifferenceProperty); }
            set { SetValue(AbsoluteDifferenceProperty, value); }
        }

        public double Product
        {
            get { return (double)GetValue(ProductProperty); }
            set { SetValue(ProductProperty, value); }
        }

        public double Quotient
        {
            get { return (double)GetValue(QuotientProperty); }
            set { SetValue(QuotientProperty, value); }
        }

        public double IntegerQuotient
        {
            get { return (double)GetValue(IntegerQuotientProperty); }
            set { SetValue(IntegerQuotientProperty, value); }
        }

        public double Modulo
        {
            get { return (double)GetValue(ModuloProperty); }
            set { SetValue(ModuloProperty, value); }
        }

        public double Minimum
        {
            get { return (double)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public double Maximum
        {
            get { return (double)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        public double Log
        {
            get { return (double)GetValue(LogProperty); }
            set { SetValue(LogProperty, value); }
        }

        public double Power
        {
            get { return (double)GetValue(PowerProperty); }
            set { SetValue(PowerProperty, value); }
        }

        public double Round
        {
            get { return (double)GetValue(RoundProperty); }
            set { SetValue(RoundProperty, value); }
        }

        public bool LogicalAnd
        {
            get { return (bool)GetValue(LogicalAndProperty); }
            set { SetValue(LogicalAndProperty, value); }
        }

        public bool LogicalOr
        {
            get { return (bool)GetValue(LogicalOrProperty); }
            set { SetValue(LogicalOrProperty, value); }
        }

        public bool LogicalXor
        {
            get { return (bool)GetValue(LogicalXorProperty); }
            set { SetValue(LogicalXorProperty, value); }
        }

        public DHPBCalculator()
        {
            DefaultStyleKey = typeof(DHPBCalculator);
        }

        /// <summary>
        /// Applies the base template, then sets the block's icon on the image part the base
        /// supplies.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            PART_ControlImage.Source = ImageHelper.CreateBitmapImage(PART_ControlImage, GetIconUri("PBCalculator"));
        }

        /// <summary>
        /// Recomputes every output from the current inputs. If either input is NaN, nothing is
        /// written, so all outputs keep their last values.
        /// </summary>
        protected override void UpdateOutputValues()
        {
            if(double.IsNaN(Input1)) return;
            if(double.IsNaN(Input2)) return;

            Sum = Input1+Input2;
            Difference = Input1-Input2;
            AbsoluteDifference = Math.Abs(Input1-Input2);
            Product = Input1*Input2;
            // A zero divisor publishes NaN here instead of the infinity that double division would
            // give.
            Quotient = Input2 == 0 ? double.NaN : Input1/Input2;
            // Double remainder keeps the sign of Input1 and yields NaN when Input2 is zero. It
            // must be set before IntegerQuotient, which reads it back.
            Modulo = Input1%Input2;
            // Subtracting the remainder first makes the division exact, for example 7 and 2 give
            // remainder 1 and (7-1)/2 = 3. Convert.ToInt32 then only removes floating error, and
            // the result is stored back as a double.
            IntegerQuotient = Input2 == 0 ? double.NaN : Convert.ToInt32((Input1-Modulo)/Input2);
            LogicalAnd = Convert.ToBoolean(Input1) && Convert.ToBoolean(Input2);
            LogicalOr = Convert.ToBoolean(Input1) || Convert.ToBoolean(Input2);
            LogicalXor = Convert.ToBoolean(Input1) ^ Convert.ToBoolean(Input2);
            // Logarithm of Input1 to base Input2, for example 8 and 2 give 3.
            Log = Math.Log(Input1, Input2);
            Maximum = Math.Max(Input1, Input2);
            Minimum = Math.Min(Input1, Input2);
            Power = Math.Pow(Input1, Input2);
            // Math.Round accepts only 0 to 15 fractional digits, so Input2 is clamped into that
            // range first. Convert.ToInt32 rounds half to even, so 3.14159 with 2.7 uses 3 digits
            // and gives 3.142, while 2.5 digits becomes 2.
            Round = Math.Round(Input1, Convert.ToInt32(Math.Min(Math.Max(0, Input2), 15)));
        }
    }
}
