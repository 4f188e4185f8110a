/*
 * Declares a settable string dictionary of properties tied to a user and a context.
 */
using System.Collections.Generic;

namespace Valrotia.DataHub.Configuration {
    public interface IWebProperties {
        string User { get; set; }
        string Context { get; set; }
        IDictionary<string, string> Properties { get; set; }
    }
}
