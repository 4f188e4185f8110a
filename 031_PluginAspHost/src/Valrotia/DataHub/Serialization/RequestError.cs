/*
 * Holds details of a failed request as XML attributes for XmlSerializer and renders them as a
 * one-line Lisp-style (error "...") form. ToString delegates to ToLispString. ToLispString picks
 * one of three formats: first by whether the error was an exception, then by whether Method is
 * set. It escapes the text fields so they stay inside the quoted string.
 */
using System;
using System.Xml.Serialization;

namespace Valrotia.DataHub.Serialization
{
    public class RequestError
    {
        [XmlAttribute("Method")]
        public string Method { get; set; }
        [XmlAttribute("SessionId")]
        public string SessionId { get; set; }
        [XmlAttribute("IpAddress")]
        public string IpAddress { get; set; }
        [XmlAttribute("UserName")]
        public string UserName { get; set; }
        [XmlAttribute("Message")]
        public string Message { get; set; }
        [XmlAttribute("ClientCommand")]
        public string ClientCommand { get; set; }
        [XmlAttribute("ErrorCode")]
        public int ErrorCode { get; set; }
        [XmlAttribute("IsException")]
        public bool IsException { get; set; }
        [XmlAttribute("ExceptionType")]
        public string ExceptionType { get; set; }

        [System.Xml.Serialization.XmlAttribute("Source")]
        public string Source { get; set; }

        [XmlAttribute("StackTrace")]
        public string StackTrace { get; set; }

        [XmlAttribute("Timestamp")]
        public DateTime Timestamp { get; set; }

        /// <summary>
        /// XmlSerializer needs a public parameterless constructor.
        /// </summary>
        public RequestError() { }

        public override string ToString()
        {
            return ToLispString();
        }

        public string ToLispString()
        {
            if (IsException)
                return String.Format("(error \"{0}: {1} ({2})\")", ErrorCode, EscapeLisp(Message), EscapeLisp(ExceptionType));

            if (!String.IsNullOrEmpty(Method))
                return String.Format("(error \"{0}: {1} ({2} | {3})\")", EscapeLisp(Method), EscapeLisp(Message), EscapeLisp(SessionId), EscapeLisp(IpAddress));

            // Example: ErrorCode 404 and Message not found give (error "404: not found").
            return String.Format("(error \"{0}: {1}\")", ErrorCode, EscapeLisp(Message));
        }

        private static string EscapeLisp(string s)
        {
            // Backslashes are doubled before quotes are escaped, so the backslash added for each
            // quote is not doubled again; null passes through, and String.Format prints it as
            // empty.
            return s == null ? s : s.Replace("\\", "\\\\").Replace("\"", "\\\"");
        }
    }
}
