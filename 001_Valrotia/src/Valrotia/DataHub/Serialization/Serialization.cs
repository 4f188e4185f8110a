using System;
using System.Windows;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace Valrotia.DataHub.Serialization
{
    /// <summary>
    /// Root object of the proposed-permissions XML. Every member is a dependency property so the
    /// deserialized object can be bound directly. Because of that, reading and writing must happen
    /// on the thread that created the instance, which covers deserializing it too.
    /// </summary>
    public class ProposedPermissions : System.Windows.DependencyObject
    {
        /// <summary>
        /// The registered name must match the CLR property name, or bindings and the property
        /// system will not line up. Null metadata means the default is null, so a missing Identity
        /// element leaves this property null.
        /// </summary>
        public static readonly DependencyProperty IdentityProperty = DependencyProperty.Register("Identity", typeof(string), typeof(ProposedPermissions), null);
        /// <summary>
        /// Written as a child element, unlike the attributes on the entry types. Renaming it breaks
        /// documents that already exist.
        /// </summary>
        [XmlElement("Identity")]
        public string Identity
        {
            get
            {
                return (string)GetValue(IdentityProperty);
            }
            set
            {
                SetValue(IdentityProperty, value);
            }
        }

        /// <summary>
        /// No default collection is registered, so Groups stays null until a setter runs. When the
        /// Groups element is absent from the XML, it is still null after deserialization, so
        /// callers must check for null before enumerating. A shared default instance here would be
        /// reused by every ProposedPermissions object.
        /// </summary>
        public static readonly DependencyProperty GroupsProperty = DependencyProperty.Register("Groups", typeof(ObservableCollection<Group>), typeof(ProposedPermissions), null);
        /// <summary>
        /// Element and item names form the document schema, for example &lt;Groups&gt;&lt;Group
        /// .../&gt;&lt;/Groups&gt;. Changing either one makes the serializer skip existing data
        /// without raising an error.
        /// </summary>
        [XmlArray("Groups")]
        [XmlArrayItem("Group")]
        public ObservableCollection<Group> Groups
        {
            // The cast relies on the type registered in GroupsProperty. If that type changes
            // without changing this line, reads will throw.
            get { return (ObservableCollection<Group>)GetValue(GroupsProperty); }
            set { SetValue(GroupsProperty, value); }
        }

        /// <summary>
        /// Same null-default rule as Groups: an absent DataHubPermissions element leaves this
        /// property null.
        /// </summary>
        public static readonly DependencyProperty DataHubPermissionsProperty = DependencyProperty.Register("DataHubPermissions", typeof(ObservableCollection<DataHubPermission>), typeof(ProposedPermissions), null);
        [XmlArray("DataHubPermissions")]
        [XmlArrayItem("DataHubPermission")]
        public ObservableCollection<DataHubPermission> DataHubPermissions
        {
            get { return (ObservableCollection<DataHubPermission>)GetValue(DataHubPermissionsProperty); }
            set { SetValue(DataHubPermissionsProperty, value); }
        }

        /// <summary>
        /// Same null-default rule as Groups: an absent DataPermissions element leaves this property
        /// null.
        /// </summary>
        public static readonly DependencyProperty DataPermissionsProperty = DependencyProperty.Register("DataPermissions", typeof(ObservableCollection<DataPermission>), typeof(ProposedPermissions), null);
        [XmlArray("DataPermissions")]
        [XmlArrayItem("DataPermission")]
        public ObservableCollection<DataPermission> DataPermissions
        {
            get { return (ObservableCollection<DataPermission>)GetValue(DataPermissionsProperty); }
            set { SetValue(DataPermissionsProperty, value); }
        }
    }

    /// <summary>
    /// Generic wrapper that stores a value alongside a textual type name. Because Value is
    /// serialized as an attribute, T must be a simple type the serializer can write as attribute
    /// text, such as a string, number, bool or Guid. Any other T makes creating the serializer
    /// fail.
    /// </summary>
    public class TypedProperty<T> : DependencyObject
    {
        /// <summary>
        /// Define the Value DependencyProperty.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(T), typeof(TypedProperty<T>), null);
        /// <summary>
        /// Represents the value that will be returned when this input parameter is evaluated.
        /// </summary>
        [XmlAttribute("Value")]
        public T Value
        {
            get
            {
                // With null metadata, a value-type T reads back as default(T), for example 0 or
                // false, until it is set.
                return (T)GetValue(TypedProperty<T>.ValueProperty);
            }
            set
            {
                SetValue(TypedProperty<T>.ValueProperty, value);
            }
        }

        /// <summary>
        /// Define the DataType DependencyProperty.
        /// </summary>
        public static readonly DependencyProperty DataTypeProperty = DependencyProperty.Register("DataType", typeof(String), typeof(TypedProperty<T>), null);
        /// <summary>
        /// Represents the datatype of our value.
        /// </summary>
        [XmlAttribute("DataType")]
        public String DataType
        {
            get
            {
                // DataType is never compared with T here. Nothing enforces that the two agree.
                return (String)GetValue(TypedProperty<T>.DataTypeProperty);
            }
            set
            {
                SetValue(TypedProperty<T>.DataTypeProperty, value);
            }
        }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public TypedProperty()
        {
        }
    }

    /// <summary>
    /// Represents a reference to an OpenId identity that we may want to prompt with.
    /// </summary>
    public class OpenIdProvider : DependencyObject
    {
        /// <summary>
        /// Define our LoginProvider DependencyProperty.
        /// </summary>
        public static readonly DependencyProperty LoginProviderProperty = DependencyProperty.Register("LoginProvider", typeof(string), typeof(OpenIdProvider), null);
        /// <summary>
        /// Represents the identity provider that this login is connected with.
        /// </summary>
        [XmlAttribute("LoginProvider")]
        public string LoginProvider
        {
            // A missing attribute leaves this property null.
            get
            {
                return (string)GetValue(LoginProviderProperty);
            }
            set
            {
                SetValue(LoginProviderProperty, value);
            }
        }

        /// <summary>
        /// Define our ProviderKey DependencyProperty.
        /// </summary>
        public static readonly DependencyProperty ProviderKeyProperty = DependencyProperty.Register("ProviderKey", typeof(string), typeof(OpenIdProvider), null);
        /// <summary>
        /// Represents the key that has been given for this OpenId identity.
        /// </summary>
        [XmlAttribute("ProviderKey")]
        public string ProviderKey
        {
            get
            {
                return (string)GetValue(ProviderKeyProperty);
            }
            set
            {
                SetValue(ProviderKeyProperty, value);
            }
        }

        /// <summary>
        /// Define our Preferred DependencyProperty.
        /// </summary>
        public static readonly DependencyProperty PreferredProperty = DependencyProperty.Register("Preferred", typeof(bool), typeof(OpenIdProvider), null);
        /// <summary>
        /// Represents our preference when authenticating.
        /// </summary>
        [XmlAttribute("Preferred")]
        public bool Preferred
        {
            // A bool attribute must be xs:boolean text ("true", "false", "1" or "0"); "True" fails
            // deserialization. A missing attribute reads as false, so a provider is not preferred
            // unless the document says it is.
            get
            {
                return (bool)GetValue(PreferredProperty);
            }
            set
            {
                SetValue(PreferredProperty, value);
            }
        }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public OpenIdProvider()
        {
        }
    }

    /// <summary>
    /// Portal-wide permission entry identified by Category and Name, with its granted setting held
    /// as text in Value.
    /// </summary>
    public class DataHubPermission : System.Windows.DependencyObject
    {
        /// <summary>
        /// Like the other attribute names, "Category" is part of the document format and must not
        /// change independently of the producer.
        /// </summary>
        public static readonly DependencyProperty CategoryProperty = DependencyProperty.Register("Category", typeof(string), typeof(DataHubPermission), null);
        [XmlAttribute("Category")]
        public string Category
        {
            get
            {
                return (string)GetValue(CategoryProperty);
            }
            set
            {
                SetValue(CategoryProperty, value);
            }
        }

        public static readonly DependencyProperty NameProperty = DependencyProperty.Register("Name", typeof(string), typeof(DataHubPermission), null);
        [XmlAttribute("Name")]
        public string Name
        {
            get
            {
                return (string)GetValue(NameProperty);
            }
            set
            {
                SetValue(NameProperty, value);
            }
        }

        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(string), typeof(DataHubPermission), null);
        [XmlAttribute("Value")]
        public string Value
        {
            get
            {
                return (string)GetValue(ValueProperty);
            }
            set
            {
                SetValue(ValueProperty, value);
            }
        }

        /// <summary>
        /// The doubled braces are escapes, so the type name appears inside literal braces. For
        /// example, Category "Admin" and Name "View" give "{DataHubPermission} [Admin] View". Value
        /// is left out, so two entries that differ only in Value print identically.
        /// </summary>
        public override string ToString()
        {
            return ( String.Format("{{{0}}} [{1}] {2}", GetType().Name, Category, Name) );
        }
    }

    /// <summary>
    /// Represents a permission entry found in the ProposedPermissions document.
    /// </summary>
    public class DataPermission : DependencyObject
    {
        /// <summary>
        /// Define our DomainPattern DependencyProperty.
        /// </summary>
        public static readonly DependencyProperty DomainPatternProperty = DependencyProperty.Register("DomainPattern", typeof(string), typeof(DataPermission), null);
        /// <summary>
        /// Represents the form of identity component that identities must have.
        /// </summary>
        [XmlAttribute("DomainPattern")]
        public string DomainPattern
        {
            // A missing DomainPattern attribute reads as null, which prints as an empty slot in
            // ToString.
            get
            {
                return (string)GetValue(DomainPatternProperty);
            }
            set
            {
                SetValue(DomainPatternProperty, value);
            }
        }

        /// <summary>
        /// Define our Name DependencyProperty.
        /// </summary>
        public static readonly DependencyProperty NameProperty = DependencyProperty.Register("Name", typeof(string), typeof(DataPermission), null);
        /// <summary>
        /// Represents our permission being issued to an Identity or Group.
        /// </summary>
        [XmlAttribute("Name")]
        public string Name
        {
            get
            {
                return (string)GetValue(NameProperty);
            }
            set
            {
                SetValue(NameProperty, value);
            }
        }

        /// <summary>
        /// Define our Value DependencyProperty.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(string), typeof(DataPermission), null);
        /// <summary>
        /// Represents our permissions that are given to the Identity or Group 
        /// in our Name attribute.
        /// </summary>
        [XmlAttribute("Value")]
        public string Value
        {
            get
            {
                return (string)GetValue(ValueProperty);
            }
            set
            {
                SetValue(ValueProperty, value);
            }
        }

        /// <summary>
        /// Same format as DataHubPermission, with DomainPattern in the brackets. For example:
        /// "{DataPermission} [*.example] Operators". Value is not shown.
        /// </summary>
        public override string ToString()
        {
            return ( String.Format("{{{0}}} [{1}] {2}", GetType().Name, DomainPattern, Name) );
        }
    }

    /// <summary>
    /// Represents a reference to a user group that we may want to give permissions to.
    /// </summary>
    public class Group : System.Windows.DependencyObject
    {
        /// <summary>
        /// Define our Id DependencyProperty.
        /// </summary>
        public static readonly DependencyProperty IdProperty = DependencyProperty.Register("Id", typeof(Guid), typeof(Group), null);
        /// <summary>
        /// Represents the global identifier for this user group.
        /// </summary>
        [XmlAttribute("Id")]
        public Guid Id
        {
            // Guid properties default to Guid.Empty when the attribute is absent. An empty Id
            // therefore cannot be told apart from a missing one.
            get
            {
                // Unboxing to Guid is valid only because the registered type is Guid and the
                // default is never null.
                return (Guid)GetValue(IdProperty);
            }
            set
            {
                SetValue(IdProperty, value);
            }
        }

        /// <summary>
        /// Define our GroupName DependencyProperty.
        /// </summary>
        public static readonly DependencyProperty GroupNameProperty = DependencyProperty.Register("GroupName", typeof(string), typeof(Group), null);
        /// <summary>
        /// Represents the human readable name that was given to this user group.
        /// </summary>
        [XmlAttribute("GroupName")]
        public string GroupName
        {
            get
            {
                return (string)GetValue(GroupNameProperty);
            }
            set
            {
                SetValue(GroupNameProperty, value);
            }
        }

        /// <summary>
        /// Define our OrganizationId DependencyProperty.
        /// </summary>
        public static readonly DependencyProperty OrganizationIdProperty = DependencyProperty.Register("OrganizationId", typeof(Guid), typeof(Group), null);
        /// <summary>
        /// Represents the global identifier for our organization.
        /// </summary>
        [XmlAttribute("OrganizationId")]
        public Guid OrganizationId
        {
            // Also Guid.Empty when absent. Groups from different organizations are told apart only
            // by this value.
            get
            {
                return (Guid)GetValue(OrganizationIdProperty);
            }
            set
            {
                SetValue(OrganizationIdProperty, value);
            }
        }

        /// <summary>
        /// Define our OrganizationName DependencyProperty.
        /// </summary>
        public static readonly DependencyProperty OrganizationNameProperty = DependencyProperty.Register("OrganizationName", typeof(string), typeof(Group), null);
        /// <summary>
        /// Represents the human readable name that was given to our organization.
        /// </summary>
        [XmlAttribute("OrganizationName")]
        public string OrganizationName
        {
            get
            {
                return (string)GetValue(OrganizationNameProperty);
            }
            set
            {
                SetValue(OrganizationNameProperty, value);
            }
        }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public Group()
        {
        }
    }

    /// <summary>
    /// Represents a setting that belongs to a user.
    /// </summary>
    public class UserSetting : System.Windows.DependencyObject
    {
        /// <summary>
        /// Define our UserId DependencyProperty.
        /// </summary>
        public static readonly DependencyProperty UserIdProperty = DependencyProperty.Register("UserId", typeof(Guid), typeof(UserSetting), null);
        /// <summary>
        /// Represents the global identifier for our user.
        /// </summary>
        [XmlAttribute("UserId")]
        public Guid UserId
        {
            // Guid.Empty when the UserId attribute is missing.
            get
            {
                return (Guid)GetValue(UserIdProperty);
            }
            set
            {
                SetValue(UserIdProperty, value);
            }
        }

        /// <summary>
        /// Define our Key DependencyProperty.
        /// </summary>
        public static readonly DependencyProperty KeyProperty = DependencyProperty.Register("Key", typeof(string), typeof(UserSetting), null);
        /// <summary>
        /// Represents the key of our user setting.
        /// </summary>
        [XmlAttribute("Key")]
        public string Key
        {
            get
            {
                return (string)GetValue(KeyProperty);
            }
            set
            {
                SetValue(KeyProperty, value);
            }
        }

        /// <summary>
        /// Define our IsReadOnly DependencyProperty.
        /// </summary>
        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(UserSetting), null);
        /// <summary>
        /// Represents our user setting's read-only status.
        /// </summary>
        [XmlAttribute("IsReadOnly")]
        public bool IsReadOnly
        {
            // Defaults to false when absent, so settings are editable unless the document marks
            // them read-only.
            get
            {
                return (bool)GetValue(IsReadOnlyProperty);
            }
            set
            {
                SetValue(IsReadOnlyProperty, value);
            }
        }

        /// <summary>
        /// Define our IsHidden DependencyProperty.
        /// </summary>
        public static readonly DependencyProperty IsHiddenProperty = DependencyProperty.Register("IsHidden", typeof(bool), typeof(UserSetting), null);
        /// <summary>
        /// Represents whether to hide the value of our user setting.
        /// </summary>
        [XmlAttribute("IsHidden")]
        public bool IsHidden
        {
            // Defaults to false when absent. This is only a flag carried with the data; this class
            // does not mask or clear Value when it is set.
            get
            {
                return (bool)GetValue(IsHiddenProperty);
            }
            set
            {
                SetValue(IsHiddenProperty, value);
            }
        }
    

        /// <summary>
        /// Define our Value DependencyProperty.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(string), typeof(UserSetting), null);
        /// <summary>
        /// Represents the value of our user setting.
        /// </summary>
        [XmlElement("Value")]
        public string Value
        {
            // Value is an element, not an attribute like the other members, so line breaks in it
            // are preserved. Attribute text has its whitespace normalized when read, which would
            // change multi-line values.
            get
            {
                return (string)GetValue(ValueProperty);
            }
            set
            {
                SetValue(ValueProperty, value);
            }
        }
    }
}
