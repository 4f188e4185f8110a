/*
 * Joins an exception's message with each inner exception's message, outer first, using the
 * separator. Any TimeoutException met in the inner chain replaces the whole result with "Timeout".
 */
using System;

namespace Valrotia.DataHub
{
    public static class ExtensionExtensions
    {
        public static string GetComprehensiveMessage(this Exception e, string separator = "=>\n\t")
        {
            string message = e.Message;

            while (e.InnerException != null)
            {
                e = e.InnerException;

                if (e is TimeoutException)
                {
                    return "Timeout";
                }

                message += separator + e.Message;
            }

            return message;
        }
    }
}
