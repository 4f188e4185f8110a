using System;

namespace Valrotia.DataHubWebView.Controls
{
    /// <summary>
    /// The computation rules of the program blocks (DHPB*): each block passes its inputs here and
    /// publishes what comes back as its output properties.
    /// </summary>
    public static class DHPBRules
    {
        /// <summary>
        /// The calculator's outputs (DHPBCalculator), or null when either input is NaN.
        /// </summary>
        public static CalculatorOutputs Calculate(double input1, double input2)
        {
            if(double.IsNaN(input1)) return null;
            if(double.IsNaN(input2)) return null;

            CalculatorOutputs o = new CalculatorOutputs();

            o.Sum = input1+input2;
            o.Difference = input1-input2;
            o.AbsoluteDifference = Math.Abs(input1-input2);
            o.Product = input1*input2;
            // A zero divisor publishes NaN here instead of the infinity that double division would
            // give.
            o.Quotient = input2 == 0 ? double.NaN : input1/input2;
            // Double remainder keeps the sign of input1 and yields NaN when input2 is zero. It
            // must be set before IntegerQuotient, which reads it back.
            o.Modulo = input1%input2;
            // Subtracting the remainder first makes the division exact, for example 7 and 2 give
            // remainder 1 and (7-1)/2 = 3. Convert.ToInt32 then only removes floating error, and
            // the result is stored back as a double.
            o.IntegerQuotient = input2 == 0 ? double.NaN : Convert.ToInt32((input1-o.Modulo)/input2);
            o.LogicalAnd = Convert.ToBoolean(input1) && Convert.ToBoolean(input2);
            o.LogicalOr = Convert.ToBoolean(input1) || Convert.ToBoolean(input2);
            o.LogicalXor = Convert.ToBoolean(input1) ^ Convert.ToBoolean(input2);
            // Logarithm of input1 to base input2, for example 8 and 2 give 3.
            o.Log = Math.Log(input1, input2);
            o.Maximum = Math.Max(input1, input2);
            o.Minimum = Math.Min(input1, input2);
            o.Power = Math.Pow(input1, input2);
            // Math.Round accepts only 0 to 15 fractional digits, so input2 is clamped into that
            // range first. Convert.ToInt32 rounds half to even, so 3.14159 with 2.7 uses 3 digits
            // and gives 3.142, while 2.5 digits becomes 2.
            o.Round = Math.Round(input1, Convert.ToInt32(Math.Min(Math.Max(0, input2), 15)));
            return o;
        }

        public class CalculatorOutputs
        {
            public double Sum, Difference, AbsoluteDifference, Product, Quotient, IntegerQuotient, Modulo, Minimum, Maximum, Log, Power, Round;
            public bool LogicalAnd, LogicalOr, LogicalXor;
        }

        /// <summary>
        /// The comparator's flags (DHPBComparator): within tolerance the two inputs count as equal.
        /// </summary>
        public static void Compare(double input1, double input2, double tolerance, out bool isEqualTo, out bool isNotEqualTo, out bool isGreaterThan, out bool isGreaterThanOrEqualTo, out bool isLessThan, out bool isLessThanOrEqualTo)
        {
            // A difference smaller than tolerance counts as equal, so both "or equal" flags hold
            // then. With tolerance 0.001, inputs 5.0 and 5.0005 give equal, less-or-equal and
            // greater-or-equal all true.
            isLessThanOrEqualTo = (input1 < input2) || Math.Abs(input1 - input2) < tolerance;
            isGreaterThanOrEqualTo = (input1 > input2) || Math.Abs(input1 - input2) < tolerance;

            // Strict flags need a gap of at least tolerance, so they are false whenever IsEqualTo
            // is true. Inputs 5.0 and 5.002 give IsLessThan true and IsEqualTo false.
            isLessThan = input2 - input1 >= tolerance;
            isGreaterThan = input1 - input2 >= tolerance;

            isEqualTo = Math.Abs(input1 - input2) < tolerance;
            isNotEqualTo = Math.Abs(input1 - input2) >= tolerance;
        }

