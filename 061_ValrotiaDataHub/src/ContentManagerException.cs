/*
 * An Exception subclass that adds nothing beyond an optional message.
 */
using System;

namespace Valrotia.DataHub
{
    public class ContentManagerException : Exception
    {
        public ContentManagerException() : base() { }
        public ContentManagerException(string message) : base(message) { }
    }
}
