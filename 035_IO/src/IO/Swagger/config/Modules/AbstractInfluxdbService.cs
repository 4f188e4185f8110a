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
    /// Abstraction of <see cref="InfluxdbService"/> providing default implementations for every endpoint.
    /// </summary>
    public abstract class AbstractInfluxdbService : InfluxdbService
    {
        /// <summary>
        /// Endpoint GET: /influxdb
        /// </summary>
        /// <seealso cref="InfluxdbService" />
        /// <remarks>Get the current Influx DB configuration</remarks>
        /// <return><c>InfluxConfiguration</c> - the result object.</return>
        protected abstract InfluxConfiguration GetConfiguration();

        /// <summary>
        /// Context wrapper; by default it delegates to the parameterless overload.
        /// </summary>
        public virtual InfluxConfiguration GetConfiguration(NancyContext context)
        {
            return GetConfiguration();
        }

        /// <summary>
        /// Endpoint GET: /influxdb/getStatusInformation
        /// </summary>
        /// <seealso cref="InfluxdbService" />
        /// <remarks>Get the current Influx DB status. Contains info about the number of points and health of the Influx DB plugin.</remarks>
        /// <return><c>InfluxDBStatusInformation</c> - the result object.</return>
        protected abstract InfluxDBStatusInformation GetStatusInformation();

        /// <summary>
        /// Status comes straight from the implementation; the context is not used.
        /// </summary>
        public virtual InfluxDBStatusInformation GetStatusInformation(NancyContext context)
        {
            return GetStatusInformation();
        }

        /// <summary>
        /// Endpoint POST: /influxdb
        /// </summary>
        /// <seealso cref="InfluxdbService" />
        /// <remarks>Configure the Influx DB plugin</remarks>
        /// <return><c>ApiResponse</c> - the result object.</return>
        protected abstract ApiResponse SetConfiguration(InfluxConfiguration body);

        /// <summary>
        /// Does no null check of its own and relies on the module's precondition on the body.
        /// </summary>
        public virtual ApiResponse SetConfiguration(NancyContext context, InfluxConfiguration body)
        {
            return SetConfiguration(body);
        }
    }
}
