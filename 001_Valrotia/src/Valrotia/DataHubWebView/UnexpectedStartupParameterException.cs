/*
 * A custom exception type whose three constructors each pass their arguments straight to the
 * matching Exception constructor, adding no state of its own.
 */
using System;
using System.Runtime.CompilerServices;

namespace Valrotia.DataHubWebView
{
    public class UnexpectedStartupParameterException : Exception
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public UnexpectedStartupParameterException() : base()
        {
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public UnexpectedStartupParameterException(String message) : base(message)
        {
        }

        /// <summary>
        /// The wrapped exception becomes InnerException, so a caught lower-level failure keeps its
        /// details.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public UnexpectedStartupParameterException(String message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
