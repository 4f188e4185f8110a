/*
 * Names the properties of a data point: display name, label, point name, quality, timestamp,
 * value, the combined value-quality-time entry, and table data.
 */
namespace Valrotia.DataHubWebView.Literals.DataHub.DataPoint {
  public static class Properties {
    public const string DisplayName = @"DisplayName";
    public const string Label = @"Label";
    public const string Point = @"Point";
    public const string PointName = @"PointName";
    public const string Quality = @"Quality";
    public const string QualityName = @"QualityName";
    public const string Timestamp = @"Timestamp";
    public const string Value = @"Value";
    public const string VQT = @"Vqt";
    public const string Table = @"TableData";
    /// <summary>
    /// TableColumns and TableRows extend the Table value with a dot, so they read as paths nested
    /// under TableData.
    /// </summary>
    public const string TableColumns = @"TableData.Columns";
    public const string TableRows = @"TableData.Rows";
  }
}
