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
    /// Abstraction of <see cref="FeaturesService"/> providing default implementations for every endpoint.
    /// </summary>
    public abstract class AbstractFeaturesService : FeaturesService
    {
        /// <summary>
        /// Endpoint GET: /features
        /// </summary>
        /// <seealso cref="FeaturesService" />
        /// <remarks>Get the configuration for all features</remarks>
        /// <return><c>FeaturesConfiguration</c> - the result object.</return>
        protected abstract FeaturesConfiguration GetConfiguration();

        /// <summary>
        /// Context wrapper; by default it delegates to the parameterless overload.
        /// </summary>
        public virtual FeaturesConfiguration GetConfiguration(NancyContext context)
        {
            return GetConfiguration();
        }

        /// <summary>
        /// Endpoint POST: /features
        /// </summary>
        /// <seealso cref="FeaturesService" />
        /// <remarks>Enable/disable the different features</remarks>
        /// <return><c>ApiResponse</c> - the result object.</return>
        protected abstract ApiResponse SetConfiguration(FeaturesConfiguration body);

        /// <summary>
        /// Does no null check of its own and relies on the module's precondition on the body.
        /// </summary>
        public virtual ApiResponse SetConfiguration(NancyContext context, FeaturesConfiguration body)
        {
            return SetConfiguration(body);
        }
    }
}
