using System;
using Nancy;
using Nancy.ModelBinding;
using Nancy.Routing;
using Sharpility.Base;
using Sharpility.Util;
using IO.Swagger.config.Models;
using IO.Swagger.config.Utils;
using Environment = System.Environment;

namespace IO.Swagger.config.Modules
{
    /// <summary>
    /// Abstraction of <see cref="BridgingService"/> providing default implementations for every endpoint.
    /// </summary>
    public abstract class AbstractBridgingService : BridgingService
    {
        /// <summary>
        /// Endpoint GET: /bridging
        /// </summary>
        /// <seealso cref="BridgingService" />
        /// <remarks>Get the bridging configurations</remarks>
        /// <return><c>BridgingConfiguration</c> - the result object.</return>
        protected abstract BridgingConfiguration GetConfiguration();

        /// <summary>
        /// Context wrapper that a subclass can override; by default it delegates to the
        /// parameterless overload.
        /// </summary>
        public virtual BridgingConfiguration GetConfiguration(NancyContext context)
        {
            return GetConfiguration();
        }

        /// <summary>
        /// Endpoint POST: /bridging
        /// </summary>
        /// <seealso cref="BridgingService" />
        /// <remarks>Add a new bridging configuration</remarks>
        /// <return><c>ApiResponse</c> - the result object.</return>
        protected abstract ApiResponse SetConfiguration(BridgingConfiguration body);

        /// <summary>
        /// Does no null check of its own and relies on the module having rejected a missing body.
        /// </summary>
        public virtual ApiResponse SetConfiguration(NancyContext context, BridgingConfiguration body)
        {
            return SetConfiguration(body);
        }
    }
}
