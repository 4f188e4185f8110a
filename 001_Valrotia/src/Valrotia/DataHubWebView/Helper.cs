using System;
using System.Reflection;
using System.Xml.Serialization;
using Valrotia.Helper;

namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// The parameters' shared rules: the information message shown beside a parameter in the
    /// property explorer, and which members the page writer writes.
    /// </summary>
    public static class Helper
    {
        /// <summary>
        /// The message a parameter shows when its control does not support the targeted behaviour.
        /// </summary>
        public static readonly string BEHAVIOR_NOT_SUPPORTED_MESSAGE =
            "UnsupportedBehavior: " + ResourceManagerHelper.GetResourceTextString("PROPERTYEXPLORER_INFO_ControlDoesNotSupportThisBehavior");

        /// <summary>
        /// Sets the parameter's information message and how long it is kept. An error message
        /// counts one error of the given type on the parameter; any other message clears that
        /// type's count.
        /// </summary>
        public static void SetInformationString<T>(T parameter, string information, ParameterErrorType errorType, InformationStringType informationType, bool preserveOnRebind = false, bool preserveUntilValueChange = false)
            where T : Parameter
        {
            parameter.Information = information;
            parameter.InformationPreserveOnRebind = preserveOnRebind;
            parameter.InformationPreserveUntilValueChange = preserveUntilValueChange;
            parameter.SetErrorFlag(errorType, informationType == InformationStringType.Error && !string.IsNullOrEmpty(information));
        }

        /// <summary>
        /// Sets a page property's information message; an error message marks it as in error.
        /// </summary>
        public static void SetInformationString<T>(T pageProperty, string information, bool isError = false)
            where T : PageProperty
        {
            pageProperty.SetInformationString(information, isError);
        }

        /// <summary>
        /// True for a member marked [XmlIgnore], which the page writer leaves out.
        /// </summary>
        public static bool ShouldIgnoreBasedOnXmlIgnore(PropertyInfo property)
        {
            return property.GetCustomAttributes(typeof(XmlIgnoreAttribute), true).Length != 0;
        }

        /// <summary>
        /// A member marked [XamlWriterMember] is written when it is always written or its value
        /// differs from the default the attribute gives; an unmarked member is always written.
        /// </summary>
        public static bool ShouldWriteBasedOnXamlWriterMember(PropertyInfo property, object currentValue)
        {
            object[] attributes = property.GetCustomAttributes(typeof(XamlWriterMemberAttribute), true);
            if (attributes.Length == 0)
                return true;
            XamlWriterMemberAttribute member = (XamlWriterMemberAttribute)attributes[0];
            return member.AlwaysWrite || !object.Equals(currentValue, member.DefaultValue);
        }
    }
}
