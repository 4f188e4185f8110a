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
    /// Abstraction of <see cref="EmailService"/> providing default implementations for every endpoint.
    /// </summary>
    public abstract class AbstractEmailService : EmailService
    {
        /// <summary>
        /// Endpoint GET: /email
        /// </summary>
        /// <seealso cref="EmailService" />
        /// <remarks>Get the current email configuration</remarks>
        /// <return><c>EmailConfiguration</c> - the result object.</return>
        protected abstract EmailConfiguration GetConfiguration();

        /// <summary>
        /// Context wrapper; by default it delegates to the parameterless overload.
        /// </summary>
        public virtual EmailConfiguration GetConfiguration(NancyContext context)
        {
            return GetConfiguration();
        }

        /// <summary>
        /// Endpoint POST: /email
        /// </summary>
        /// <seealso cref="EmailService" />
        /// <remarks>Configure the parameters of the Email plugin</remarks>
        /// <return><c>ApiResponse</c> - the result object.</return>
        protected abstract ApiResponse SetConfiguration(EmailConfiguration body);

        /// <summary>
        /// Does no null check of its own and relies on the module's precondition on the body.
        /// </summary>
        public virtual ApiResponse SetConfiguration(NancyContext context, EmailConfiguration body)
        {
            return SetConfiguration(body);
        }
    }
}
