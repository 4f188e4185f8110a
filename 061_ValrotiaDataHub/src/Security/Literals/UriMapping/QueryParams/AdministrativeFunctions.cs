/*
 * Query parameter names that select an administrative function and pass its parameters.
 */
namespace Valrotia.DataHub.Security.Literals.UriMapping.QueryParams {
	public static class AdministrativeFunctions {
		public const string Function = "function";

		public const string Parameters = "parameters";
	}
}
