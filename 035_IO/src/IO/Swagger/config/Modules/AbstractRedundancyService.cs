/*
 * Applies the same context-dropping adapter to the redundancy configuration: each public method
 * takes the NancyContext and forwards only its payload to a protected abstract overload that
 * subclasses implement.
 */
using IO.Swagger.config.Models;
using IO.Swagger.config.Utils;

using Nancy;
using NodaTime.Text;

namespace IO.Swagger.config.Modules {
    public abstract class AbstractRedundancyService : RedundancyService
    {
        public virtual RedundancyConfiguration GetConfiguration(NancyContext context) { return GetConfiguration(); }
        protected abstract RedundancyConfiguration GetConfiguration();
        public virtual ApiResponse SetConfiguration(NancyContext context, RedundancyConfiguration body) { return SetConfiguration(body); }
        protected abstract ApiResponse SetConfiguration(RedundancyConfiguration body);
    }
}
