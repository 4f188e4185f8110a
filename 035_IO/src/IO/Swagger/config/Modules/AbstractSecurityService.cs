/*
 * Adapts the SecurityService contract: each public virtual overload that takes a NancyContext
 * ignores the context and forwards to a protected abstract method of the same name. A subclass
 * therefore implements only the context-free configuration read, the configuration write and the
 * two resets.
 */
using Nancy;

namespace IO.Swagger.config.Modules
{
    public abstract class AbstractSecurityService : SecurityService
    {
        protected abstract Models.SecurityConfiguration GetConfiguration();
        public virtual Models.SecurityConfiguration GetConfiguration(NancyContext context) { return GetConfiguration(); }
        protected abstract Models.ApiResponse ResetDatabase();
        public virtual Models.ApiResponse ResetDatabase(NancyContext context) { return ResetDatabase(); }
        protected abstract Models.ApiResponse ResetDefaults();
        public virtual Models.ApiResponse ResetDefaults(NancyContext context) { return ResetDefaults(); }
        protected abstract Models.ApiResponse SetConfiguration(Models.SecurityConfiguration body);
        public virtual Models.ApiResponse SetConfiguration(NancyContext context, Models.SecurityConfiguration body) { return SetConfiguration(body); }
    }
}
