using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace Valrotia.DataHubWebView.Controls
{
    public class DHPBPolynomial : DHPBBase
    {
        public static readonly DependencyProperty Coefficient0Property = DependencyProperty.Register("Coefficient0", typeof(double), typeof(DHPBPolynomial), new PropertyMetadata(0.0d, Coefficient_Changed));
        public static readonly DependencyProperty Coefficient1Property = DependencyProperty.Register("Coefficient1", typeof(double), typeof(DHPBPolynomial), new PropertyMetadata(0.0d, Coefficient_Changed));
        public static readonly DependencyProperty Coefficient2Property = DependencyProperty.Register("Coefficient2", typeof(double), typeof(DHPBPolynomial), new PropertyMetadata(0.0d, Coefficient_Changed));
        public static readonly DependencyProperty Coefficient3Property = DependencyProperty.Register("Coefficient3", typeof(double), typeof(DHPBPolynomial), new PropertyMetadata(0.0d, Coefficient_Changed));
        public static readonly DependencyProperty Coefficient4Property = DependencyProperty.Register("Coefficient4", typeof(double), typeof(DHPBPolynomial), new PropertyMetadata(0.0d, Coefficient_Changed));
        public static readonly DependencyProperty Coefficient5Property = DependencyProperty.Register("Coefficient5", typeof(double), typeof(DHPBPolynomial), new PropertyMetadata(0.0d, Coefficient_Changed));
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
        /// This is shared by all six coefficient properties, so any coefficient change recomputes
        /// both Expression and Result.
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

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            PART_ControlImage.Source = ImageHelper.CreateBitmapImage(PART_ControlImage, DHPBBase.GetIconUri("PBPolynomial"));
        }

        protected override void UpdateOutputValues()
        {
            // The coefficients are checked from order 0 upward, and the first NaN found is the one
            // reported. When that happens, Expression holds the message and Result is not updated.
            if (Double.IsNaN(Coefficient0))
            {
                Expression = "Invalid coefficient for order 0";
                return;
            }

            if (Double.IsNaN(Coefficient1))
            {
                Expression = "Invalid coefficient for order 1";
                return;
            }

            if (Double.IsNaN(Coefficient2))
            {
                Expression = "Invalid coefficient for order 2";
                return;
            }

            if (Double.IsNaN(Coefficient3))
            {
                Expression = "Invalid coefficient for order 3";
                return;
            }

            if (Double.IsNaN(Coefficient4))
            {
                Expression = "Invalid coefficient for order 4";
                return;
            }

            if (Double.IsNaN(Coefficient5))
            {
                Expression = "Invalid coefficient for order 5";
                return;
            }

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // Terms are appended from the highest order down, so the text reads in standard
            // descending form. For example, c2 = -1, c1 = 3, c0 = 0 gives "-x²+3x".
            sb.Append(FormatTerm(Coefficient5, 5));
            sb.Append(FormatTerm(Coefficient4, 4));
            sb.Append(FormatTerm(Coefficient3, 3));
            sb.Append(FormatTerm(Coefficient2, 2));
            sb.Append(FormatTerm(Coefficient1, 1));
            sb.Append(FormatTerm(Coefficient0, 0));
            Expression = sb.ToString();
            // Each positive term is prefixed with '+', so a leading one is stripped. For example,
            // with only Coefficient5 = 2 and Coefficient0 = 1, "+2x^5+1" becomes "2x^5+1". If
            // every coefficient is zero, Expression ends up empty.
            if (Expression.StartsWith("+", StringComparison.Ordinal))
            {
                Expression = Expression.Substring(1);
            }
            // A NaN input yields a NaN Result, but Expression is still rebuilt from the
            // coefficients.
            if (!Double.IsNaN(Input1))
            {
                // This evaluates c5·x⁵ + … + c0 directly. For example, with x = 2, c2 = 1 and c0 =
                // 3, the result is 7.
                Result = (Coefficient5 * Math.Pow(Input1, 5) + Coefficient4 * Math.Pow(Input1, 4) + Coefficient3 * Math.Pow(Input1, 3) + Coefficient2 * Math.Pow(Input1, 2) + Coefficient1 * Input1 + Coefficient0);
            }
            else
            {
                Result = Double.NaN;
            }

        }

        /// <summary>
        /// Returns one signed term of the polynomial, or an empty string when the coefficient is
        /// zero.
        /// </summary>
        private String FormatTerm(double coefficient, int order)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // A zero coefficient produces no text at all, which drops the term from the
            // expression.
            if (coefficient != 0)
            {
                if (coefficient > 0)
                {
                    sb.Append('+');
                }
            }
            else
            {
                return sb.ToString();
            }

            // A coefficient of -1 on a non-constant term prints only the sign, so -x² is shown
            // instead of -1x². Other negatives get their '-' from ToString(), not from this
            // method.
            if (coefficient == -1 && order > 0)
            {
                sb.Append('-');
            }
            else if (coefficient != 1 || order == 0)
            {
                // ToString() uses the current culture, so the decimal separator in Expression
                // follows the user's locale.
                sb.Append(coefficient.ToString());
            }

            if (order > 0)
            {
                sb.Append('x');
                if (order > 1)
                {
                    // Orders 2 and 3 use superscript characters. Higher orders fall back to caret
                    // notation, such as x^4.
                    if (order == 2)
                    {
                        sb.Append('²');
                    }
                    else if (order == 3)
                    {
                        sb.Append('³');
                    }
                    else
                    {
                        sb.Append('^');
                        sb.Append(order);
                    }
                }
            }

            return sb.ToString();
        }
    }
}
