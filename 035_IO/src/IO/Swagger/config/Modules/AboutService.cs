/*
 * Declares one call that returns an AboutConfiguration for a NancyContext.
 */
using Nancy; 

namespace IO.Swagger.config.Modules { 

    public interface AboutService {

         IO.Swagger.config.Models.AboutConfiguration GetConfiguration(NancyContext context);
    } 
}
