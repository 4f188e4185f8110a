namespace Valrotia.DataHub.Security {
    /// <summary>
    /// A role that applies to a web path within an organization.
    /// </summary>
    public interface IWebRole : IBaseRole {
        string WebPath { get; }
    }
}
