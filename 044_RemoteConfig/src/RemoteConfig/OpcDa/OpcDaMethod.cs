/*
 * Plain data holder that pairs a name with an integer value.
 */
namespace RemoteConfig.OpcDa
{
    public class OpcDaMethod
    {
        public string Name { get; set; }
        public int Value { get; set; }
    }
}
