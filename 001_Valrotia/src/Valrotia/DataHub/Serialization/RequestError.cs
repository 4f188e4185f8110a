/*
 * Describes one failed request as a WPF dependency object whose twelve properties are each written
 * as an XML attribute. It records who made the request (session, address, user) and what was
 * called (method, client command). It also records the error itself (message, code), exception
 * details (flag, type, source, stack trace) and a timestamp. All state lives in the dependency
 * property store behind the static fields registered in the static constructor. The class only
 * stores these values.
 */
using System;
using System.Windows;
using Valrotia.DataHub.Security;
using System.Xml.Serialization;
using Valrotia.DataHub.Serialization;

namespace Valrotia.DataHub.Serialization
{
    public class RequestError : DependencyObject
    {
        /// <summary>
        /// Each field is assigned once in the static constructor, and the wrappers below read and
        /// write only through them.
        /// </summary>
        public static readonly DependencyProperty
            MethodProperty,
            SessionIdProperty,
            IpAddressProperty,
            UserNameProperty,
            MessageProperty,
            ClientCommandProperty,
            ErrorCodeProperty,
            IsExceptionProperty,
            ExceptionTypeProperty,
            SourceProperty,
            StackTraceProperty,
            TimestampProperty;

        [XmlAttribute("Method")]
        public string Method
        {
            get { return (string)GetValue(MethodProperty); }
            set { SetValue(MethodProperty, value); }
        }

        [XmlAttribute("SessionId")]
        public string SessionId
        {
            get { return (string)GetValue(SessionIdProperty); }
            set { SetValue(SessionIdProperty, value); }
        }

        [XmlAttribute("IpAddress")]
        public string IpAddress
        {
            get { return (string)GetValue(IpAddressProperty); }
            set { SetValue(IpAddressProperty, value); }
        }

        [XmlAttribute("UserName")]
        public string UserName
        {
            get { return (string)GetValue(UserNameProperty); }
            set { SetValue(UserNameProperty, value); }
        }

        [XmlAttribute("Message")]
        public string Message
        {
            get { return (string)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }

        [XmlAttribute("ClientCommand")]
        public string ClientCommand
        {
            get { return (string)GetValue(ClientCommandProperty); }
            set { SetValue(ClientCommandProperty, value); }
        }

        [XmlAttribute("ErrorCode")]
        public int ErrorCode
        {
            // With no metadata, value-type properties read back as their type's default until set:
            // 0 here, false for IsException and DateTime.MinValue for Timestamp. The getter casts
            // therefore succeed on a new instance.
            get { return (int)GetValue(ErrorCodeProperty); }
            set { SetValue(ErrorCodeProperty, value); }
        }

        [XmlAttribute("IsException")]
        public bool IsException
        {
            get { return (bool)GetValue(IsExceptionProperty); }
            set { SetValue(IsExceptionProperty, value); }
        }

        [XmlAttribute("ExceptionType")]
        public string ExceptionType
        {
            get { return (string)GetValue(ExceptionTypeProperty); }
            set { SetValue(ExceptionTypeProperty, value); }
        }

        [XmlAttribute("Source")]
        public string Source
        {
            get { return (string)GetValue(SourceProperty); }
            set { SetValue(SourceProperty, value); }
        }

        [XmlAttribute("StackTrace")]
        public string StackTrace
        {
            get { return (string)GetValue(StackTraceProperty); }
            set { SetValue(StackTraceProperty, value); }
        }

        /// <summary>
        /// XmlSerializer writes this as xs:dateTime text, and the value's Kind decides whether a
        /// time-zone suffix appears.
        /// </summary>
        [XmlAttribute("Timestamp")]
        public DateTime Timestamp
        {
            get { return (DateTime)GetValue(TimestampProperty); }
            set { SetValue(TimestampProperty, value); }
        }

        /// <summary>
        /// XmlSerializer needs this public parameterless constructor to create instances when
        /// reading XML.
        /// </summary>
        public RequestError()
        {
        }

        /// <summary>
        /// Registers all twelve properties against RequestError with no metadata, so the string
        /// properties start out null. The runtime runs this before the first instance is built or
        /// any static field is read. Each name given here must match its wrapper property, and a
        /// duplicate name on this owner type throws.
        /// </summary>
        static RequestError()
        {
            MethodProperty =
            DependencyProperty.Register(
                "Method",
                typeof(string),
                typeof(RequestError),
                null);

            SessionIdProperty =
            DependencyProperty.Register(
                "SessionId",
                typeof(string),
                typeof(RequestError),
                null);

            IpAddressProperty =
            DependencyProperty.Register(
                "IpAddress",
                typeof(string),
                typeof(RequestError),
                null);

            UserNameProperty =
            DependencyProperty.Register(
                "UserName",
                typeof(string),
                typeof(RequestError),
                null);

            MessageProperty =
            DependencyProperty.Register(
                "Message",
                typeof(string),
                typeof(RequestError),
                null);

            ClientCommandProperty =
            DependencyProperty.Register(
                "ClientCommand",
                typeof(string),
                typeof(RequestError),
                null);

            // ErrorCode is registered as int and IsException as bool to match the casts in their
            // getters. Changing a type here without changing the getter would make that cast
            // throw.
            ErrorCodeProperty =
            DependencyProperty.Register(
                "ErrorCode",
                typeof(int),
                typeof(RequestError),
                null);

            IsExceptionProperty =
            DependencyProperty.Register(
                "IsException",
                typeof(bool),
                typeof(RequestError),
                null);

            ExceptionTypeProperty =
            DependencyProperty.Register(
            "ExceptionType",
            typeof(string),
            typeof(RequestError),
            null);

            SourceProperty =
            DependencyProperty.Register(
                "Source",
                typeof(string),
                typeof(RequestError),
                null);

            StackTraceProperty =
            DependencyProperty.Register(
                "StackTrace",
                typeof(string),
                typeof(RequestError),
                null);

            TimestampProperty =
            DependencyProperty.Register(
                "Timestamp",
                typeof(DateTime),
                typeof(RequestError),
                null);
        }
    }
}
