/*
 * Base for about services: the context-taking overload ignores the request and delegates to a
 * parameterless method.
 */
using IO.Swagger.config.Models;
using Nancy;

namespace IO.Swagger.config.Modules
{
    public abstract class AbstractAboutService : AboutService
    {

        public virtual AboutConfiguration GetConfiguration(NancyContext context)
        {
            return GetConfiguration();
        }

        /// <summary>
        /// Subclasses build the configuration here without access to the request.
        /// </summary>
        protected abstract AboutConfiguration GetConfiguration();
    }
}
