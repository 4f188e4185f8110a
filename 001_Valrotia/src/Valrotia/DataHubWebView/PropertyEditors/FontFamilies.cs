/*
 * Font family choices numbered 0 to 18 in alphabetical order; single-word names carry no
 * annotation.
 */
namespace Valrotia.DataHubWebView.PropertyEditors
{
  public enum FontFamilies : int
  {
    Algerian = 0,
    Arial = 1,
    /// <summary>
    /// Every member whose name contains underscores carries this annotation with ReplaceUnderscores
    /// set, so a new multi-word entry should follow the same pattern.
    /// </summary>
    [EnumEnumeratorAnnotation(ReplaceUnderscores = true)]
    Arial_Black = 2,
    Calibri = 3,
    Cambria = 4,
    [EnumEnumeratorAnnotation(ReplaceUnderscores = true)]
    Cambria_Math = 5,
    Candara = 6,
    [EnumEnumeratorAnnotation(ReplaceUnderscores = true)]
    Comic_Sans_MS = 7,
    Consolas = 8,
    Georgia = 9,
    Impact = 10,
    [EnumEnumeratorAnnotation(ReplaceUnderscores = true)]
    Lucida_Grande = 11,
    [EnumEnumeratorAnnotation(ReplaceUnderscores = true)]
    Lucida_Sans_Unicode = 12,
    Symbol = 13,
    Tahoma = 14,
    [EnumEnumeratorAnnotation(ReplaceUnderscores = true)]
    Times_New_Roman = 15,
    Verdana = 16,
    Webdings = 17,
    Wingdings = 18,
  }
}
