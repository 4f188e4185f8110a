/*
 * Validates a data domain for WPF binding: it must be a non-empty string of only ASCII letters,
 * digits, underscores, dots and hyphens.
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

	public class DomainValidationRule : ValidationRule
	{
		public DomainValidationRule()
		{
		}

		public override ValidationResult Validate(object value, CultureInfo cultureInfo)
		{
			string text = value as string;

			// A non-string value becomes null and fails; "site.cam-1" passes, while "site cam"
			// fails on the space.
			if (string.IsNullOrEmpty(text) || !Regex.IsMatch(text, "^[A-Za-z0-9_.\\-]+$"))
				return new ValidationResult(false, "Invalid data domain");

			return ValidationResult.ValidResult;
		}
	}
}
