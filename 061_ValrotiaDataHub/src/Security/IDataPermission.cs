using System;

namespace Valrotia.DataHub.Security
{
    /// <summary>
    /// Interface defining a DataHub data permission
    /// </summary>
    public interface IDataPermission : IBasePermission
    {
        /// <summary>
        /// DataDomainId and DataDomain name the same domain, once as an id and once by name.
        /// </summary>
        Guid DataDomainId { get; }
        string DataDomain { get; }  // name of domain

        /// <summary>
        /// When true, the permission matches data by pattern rather than by exact name.
        /// </summary>
        bool UsePatternMatch { get; }
    }
}
