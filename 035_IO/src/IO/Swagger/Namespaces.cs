// Namespaces of the generated API that the models and modules import with no member called; each
// holds an empty class so that the imports resolve.
namespace IO.Swagger.Attributes
{
    internal static class AttributesNamespace
    {
    }
}

namespace IO.Swagger.config.Attributes
{
    internal static class AttributesNamespace
    {
    }
}

namespace IO.Swagger.config.Converters
{
    internal static class ConvertersNamespace
    {
    }
}

namespace IO.Swagger.Api
{
    internal static class ApiNamespace
    {
    }
}

namespace IO.Swagger.Model
{
    internal static class ModelNamespace
    {
    }
}

namespace Swagger
{
    internal static class SwaggerNamespace
    {
    }
}
