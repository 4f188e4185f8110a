/*
 * Table, column and id parameter names for the GetColumnValueFromTableWhereId test method.
 */
namespace Valrotia.DataHub.Security.Literals.UriMapping.QueryParams {
	public static class Test
	{
		public const string TableName = "tablename";

		public const string ColumnName = "columnname";

		public const string Id = "id";
	}
}
