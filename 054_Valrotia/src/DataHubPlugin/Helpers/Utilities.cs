/*
 * Two exception types that add nothing to Exception except their own type, so a catch clause can
 * tell them apart. Each forwards the three standard constructor forms straight to the base class.
 */
using Valrotia;
using System;
using System.Collections.Concurrent;

namespace DataHubPlugin.Helpers
{
    public class SuccessWithNotesException : Exception
    {
        public SuccessWithNotesException() : base()
        {
        }

        public SuccessWithNotesException(string message) : base(message)
        {
        }

        public SuccessWithNotesException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }

    public class SuccessWithErrorsException : Exception
    {
        public SuccessWithErrorsException() : base()
        {
        }

        public SuccessWithErrorsException(string message) : base(message)
        {
        }

        public SuccessWithErrorsException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}
