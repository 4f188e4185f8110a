/*
 * Holds the key prefix, the tooltip suffix and the names of the shared editor parameter
 * categories.
 */
namespace Valrotia.DataHubWebView.Literals.LocalizationResources.Keys {
  public static class CommonControlParameterCategories {
    /// <summary>
    /// There is no separator after the prefix, so DataBinding gives
    /// EDITORPARAMETERCATEGORY_CommonDataBinding, and adding ToolTipSuffix gives
    /// EDITORPARAMETERCATEGORY_CommonDataBinding_ToolTip.
    /// </summary>
    public const string LabelKeyPrefix = @"EDITORPARAMETERCATEGORY_Common";
    public const string ToolTipSuffix = @"_ToolTip";

    public const string BackgroundAndBorder = @"BackgroundAndBorder";
    public const string BackgroundImage = @"BackgroundImage";
    public const string ContentRendering = @"ContentRendering";
    public const string ContentPositionAndSize = @"ContentPositionAndSize";
    public const string ContentAnimation = @"ContentAnimation";
    public const string DataBinding = @"DataBinding";
    public const string ToolTipAndTags = @"ToolTipAndTags";
    public const string Mapping = @"Mapping";
    public const string PlatformSupport = @"PlatformSupport";
  }
}
