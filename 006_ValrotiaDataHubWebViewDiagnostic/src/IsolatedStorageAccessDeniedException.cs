/*
 * Defines an exception that can be caught on its own or as any IsolatedStorageException, since it
 * derives from that type; each constructor only hands its arguments to the matching base
 * constructor.
 */
namespace Valrotia.DataHubWebView.Diagnostics
{
    using System;
    using System.IO.IsolatedStorage;
    public class IsolatedStorageAccessDeniedException : IsolatedStorageException
    {
        /// <summary>
        /// NoInlining keeps the JIT from inlining this constructor into its callers.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public IsolatedStorageAccessDeniedException()
        {
        }
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public IsolatedStorageAccessDeniedException(string message) :
                    base(message)
        {
        }
        /// <summary>
        /// The inner exception keeps the underlying cause attached for handlers.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public IsolatedStorageAccessDeniedException(string message, Exception innerException) :
                    base(message, innerException)
        {
        }
    }
}
