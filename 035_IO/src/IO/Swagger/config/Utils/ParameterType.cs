/*
 * Internal enum with Undefined, Query, Path and Header; Undefined is zero.
 */
namespace IO.Swagger.config.Utils { 
    enum ParameterType   {
        Undefined,Query,Path,Header
    };
}
