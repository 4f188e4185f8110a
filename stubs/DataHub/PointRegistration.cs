// Stand-in for the hub core's registration of several points at once (the bridge's own
// RegisterPoints in 060 goes to the native registration of each point; here it goes to the host
// stand-in's, Callbacks.cs).
using System;
using Valrotia;

namespace DataHub
{
    public partial class HostThreadCallbacks
    {
        public override DataPoint[] RegisterPoints(string[] spointnames, PointRegister flags)
        {
            return Array.ConvertAll(spointnames, name => RegisterPoint(name, flags));
        }
    }
}
