/*
 * True/false choice whose int values are 1 for True and 0 for False.
 */
namespace Valrotia.DataHubWebView.PropertyEditors
{
  public enum TrueFalseEnum : int
  {
    True = 1,
    False = 0,
  }
}
