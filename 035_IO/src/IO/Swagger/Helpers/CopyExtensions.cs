using Plugin_Nancy.Modules;

namespace IO.Swagger.Helpers
{
    /// <summary>
    /// ConcreteHelper.CopySimilarTypes in the extension form the OPC UA service calls:
    /// target.CopySimilarTypes(source).
    /// </summary>
    public static class CopyExtensions
    {
        public static void CopySimilarTypes(this object target, object source)
        {
            ConcreteHelper.CopySimilarTypes(target, source);
        }
    }
}
