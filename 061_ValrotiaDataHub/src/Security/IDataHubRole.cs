namespace Valrotia.DataHub.Security {
    /// <summary>
    /// A role that applies to the whole DataHub within an organization.
    /// </summary>
    public interface IDataHubRole : IBaseRole {
    }
}
