/*
 * Validation rules that accept a value only when its text parses as a double or int within
 * MinValue..MaxValue inclusive, or, for strings, when a regex match covers the whole text. Each
 * reads value through ToString, so value must be non-null, and each returns ValidResult or a
 * failed result with a short message.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Globalization;

namespace DataHubWebView.Core
{
    public class DoubleValidator : BaseValidator
    {
        public DoubleValidator()
        {
        }

        public DoubleValidator(double min, double max)
        {
            MinValue = min;
            MaxValue = max;
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            double test;
            // Parses with the invariant culture, as the entry field shows and parses its text;
            // value must be non-null. NaN fails both comparisons and is reported as out of range.
            if (double.TryParse(value.ToString(), NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out test))
            {
                if (test >= MinValue && test <= MaxValue)
                {
                    return ValidationResult.ValidResult;
                }
                else
                {
                    return new ValidationResult(false, "Outside valid range");
                }
            }

            return new ValidationResult(false, "Not a double");
        }
    }

    public class IntegerValidator : BaseValidator
    {
        public IntegerValidator()
        {
        }

        public IntegerValidator(int min, int max)
        {
            MinValue = min;
            MaxValue = max;
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            int test;
            // Parses with the current thread culture under default integer styles: "12.0" or
            // "1,000" fail as "Not an integer", while a sign or surrounding spaces are allowed.
            if (int.TryParse(value.ToString(), out test))
            {
                // Inclusive bounds: with min 1 and max 10, both 1 and 10 pass and 11 fails.
                if (test >= MinValue && test <= MaxValue)
                {
                    return ValidationResult.ValidResult;
                }
                else
                {
                    return new ValidationResult(false, "Outside valid range");
                }
            }

            return new ValidationResult(false, "Not an integer");
        }
    }

    public class StringValidator : BaseValidator
    {
        public string Pattern { get; set; }

        public StringValidator()
        {
        }

        public StringValidator(string pattern)
        {
            Pattern = pattern;
        }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // A null or empty pattern accepts every value.
            if (string.IsNullOrEmpty(Pattern))
            {
                return ValidationResult.ValidResult;
            }

            Match m = Regex.Match(value.ToString(), Pattern);
            // Only the first match is compared with the full text: pattern "[0-9]+" on "12a"
            // matches "12", which differs, so it fails; pattern "a|ab" on "ab" also fails, because
            // the first match is "a".
            if (m.Success && m.Value.Equals(value.ToString()))
            {
                return ValidationResult.ValidResult;
            }

            return new ValidationResult(false, "Invalid string");
        }
    }
}
