/*
 * Holds the prefixes for page property resource keys, one each for category, category help, label
 * and description, all ending in an underscore, plus the key for the untitled-page text.
 */
namespace Valrotia.DataHubWebView.Literals.LocalizationResources.Keys {
  public static class PageProperties {
    public const string CategoryPrefix = @"PAGEPROPERTY_Category_";
    public const string CategoryHelpInfoPrefix = @"PAGEPROPERTY_CategoryHelpInfo_";
    public const string LabelPrefix = @"PAGEPROPERTY_Label_";
    public const string DescriptionPrefix = @"PAGEPROPERTY_Description_";
    public const string UntitledPageText = @"PAGEPROPERTY_UntitledPageText";
  }
}
