/*
 * Ends the stored plugin through Module1.terminatePlugin when asked to terminate itself, then
 * reports success.
 */
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;

namespace Valrotia
{
    public class CCallbackContainer : DHCallbackBase
    {
        public unsafe CDotNetPlugin *m_Plugin;
        
        /// <summary>
        /// The result crosses to native code as one byte.
        /// </summary>
        [return: MarshalAs( UnmanagedType.U1 )]
        public override unsafe bool SelfTerminate()
        {
            Module1.terminatePlugin( m_Plugin );
            return true;
        }
    }
}
