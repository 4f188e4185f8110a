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
    /// Abstraction of <see cref="GeneralService"/> providing default implementations for every endpoint.
    /// </summary>
    public abstract class AbstractGeneralService : GeneralService
    {
        /// <summary>
        /// Endpoint GET: /general
        /// </summary>
        /// <seealso cref="GeneralService" />
        /// <remarks>Get the current General configuration</remarks>
        /// <return><c>GeneralConfiguration</c> - the result object.</return>
        protected abstract GeneralConfiguration GetConfiguration();

        /// <summary>
        /// Context wrapper; by default it delegates to the parameterless overload.
        /// </summary>
        public virtual GeneralConfiguration GetConfiguration(NancyContext context)
        {
            return GetConfiguration();
        }

        /// <summary>
        /// Endpoint POST: /general
        /// </summary>
        /// <seealso cref="GeneralService" />
        /// <remarks>Configure the General</remarks>
        /// <return><c>ApiResponse</c> - the result object.</return>
        protected abstract ApiResponse SetConfiguration(GeneralConfiguration body);

        /// <summary>
        /// Does no null check of its own and relies on the module's precondition on the body.
        /// </summary>
        public virtual ApiResponse SetConfiguration(NancyContext context, GeneralConfiguration body)
        {
            return SetConfiguration(body);
        }
    }
}
