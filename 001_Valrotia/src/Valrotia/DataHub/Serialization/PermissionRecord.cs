/*
 * Groups the permissions of one identity into an XML-serializable WPF dependency object. Identity
 * is written as an attribute, and each Permission in the collection becomes a repeated Permission
 * child element with no wrapper element.
 */
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using System.Windows;

namespace Valrotia.DataHub.Serialization
{
    public class PermissionRecord : DependencyObject
    {
        public static readonly DependencyProperty
            IdentityProperty,
            PermissionsProperty;

        [XmlAttribute("Identity")]
        public string Identity
        {
            get { return (string)GetValue(IdentityProperty); }
            set { SetValue(IdentityProperty, value); }
        }

        [XmlElement("Permission")]
        public ObservableCollection<Permission> Permissions
        {
            // Reads null until a collection is assigned, since the property is registered without
            // a default.
            get { return (ObservableCollection<Permission>)GetValue(PermissionsProperty); }
            set { SetValue(PermissionsProperty, value); }
        }

        static PermissionRecord()
        {
            IdentityProperty =
            DependencyProperty.Register(
                "Identity",
                typeof(string),
                typeof(PermissionRecord),
                null);

            PermissionsProperty =
            DependencyProperty.Register(
                "Permissions",
                typeof(ObservableCollection<Permission>),
                typeof(PermissionRecord),
                null);
        }
    }
}
