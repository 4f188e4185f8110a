/*
 * Holds property names that a report entry may carry, each value equal to its member name, for
 * example "SortKey".
 */
namespace Valrotia.DataHub.Security.Literals.Reporting {
    public static class ReportProperties {
        public const string
            Title = "Title",
            Description = "Description",
            IncludeInSummary = "IncludeInSummary",
            ExpectedRows = "ExpectedRows",
            ErrorMessage = "ErrorMessage",
            SortKey = "SortKey";
    }
}
