/*
 * A template-based control with six polynomial coefficients, an Expression text and a Result
 * value. A change to any coefficient runs UpdateOutputValues. That method passes Input1 from
 * DHPBBase and the six coefficients to DHPBRules.Polynomial, then writes the returned expression
 * and, when the call reports success, the returned result. OnApplyTemplate only adds an icon image
 * to the base template handling.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Valrotia.DataHubWebView.Controls
{
    public class DHPBPolynomial : DHPBBase
    {
        /// <summary>
        /// All six coefficients start at 0.0 and share Coefficient_Changed, so setting any one of
        /// them recomputes the outputs at once; WPF raises the callback only when the effective
        /// value really changes.
        /// </summary>
        public static readonly DependencyProperty Coefficient0Property = DependencyProperty.Register("Coefficient0", typeof(double), typeof(DHPBPolynomial), new PropertyMetadata(0.0d, Coefficient_Changed));
        public static readonly DependencyProperty Coefficient1Property = DependencyProperty.Register("Coefficient1", typeof(double), typeof(DHPBPolynomial), new PropertyMetadata(0.0d, Coefficient_Changed));
        public static readonly DependencyProperty Coefficient2Property = DependencyProperty.Register("Coefficient2", typeof(double), typeof(DHPBPolynomial), new PropertyMetadata(0.0d, Coefficient_Changed));
        public static readonly DependencyProperty Coefficient3Property = DependencyProperty.Register("Coefficient3", typeof(double), typeof(DHPBPolynomial), new PropertyMetadata(0.0d, Coefficient_Changed));
        public static readonly DependencyProperty Coefficient4Property = DependencyProperty.Register("Coefficient4", typeof(double), typeof(DHPBPolynomial), new PropertyMetadata(0.0d, Coefficient_Changed));
        public static readonly DependencyProperty Coefficient5Property = DependencyProperty.Register("Coefficient5", typeof(double), typeof(DHPBPolynomial), new PropertyMetadata(0.0d, Coefficient_Changed));
        /// <summary>
        /// Expression and Result are registered without metadata, so they have no change callback.
        /// Until the first recomputation, Expression is null and Result is 0.0.
        /// </summary>
        public static readonly DependencyProperty ExpressionProperty = DependencyProperty.Register("Expression", typeof(String), typeof(DHPBPolynomial), null);
        public static readonly DependencyProperty ResultProperty = DependencyProperty.Register("Result", typeof(double), typeof(DHPBPolynomial), null);

        public DHPBPolynomial()
        {
        }

        public double Coefficient0
        {
            get { return (double)GetValue(Coefficient0Property); }
            set { SetValue(Coefficient0Property, value); }
        }

        public double Coefficient1
        {
            get { return (double)GetValue(Coefficient1Property); }
            set { SetValue(Coefficient1Property, value); }
        }

        public double Coefficient2
        {
            get { return (double)GetValue(Coefficient2Property); }
            set { SetValue(Coefficient2Property, value); }
        }

        public double Coefficient3
        {
            get { return (double)GetValue(Coefficient3Property); }
            set { SetValue(Coefficient3Property, value); }
        }

        public double Coefficient4
        {
            get { return (double)GetValue(Coefficient4Property); }
            set { SetValue(Coefficient4Property, value); }
        }

        public double Coefficient5
        {
            get { return (double)GetValue(Coefficient5Property); }
            set { SetValue(Coefficient5Property, value); }
        }

        /// <summary>
        /// The cast cannot give null here, because this callback is registered only on
        /// DHPBPolynomial's own coefficient properties.
        /// </summary>
        private static void Coefficient_Changed(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            (sender as DHPBPolynomial).UpdateOutputValues();
        }

        public String Expression
        {
            get { return (String)GetValue(ExpressionProperty); }
            set { SetValue(ExpressionProperty, value); }
        }

        public double Result
        {
            get { return (double)GetValue(ResultProperty); }
            set { SetValue(ResultProperty, value); }
        }

        /// <summary>
        /// The base template handling runs before the icon is set, and the icon is looked up under
        /// the key "PBPolynomial".
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            PART_ControlImage.Source = ImageHelper.CreateBitmapImage(PART_ControlImage, DHPBBase.GetIconUri("PBPolynomial"));
        }

        protected override void UpdateOutputValues()
        {
            // Input1 is read when this runs, so the outputs use the current input together with
            // whichever coefficient just changed.
            string expression;
            double result;
            // When a coefficient is invalid, Expression holds the message and Result is not updated.
            bool valid = DHPBRules.Polynomial(Input1, Coefficient0, Coefficient1, Coefficient2, Coefficient3, Coefficient4, Coefficient5, out expression, out result);
            // Expression is written on every call. If Coefficient2 becomes invalid, Expression
            // changes while Result keeps the last valid value.
            Expression = expression;
            if (valid)
            {
                Result = result;
            }
        }
    }
}
