/*
 * WPF validation rule whose Validate returns a valid result with no error content for every input.
 */
namespace DataHubWebView.Core
{
  using System.Globalization;
  using System.Windows.Controls;

  public class BaseValidator : ValidationRule
  {
    public double MinValue { get; set; }

    public double MaxValue { get; set; }

    public override ValidationResult Validate(object value, CultureInfo cultureInfo)
    {
      return new ValidationResult(true, null);
    }
  }
}
