/*
 * Integer codes for node kinds: node 0, use 1, group 2.
 */
namespace RemoteConfig.Licensing
{
    internal static class NodeType
    {
        public const int CL_TYPE_NODE = 0;
        public const int CL_TYPE_USE = 1;
        public const int CL_TYPE_GROUP = 2;
    }
}
