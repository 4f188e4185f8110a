/*
 * Holds the 'includeinactive' flag described in the SecurityAdmin Get method docs.
 */
namespace Valrotia.DataHub.Security.Literals.UriMapping.QueryParams {
    public static class Miscellaneous {
	    public const string IncludeInactive = "includeinactive";
    }
}
