/*
 * Gives lambdas a concrete delegate type so they can be passed to Dispatcher.BeginInvoke.
 */
using System.Windows.Threading;

namespace Valrotia.DHWebViewNetAPI
{
    public static class ObjectExtensions
    {
        public delegate void Lambda();

        public static void BeginInvoke(this Dispatcher dispatcher, Lambda action)
        {
            dispatcher.BeginInvoke(action);
        }
    }
}
