/*
 * Lists resource keys for dialog button captions, each made of the BUTTONTEXT_ prefix and the
 * button name, from OK and Cancel through Apply and ExecuteNow.
 */
namespace Valrotia.DataHubWebView.Literals.LocalizationResources.Keys {
  public static class DialogButtonText {
    public const string OK = @"BUTTONTEXT_OK";
    public const string Cancel = @"BUTTONTEXT_Cancel";
    public const string Yes = @"BUTTONTEXT_Yes";
    public const string No = @"BUTTONTEXT_No";
    public const string Clear = @"BUTTONTEXT_Clear";
    public const string Delete = @"BUTTONTEXT_Delete";
    public const string Filter = @"BUTTONTEXT_Filter";
    public const string View = @"BUTTONTEXT_View";
    public const string CopySelected = @"BUTTONTEXT_CopySelected";
    public const string Reset = @"BUTTONTEXT_Reset";
    /// <summary>
    /// Reset and Revert are separate keys, so the two buttons can carry different text.
    /// </summary>
    public const string Revert = @"BUTTONTEXT_Revert";
    public const string Apply = @"BUTTONTEXT_Apply";
    public const string ExecuteNow = @"BUTTONTEXT_ExecuteNow";
  }
}
