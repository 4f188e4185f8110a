/*
 * Lists KEYWORD_ resource keys for single words: connection state, content nouns in singular and
 * plural, history, enable and disable forms, user roles, and organization, permission and
 * page-folder terms.
 */
namespace Valrotia.DataHubWebView.Literals.LocalizationResources.Keys {
  public static class KeyWords {
    /// <summary>
    /// Every key below starts with this prefix, so the prefix plus Page gives KEYWORD_Page, the
    /// same value as the Page field.
    /// </summary>
    public const string KEYWORD_Prefix = @"KEYWORD_";

    public const string Connected = @"KEYWORD_Connected";
    public const string Disconnected = @"KEYWORD_Disconnected";

    /// <summary>
    /// Page and Pages, Control and Controls, and Property and Properties are separate keys, so each
    /// singular and plural form has its own entry.
    /// </summary>
    public const string Page = @"KEYWORD_Page";
    public const string Pages = @"KEYWORD_Pages";
    public const string Control = @"KEYWORD_Control";
    public const string Controls = @"KEYWORD_Controls";
    public const string Property = @"KEYWORD_Property";
    public const string Properties = @"KEYWORD_Properties";
    public const string Binding = @"KEYWORD_Binding";
    public const string Expression = @"KEYWORD_Expression";
    public const string History = @"KEYWORD_History";
    public const string StatusHistory = @"KEYWORD_StatusHistory";
    /// <summary>
    /// Enable and Disable are kept apart from Enabled and Disabled, giving separate keys for the
    /// action and the resulting state.
    /// </summary>
    public const string Enable = @"KEYWORD_Enable";
    public const string Disable = @"KEYWORD_Disable";
    public const string Enabled = @"KEYWORD_Enabled";
    public const string Disabled = @"KEYWORD_Disabled";

    /// <summary>
    /// The four role keys run from Administrator through Designer and Operator to User.
    /// </summary>
    public const string Administrator = @"KEYWORD_Administrator";
    public const string Designer = @"KEYWORD_Designer";
    public const string Operator = @"KEYWORD_Operator";
    public const string User = @"KEYWORD_User";
    public const string Root = @"KEYWORD_Root";
    public const string Organization = @"KEYWORD_Organization";
    public const string PermissionContext = @"KEYWORD_PermissionContext";
    public const string MyPages = @"KEYWORD_MyPages";
    public const string Shared = @"KEYWORD_Shared";
    public const string Options = @"KEYWORD_Options";
  }
}
