/*
 * Names the editor parameters that controls share under the EDITORPARAMETER_ key prefix. They
 * cover background and borders, content rendering, rotation and flipping, position and size,
 * data-binding state, tooltips and tags, map placement and target platforms.
 */
namespace Valrotia.DataHubWebView.Literals.LocalizationResources.Keys {
  public static class CommonControlParameters {
    /// <summary>
    /// Unlike the category prefix, this prefix ends in an underscore, so ContentX gives
    /// EDITORPARAMETER_ContentX, and adding the _ToolTip suffix gives
    /// EDITORPARAMETER_ContentX_ToolTip.
    /// </summary>
    public const string LabelKeyPrefix = @"EDITORPARAMETER_";
    // (see CommonControlParameterCategories.cs for ToolTipSuffix)

    public const string BackgroundBrush = @"BackgroundBrush";
    /// <summary>
    /// Each BackgroundImage entry starts with the name of the BackgroundImage category held in
    /// CommonControlParameterCategories, followed by the detail it sets: source, size, alignment,
    /// opacity, margin, rotation or flip.
    /// </summary>
    public const string BackgroundImageSource = @"BackgroundImageSource";
    public const string BackgroundImageWidth = @"BackgroundImageWidth";
    public const string BackgroundImageHeight = @"BackgroundImageHeight";
    public const string BackgroundImageAlignment = @"BackgroundImageAlignment";
    public const string BackgroundImageOpacity = @"BackgroundImageOpacity";
    public const string BackgroundImageMargin = @"BackgroundImageMargin";
    public const string BackgroundImageStaticRotation = @"BackgroundImageStaticRotation";
    public const string BackgroundImageXAxisFlip = @"BackgroundImageXAxisFlip";
    public const string BackgroundImageYAxisFlip = @"BackgroundImageYAxisFlip";
    public const string BorderBrush = @"BorderBrush";
    public const string BorderThickness = @"BorderThickness";
    public const string BorderCornerRadius = @"BorderCornerRadius";
    /// <summary>
    /// The InnerBorder entries mirror the three Border entries above, brush, thickness and corner
    /// radius, for a second border.
    /// </summary>
    public const string InnerBorderBrush = @"InnerBorderBrush";
    public const string InnerBorderThickness = @"InnerBorderThickness";
    public const string InnerBorderCornerRadius = @"InnerBorderCornerRadius";
    public const string ContentOpacity = @"ContentOpacity";
    public const string ShowOpaqueOnHoverInRunMode = @"ShowOpaqueOnHoverInRunMode";
    public const string ContentMargin = @"ContentMargin";
    public const string Cursor = @"Cursor";
    /// <summary>
    /// The three storyboard entries describe continuous rotation through duration, RPM and running
    /// state, kept apart from the static rotation entries below.
    /// </summary>
    public const string ContentRotationStoryboardDuration = @"ContentRotationStoryboardDuration";
    public const string ContentRotationStoryboardRPM = @"ContentRotationStoryboardRPM";
    public const string ContentRotationStoryboardIsRunning = @"ContentRotationStoryboardIsRunning";
    public const string ContentStaticRotation = @"ContentStaticRotation";
    public const string UseRenderTransformForStaticRotation = @"UseRenderTransformForStaticRotation";
    public const string ClipContent = @"ClipContent";
    public const string ContentXAxisFlip = @"ContentXAxisFlip";
    public const string ContentYAxisFlip = @"ContentYAxisFlip";
    /// <summary>
    /// ContentX, ContentY and ContentZ, together with width and height, hold position and size, and
    /// LockSizeAndPosition and FitPage follow them.
    /// </summary>
    public const string ContentX = @"ContentX";
    public const string ContentY = @"ContentY";
    public const string ContentZ = @"ContentZ";
    public const string ContentWidth = @"ContentWidth";
    public const string ContentHeight = @"ContentHeight";
    public const string LockSizeAndPosition = @"LockSizeAndPosition";
    public const string FitPage = @"FitPage";
    public const string ToolTipText = @"ToolTipText";
    public const string VisibleInRunMode = @"VisibleInRunMode";
    /// <summary>
    /// The data-binding keys cover a summary, state and quality strings, unauthorized data and bad
    /// data flags, a bad-data adornment and the alignment of the binding icon.
    /// </summary>
    public const string DataBindingSummary = @"DataBindingSummary";
    public const string DataBindingStateString = @"DataBindingStateString";
    public const string DataBindingUnauthorizedData = @"DataBindingUnauthorizedData";
    public const string DataBindingQualityString = @"DataBindingQualityString";
    public const string SomeDataIsUnauthorized = @"SomeDataIsUnauthorized";
    public const string SomeDataIsBad = @"SomeDataIsBad";
    public const string BadDataAdornment = @"BadDataAdornment";
    public const string DataBindingIconAlignment = @"DataBindingIconAlignment";
    public const string Tags = @"Tags";
    public const string MappingHostByMap = @"MappingHostMyMap";
    public const string MappingHostElementName = @"MappingHostElementName";
    /// <summary>
    /// Latitude and longitude are separate keys, so each coordinate gets its own label.
    /// </summary>
    public const string MappingLatitude = @"MappingLatitude";
    public const string MappingLongitude = @"MappingLongitude";
    public const string TargetPlatforms = @"TargetPlatforms";
  }
}
