/*
 * Validates a point prefix for WPF binding: it must be a non-empty string of only ASCII letters,
 * digits and underscores.
 */
using System.CodeDom.Compiler;
using System.Text.RegularExpressions;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Markup;

using System.Windows.Media.Animation;

namespace Plugin_Camera
{
	using System.Globalization;
	using System.Windows;

	public class PrefixValidationRule : ValidationRule
	{
		public PrefixValidationRule()
		{
		}

		public override ValidationResult Validate(object value, CultureInfo cultureInfo)
		{
			string text = value as string;

			// Unlike the data domain rule, dots and hyphens fail; "cam_01" passes, while "cam-01"
			// does not.
			if (string.IsNullOrEmpty(text) || !Regex.IsMatch(text, "^[A-Za-z0-9_]+$"))
				return new ValidationResult(false, "Invalid point prefix");

			return ValidationResult.ValidResult;
		}
	}
}
