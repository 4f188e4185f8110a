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
    /// Abstraction of <see cref="GeneralhistorianService"/> providing default implementations for every endpoint.
    /// </summary>
    public abstract class AbstractGeneralhistorianService : GeneralhistorianService
    {
        /// <summary>
        /// Endpoint GET: /generalhistorian
        /// </summary>
        /// <seealso cref="GeneralhistorianService" />
        /// <remarks>Get the current General Historian configuration</remarks>
        /// <return><c>GeneralHistorianConfiguration</c> - the result object.</return>
        protected abstract GeneralHistorianConfiguration GetConfiguration();

        /// <summary>
        /// Context wrapper; by default it delegates to the parameterless overload.
        /// </summary>
        public virtual GeneralHistorianConfiguration GetConfiguration(NancyContext context)
        {
            return GetConfiguration();
        }

        /// <summary>
        /// Endpoint GET: /generalhistorian/getStatusInformation
        /// </summary>
        /// <seealso cref="GeneralhistorianService" />
        /// <remarks>Get the current General Historian status. Contains info about the number of points and health of the General Historian plugin.</remarks>
        /// <return><c>GeneralHistorianStatusInformation</c> - the result object.</return>
        protected abstract GeneralHistorianStatusInformation GetStatusInformation();

        /// <summary>
        /// Status is read on every call through the implementation; nothing is cached at this
        /// level.
        /// </summary>
        public virtual GeneralHistorianStatusInformation GetStatusInformation(NancyContext context)
        {
            return GetStatusInformation();
        }

        /// <summary>
        /// Endpoint POST: /generalhistorian
        /// </summary>
        /// <seealso cref="GeneralhistorianService" />
        /// <remarks>Configure the General Historian plugin</remarks>
        /// <return><c>ApiResponse</c> - the result object.</return>
        protected abstract ApiResponse SetConfiguration(GeneralHistorianConfiguration body);

        /// <summary>
        /// Does no null check of its own and relies on the module's precondition on the body.
        /// </summary>
        public virtual ApiResponse SetConfiguration(NancyContext context, GeneralHistorianConfiguration body)
        {
            return SetConfiguration(body);
        }
    }
}
