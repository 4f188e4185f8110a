/*
 * Checks text input through one virtual IsValid: the base accepts anything, and subclasses either
 * parse a number and test an inclusive range or test a regular expression.
 */
using System;
using System.Text.RegularExpressions;

namespace Valrotia.DataHubWebView.Controls
{
    public class InputValidator
    {
        public virtual bool IsValid(string candidate)
        {
            return true;
        }
    }

    public class DoubleValidator : InputValidator
    {
        private double m_Minimum;
        private double m_Maximum;

        public override bool IsValid(string candidate)
        {
            double value;
            // TryParse uses the current culture and returns false for null or unparsable text, so
            // that input reaches the false return.
            if (double.TryParse(candidate, out value))
            {
                // Both bounds are inclusive: with 1 and 5, "5" passes and "5.1" fails.
                if (value >= m_Minimum && value <= m_Maximum)
                {
                    return true;
                }
            }
            return false;
        }
    }

    public class IntValidator : InputValidator
    {
        private int m_Minimum;
        private int m_Maximum;

        public override bool IsValid(string candidate)
        {
            int value;
            // Text with a fraction, such as "2.5", does not parse as int and fails.
            if (int.TryParse(candidate, out value))
            {
                if (value >= m_Minimum && value <= m_Maximum)
                {
                    return true;
                }
            }
            return false;
        }
    }

    public class StringValidator : InputValidator
    {
        private string m_Pattern;

        public override bool IsValid(string candidate)
        {
            // no pattern should mean anything goes
            if (string.IsNullOrEmpty(m_Pattern))
            {
                return true;
            }

            // otherwise require an exact match of the pattern to the candidate
            Match match = Regex.Match(candidate, m_Pattern);
            if (match.Success)
            {
                // Regex.Match returns the first match found anywhere, so this equality requires
                // that match to span the whole text: pattern \d+ on "12a" matches "12" and fails.
                if (match.Value.Equals(candidate))
                {
                    return true;
                }
            }

            return false;
        }
    }
}
