/*
 * Publishes the results of arithmetic and logical operations on two inputs as dependency
 * properties that bindings and styles can read. When UpdateOutputValues runs, it asks
 * DHPBRules.Calculate for every result in one call and copies each field into the matching
 * property. OnApplyTemplate loads the control's icon once the template is in place. The
 * constructor picks the default style, which supplies that template.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Valrotia.DataHubWebView.Controls
{
    public class DHPBCalculator : DHPBBase
    {
        /// <summary>
        /// The properties are registered with null metadata, so until the first successful
        /// calculation each double output reads 0 and each bool output reads false.
        /// </summary>
        public static readonly DependencyProperty SumProperty = DependencyProperty.Register("Sum", typeof(double), typeof(DHPBCalculator), null);
        public static readonly DependencyProperty DifferenceProperty = DependencyProperty.Register("Difference", typeof(double), typeof(DHPBCalculator), null);
        public static readonly DependencyProperty AbsoluteDifferenceProperty = DependencyProperty.Register("AbsoluteDifference", typeof(double), typeof(DHPBCalculator), null);
        public static readonly DependencyProperty ProductProperty = DependencyProperty.Register("Product", typeof(double), typeof(DHPBCalculator), null);
        public static readonly DependencyProperty QuotientProperty = DependencyProperty.Register("Quotient", typeof(double), typeof(DHPBCalculator), null);
        public static readonly DependencyProperty IntegerQuotientProperty = DependencyProperty.Register("IntegerQuotient", typeof(double), typeof(DHPBCalculator), null);
        public static readonly DependencyProperty ModuloProperty = DependencyProperty.Register("Modulo", typeof(double), typeof(DHPBCalculator), null);
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof(double), typeof(DHPBCalculator), null);
        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum", typeof(double), typeof(DHPBCalculator), null);
        public static readonly DependencyProperty LogProperty = DependencyProperty.Register("Log", typeof(double), typeof(DHPBCalculator), null);
        public static readonly DependencyProperty PowerProperty = DependencyProperty.Register("Power", typeof(double), typeof(DHPBCalculator), null);
        public static readonly DependencyProperty RoundProperty = DependencyProperty.Register("Round", typeof(double), typeof(DHPBCalculator), null);

        /// <summary>
        /// These three outputs are typed bool rather than double, so a binding to them gets a true
        /// or false value, not a number.
        /// </summary>
        public static readonly DependencyProperty LogicalAndProperty = DependencyProperty.Register("LogicalAnd", typeof(bool), typeof(DHPBCalculator), null);
        public static readonly DependencyProperty LogicalOrProperty = DependencyProperty.Register("LogicalOr", typeof(bool), typeof(DHPBCalculator), null);
        public static readonly DependencyProperty LogicalXorProperty = DependencyProperty.Register("LogicalXor", typeof(bool), typeof(DHPBCalculator), null);

        /// <summary>
        /// Each wrapper only forwards to GetValue or SetValue on its registered property. Writing
        /// through the wrapper goes through the dependency property system, so change notifications
        /// reach any bindings.
        /// </summary>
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

        /// <summary>
        /// Setting DefaultStyleKey to this type makes the framework look up the default style keyed
        /// by DHPBCalculator rather than the one for DHPBBase. That style supplies the template
        /// that OnApplyTemplate later works with.
        /// </summary>
        public DHPBCalculator()
        {
            DefaultStyleKey = typeof(DHPBCalculator);
        }

        public override void OnApplyTemplate()
        {
            // The base call runs first so that whatever setup the base class does for the template
            // is finished before PART_ControlImage is used below.
            base.OnApplyTemplate();
            // The icon is chosen by the key "PBCalculator", which GetIconUri turns into a URI.
            // ImageHelper then builds the bitmap for the template's image part from that URI.
            PART_ControlImage.Source = ImageHelper.CreateBitmapImage(PART_ControlImage, GetIconUri("PBCalculator"));
        }

        protected override void UpdateOutputValues()
        {
            // All outputs come from a single call on the current Input1 and Input2, so every
            // property in one update is computed from the same pair of inputs.
            DHPBRules.CalculatorOutputs outputs = DHPBRules.Calculate(Input1, Input2);
            // When Calculate returns null, the method returns before any setter runs. All outputs
            // then keep the values from the last successful update, or their registered defaults
            // if no update has succeeded yet, rather than being partly overwritten.
            if (outputs == null) return;

            // Each assignment raises its own property change, so bound targets are updated one
            // output at a time in the order listed here.
            Sum = outputs.Sum;
            Difference = outputs.Difference;
            AbsoluteDifference = outputs.AbsoluteDifference;
            Product = outputs.Product;
            Quotient = outputs.Quotient;
            Modulo = outputs.Modulo;
            IntegerQuotient = outputs.IntegerQuotient;
            LogicalAnd = outputs.LogicalAnd;
            LogicalOr = outputs.LogicalOr;
            LogicalXor = outputs.LogicalXor;
            Log = outputs.Log;
            Maximum = outputs.Maximum;
            Minimum = outputs.Minimum;
            Power = outputs.Power;
            Round = outputs.Round;
        }
    }
}
