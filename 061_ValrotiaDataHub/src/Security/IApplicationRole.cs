/*
 * A role that also names its application, by Guid and by name.
 */
using System;

namespace Valrotia.DataHub.Security {
    public interface IApplicationRole : IBaseRole {
        Guid ApplicationId { get; }
        string Application { get; }
    }
}
