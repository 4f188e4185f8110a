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
    /// Abstraction of <see cref="LicensingService"/> providing default implementations for every endpoint.
    /// </summary>
    public abstract class AbstractLicensingService : LicensingService
    {
        /// <summary>
        /// Endpoint GET: /licensing
        /// </summary>
        /// <seealso cref="LicensingService" />
        /// <remarks>Get the current Licence configuration</remarks>
        /// <return><c>LicensingConfiguration</c> - the result object.</return>
        protected abstract LicensingConfiguration GetConfiguration();

        /// <summary>
        /// Context wrapper; by default it delegates to the parameterless overload.
        /// </summary>
        public virtual LicensingConfiguration GetConfiguration(NancyContext context)
        {
            return GetConfiguration();
        }

        /// <summary>
        /// Endpoint POST: /licensing
        /// </summary>
        /// <seealso cref="LicensingService" />
        /// <remarks>Configure the Licence</remarks>
        /// <return><c>ApiResponse</c> - the result object.</return>
        protected abstract ApiResponse SetConfiguration(LicensingConfiguration body);

        /// <summary>
        /// Does no null check of its own and relies on the module's precondition on the body.
        /// </summary>
        public virtual ApiResponse SetConfiguration(NancyContext context, LicensingConfiguration body)
        {
            return SetConfiguration(body);
        }
    }
}
