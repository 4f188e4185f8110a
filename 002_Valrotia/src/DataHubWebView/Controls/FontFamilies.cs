using System.ComponentModel.DataAnnotations;

namespace Valrotia.DataHubWebView.Controls
{
    /// <summary>
    /// Members with a Display name map to font names that contain spaces; the others use the member
    /// name as it stands.
    /// </summary>
    public enum FontFamilies
    {
        Algerian,
        Arial,
        [Display(Name = "Arial Black")]
        Arial_Black,
        Calibri,
        Cambria,
        [Display(Name = "Cambria Math")]
        Cambria_Math,
        Candara,
        [Display(Name = "Comic Sans MS")]
        Comic_Sans_MS,
        Consolas,
        Georgia,
        Impact,
        [Display(Name = "Lucida Grande")]
        Lucida_Grande,
        [Display(Name = "Lucida Sans Unicode")]
        Lucida_Sans_Unicode,
        Symbol,
        Tahoma,
        [Display(Name = "Times New Roman")]
        Times_New_Roman,
        Verdana,
        Webdings,
        Wingdings
    }
}
