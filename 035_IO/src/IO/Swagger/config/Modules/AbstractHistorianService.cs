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
    /// Abstraction of <see cref="HistorianService"/> providing default implementations for every endpoint.
    /// </summary>
    public abstract class AbstractHistorianService : HistorianService
    {
        /// <summary>
        /// Endpoint GET: /historian
        /// </summary>
        /// <seealso cref="HistorianService" />
        /// <remarks>Get the current Historian configuration</remarks>
        /// <return><c>HistorianConfiguration</c> - the result object.</return>
        protected abstract HistorianConfiguration GetConfiguration();

        /// <summary>
        /// Context wrapper; by default it delegates to the parameterless overload.
        /// </summary>
        public virtual HistorianConfiguration GetConfiguration(NancyContext context)
        {
            return GetConfiguration();
        }

        /// <summary>
        /// Endpoint POST: /historian
        /// </summary>
        /// <seealso cref="HistorianService" />
        /// <remarks>Configure the Historian plugin</remarks>
        /// <return><c>ApiResponse</c> - the result object.</return>
        protected abstract ApiResponse SetConfiguration(HistorianConfiguration body);

        /// <summary>
        /// Does no null check of its own and relies on the module's precondition on the body.
        /// </summary>
        public virtual ApiResponse SetConfiguration(NancyContext context, HistorianConfiguration body)
        {
            return SetConfiguration(body);
        }
    }
}