        /// <summary>
        /// The polynomial's expression and value at input1 (DHPBPolynomial); false, with the
        /// message in expression, when a coefficient is NaN.
        /// </summary>
        public static bool Polynomial(double input1, double coefficient0, double coefficient1, double coefficient2, double coefficient3, double coefficient4, double coefficient5, out string expression, out double result)
        {
            // The coefficients are checked from order 0 upward, and the first NaN found is the one
            // reported. When that happens, Expression holds the message and Result is not updated.
            if (Double.IsNaN(coefficient0))
            {
                expression = "Invalid coefficient for order 0";
                result = Double.NaN;
                return false;
            }

            if (Double.IsNaN(coefficient1))
            {
                expression = "Invalid coefficient for order 1";
                result = Double.NaN;
                return false;
            }

            if (Double.IsNaN(coefficient2))
            {
                expression = "Invalid coefficient for order 2";
                result = Double.NaN;
                return false;
            }

            if (Double.IsNaN(coefficient3))
            {
                expression = "Invalid coefficient for order 3";
                result = Double.NaN;
                return false;
            }

            if (Double.IsNaN(coefficient4))
            {
                expression = "Invalid coefficient for order 4";
                result = Double.NaN;
                return false;
            }

            if (Double.IsNaN(coefficient5))
            {
                expression = "Invalid coefficient for order 5";
                result = Double.NaN;
                return false;
            }

            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // Terms are appended from the highest order down, so the text reads in standard
            // descending form. For example, c2 = -1, c1 = 3, c0 = 0 gives "-x²+3x".
            sb.Append(FormatTerm(coefficient5, 5));
            sb.Append(FormatTerm(coefficient4, 4));
            sb.Append(FormatTerm(coefficient3, 3));
            sb.Append(FormatTerm(coefficient2, 2));
            sb.Append(FormatTerm(coefficient1, 1));
            sb.Append(FormatTerm(coefficient0, 0));
            expression = sb.ToString();
            // Each positive term is prefixed with '+', so a leading one is stripped. For example,
            // with only coefficient5 = 2 and coefficient0 = 1, "+2x^5+1" becomes "2x^5+1". If
            // every coefficient is zero, Expression ends up empty.
            if (expression.StartsWith("+", StringComparison.Ordinal))
            {
                expression = expression.Substring(1);
            }
            // A NaN input yields a NaN Result, but Expression is still rebuilt from the
            // coefficients.
            if (!Double.IsNaN(input1))
            {
                // This evaluates c5·x⁵ + … + c0 directly. For example, with x = 2, c2 = 1 and c0 =
                // 3, the result is 7.
                result = (coefficient5 * Math.Pow(input1, 5) + coefficient4 * Math.Pow(input1, 4) + coefficient3 * Math.Pow(input1, 3) + coefficient2 * Math.Pow(input1, 2) + coefficient1 * input1 + coefficient0);
            }
            else
            {
                result = Double.NaN;
            }
            return true;
        }

        /// <summary>
        /// Returns one signed term of the polynomial, or an empty string when the coefficient is
        /// zero.
        /// </summary>
        private static String FormatTerm(double coefficient, int order)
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

        /// <summary>
        /// The range mapper's output (DHPBRangeMapper): input1 mapped from [minimumInput,
        /// maximumInput] onto [minimumOutput, maximumOutput].
        /// </summary>
        public static double MapRange(double input1, bool isLinearMapping, bool clampMinimum, bool clampMaximum, double minimumInput, double maximumInput, double minimumOutput, double maximumOutput, bool convertOutputToInteger)
        {
            double resultValue;

            if (isLinearMapping)
            {
                // Clamp checks come before the degenerate-range checks, so a clamped input yields
                // the bound output even when the ranges are zero-width.
                if(clampMinimum && (input1 <= minimumInput))
                {
                    resultValue =  minimumOutput;
                }
                else if (clampMaximum && (input1 >= maximumInput))
                {
                    resultValue = maximumOutput;
                }
                else if(maximumOutput == minimumOutput)
                {
                    resultValue = minimumOutput;
                }
                else if(maximumInput == minimumInput)
                {
                    resultValue =  minimumOutput;
                }
                else
                {
                    // Linear interpolation. With inputs 0..100, outputs 0..10 and input1 25, the
                    // result is 25/100*10+0 = 2.5. Without clamping, inputs outside the range
                    // extrapolate, so input1 150 gives 15.
                    resultValue =  (input1 - minimumInput) / (maximumInput - minimumInput) * (maximumOutput - minimumOutput) + minimumOutput;
                }
            }
            else
            {
                // Non-linear mapping is not computed, so the output is NaN. Math.Floor leaves NaN
                // unchanged.
                resultValue =  double.NaN;
            }

            if (convertOutputToInteger)
            {
                // Floor rounds toward negative infinity, so 2.7 gives 2 and -2.3 gives -3. The
                // value stays a double.
                resultValue = Math.Floor(resultValue);
            }

            return resultValue;
        }
    }
}
