/*
 * Holds a DataHub user's profile as dependency properties that XmlSerializer can also write to and
 * read from XML. Each property pairs a static DependencyProperty field with a CLR wrapper that
 * only calls GetValue or SetValue, so values live in the dependency property store rather than in
 * backing fields. The static fields are registered once, when the type initializes. The XmlElement
 * and XmlArray attributes fix the element names the serializer uses, so one object serves both
 * binding and persistence. No registration passes metadata, so each property reads as its type's
 * default until it is set, and ToString reads two of them to build a short label.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Xml.Serialization;

namespace Valrotia.DataHub.Serialization
{
	/// <summary>
	/// Represents a DataHub user profile.
	/// </summary>
	public class UserProfile : DependencyObject
	{
		/// <summary>
		/// Passing null as metadata gives no explicit default and no change callback, so an unset
		/// Identity reads as null. The name string given to Register must stay identical to the
		/// wrapper's name, because XAML and bindings find the property by that registered name.
		/// Registering the same name twice for this owner throws during type initialization.
		/// </summary>
		public static readonly DependencyProperty IdentityProperty =
		  DependencyProperty.Register("Identity", typeof(String), typeof(UserProfile), null);
		/// <summary>
		/// Bindings and XAML call GetValue and SetValue directly and bypass this wrapper. Logic
		/// added to a getter or setter here would therefore run only for calls made from code, and
		/// would be skipped for values set by binding.
		/// </summary>
		[XmlElement("Identity")]
		public string Identity
		{
			// GetValue returns object, so this cast is what types the result. A null stored value
			// casts cleanly to string.
			get { return (string) GetValue(IdentityProperty); }
			set { SetValue(IdentityProperty, value); }
		}

		/// <summary>
		/// With no metadata, a value-type property's default is that type's default instance, so an
		/// unset UserId reads as Guid.Empty.
		/// </summary>
		public static readonly DependencyProperty UserIdProperty =
		  DependencyProperty.Register("UserId", typeof(Guid), typeof(UserProfile), null);
		[XmlElement("UserId")]
		public Guid UserId
		{
			// UserProfile derives from DependencyObject, so GetValue and SetValue are tied to the
			// thread that created the instance. Reading or writing a profile from another thread
			// throws instead of returning a value.
			get { return (Guid) GetValue(UserIdProperty); }
			set { SetValue(UserIdProperty, value); }
		}

		/// <summary>
		/// TypedProperty&lt;string&gt; is stored by reference and has no registered default, so
		/// Organization reads null until it is assigned. Code that reads Organization.Value must
		/// check for null first, as ToString does.
		/// </summary>
		public static readonly DependencyProperty OrganizationProperty =
		  DependencyProperty.Register("Organization", typeof(TypedProperty<string>), typeof(UserProfile), null);
		[XmlElement("Organization")]
		public TypedProperty<string> Organization
		{
			get { return (TypedProperty<string>)GetValue(OrganizationProperty); }
			// SetValue checks the value against the registered type, so only a
			// TypedProperty<string> or null can be stored through this property.
			set { SetValue(OrganizationProperty, value); }
		}

		public static readonly DependencyProperty OrganizationShortNameProperty =
		  DependencyProperty.Register("OrganizationShortName", typeof(TypedProperty<string>), typeof(UserProfile), null);
		[XmlElement("OrganizationShortName")]
		public TypedProperty<string> OrganizationShortName
		{
			get { return (TypedProperty<string>)GetValue(OrganizationShortNameProperty); }
			set { SetValue(OrganizationShortNameProperty, value); }
		}

		public static readonly DependencyProperty UserNameProperty =
		  DependencyProperty.Register("UserName", typeof(TypedProperty<string>), typeof(UserProfile), null);
		[XmlElement("UserName")]
		public TypedProperty<string> UserName
		{
			get { return (TypedProperty<string>) GetValue(UserNameProperty); }
			set { SetValue(UserNameProperty, value); }
		}

		public static readonly DependencyProperty FirstNameProperty =
		  DependencyProperty.Register("FirstName", typeof(TypedProperty<string>), typeof(UserProfile), null);
		[XmlElement("FirstName")]
		public TypedProperty<string> FirstName
		{
			get { return (TypedProperty<string>) GetValue(FirstNameProperty); }
			set { SetValue(FirstNameProperty, value); }
		}

		public static readonly DependencyProperty LastNameProperty =
		  DependencyProperty.Register("LastName", typeof(TypedProperty<string>), typeof(UserProfile), null);
		[XmlElement("LastName")]
		public TypedProperty<string> LastName
		{
			get { return (TypedProperty<string>) GetValue(LastNameProperty); }
			set { SetValue(LastNameProperty, value); }
		}

		/// <summary>
		/// PersonalFolder is a plain string rather than a TypedProperty&lt;string&gt;, so it is
		/// read and written directly with no Value step.
		/// </summary>
		public static readonly DependencyProperty PersonalFolderProperty =
		  DependencyProperty.Register("PersonalFolder", typeof(string), typeof(UserProfile), null);
		[XmlElement("PersonalFolder")]
		public string PersonalFolder
		{
			get { return (string) GetValue(PersonalFolderProperty); }
			set { SetValue(PersonalFolderProperty, value); }
		}

		/// <summary>
		/// Boolean flags like this one read false until set, because bool's default instance is
		/// used. The unboxing cast in the getter therefore never meets a null.
		/// </summary>
		public static readonly DependencyProperty IsAuthenticatedProperty =
		  DependencyProperty.Register("IsAuthenticated", typeof(Boolean), typeof(UserProfile), null);
		[XmlElement("IsAuthenticated")]
		public bool IsAuthenticated
		{
			get { return (bool) GetValue(IsAuthenticatedProperty); }
			set { SetValue(IsAuthenticatedProperty, value); }
		}

		public static readonly DependencyProperty AuthenticationProhibitedReasonProperty =
		  DependencyProperty.Register("AuthenticationProhibitedReason", typeof(String), typeof(UserProfile), null);
		[XmlElement("AuthenticationProhibitedReason")]
		public string AuthenticationProhibitedReason
		{
			get { return (string) GetValue(AuthenticationProhibitedReasonProperty); }
			set { SetValue(AuthenticationProhibitedReasonProperty, value); }
		}

		/// <summary>
		/// No default collection is created, so AuthenticationFactors is null on a fresh profile.
		/// Callers must assign a collection before adding items to it.
		/// </summary>
		public static readonly DependencyProperty AuthenticationFactorsProperty =
		  DependencyProperty.Register("AuthenticationFactors", typeof(ObservableCollection<AuthenticationFactor>), typeof(UserProfile), null);
		/// <summary>
		/// XmlArray names the wrapping element and XmlArrayItem names each child. The result is an
		/// AuthenticationFactors element that holds one AuthenticationFactor element per item in
		/// the collection.
		/// </summary>
		[XmlArray("AuthenticationFactors"), XmlArrayItem("AuthenticationFactor")]
		public ObservableCollection<AuthenticationFactor> AuthenticationFactors
		{
			get { return (ObservableCollection<AuthenticationFactor>) GetValue(AuthenticationFactorsProperty); }
			// Assigning a new collection replaces the stored reference and notifies bindings that
			// the property changed. Adding to the existing ObservableCollection raises only that
			// collection's own change events.
			set { SetValue(AuthenticationFactorsProperty, value); }
		}

		public static readonly DependencyProperty IsOrganizationSpecialProperty =
		  DependencyProperty.Register("IsOrganizationSpecial", typeof(Boolean), typeof(UserProfile), null);
		[XmlElement("IsOrganizationSpecial")]
		public bool IsOrganizationSpecial
		{
			get { return (bool) GetValue(IsOrganizationSpecialProperty); }
			set { SetValue(IsOrganizationSpecialProperty, value); }
		}

		/// <summary>
		/// IsSpecial and IsOrganizationSpecial are separate stored flags. Setting one leaves the
		/// other unchanged, since nothing here links them.
		/// </summary>
		public static readonly DependencyProperty IsSpecialProperty =
		  DependencyProperty.Register("IsSpecial", typeof(Boolean), typeof(UserProfile), null);
		[XmlElement("IsSpecial")]
		public bool IsSpecial
		{
			get { return (bool) GetValue(IsSpecialProperty); }
			set { SetValue(IsSpecialProperty, value); }
		}

		public static readonly DependencyProperty IsLockedProperty =
		  DependencyProperty.Register("IsLocked", typeof(Boolean), typeof(UserProfile), null);
		[XmlElement("IsLocked")]
		public bool IsLocked
		{
			get { return (bool) GetValue(IsLockedProperty); }
			set { SetValue(IsLockedProperty, value); }
		}

		/// <summary>
		/// An unset date reads as DateTime.MinValue, and XmlSerializer writes it as
		/// 0001-01-01T00:00:00 instead of leaving the element out. A missing expiry therefore
		/// cannot be told apart from an explicit MinValue.
		/// </summary>
		public static readonly DependencyProperty ExpiryDateProperty =
		  DependencyProperty.Register("ExpiryDate", typeof(DateTime), typeof(UserProfile), null);
		[XmlElement("ExpiryDate")]
		public DateTime ExpiryDate
		{
			get { return (DateTime) GetValue(ExpiryDateProperty); }
			set { SetValue(ExpiryDateProperty, value); }
		}

		/// <summary>
		/// typeof(Int32) and the wrapper's int are the same type. A direct SetValue call with a
		/// value of another type, such as a long, throws instead of converting it.
		/// </summary>
		public static readonly DependencyProperty LoginCountProperty =
		  DependencyProperty.Register("LoginCount", typeof(Int32), typeof(UserProfile), null);
		[XmlElement("LoginCount")]
		public int LoginCount
		{
			get { return (int) GetValue(LoginCountProperty); }
			set { SetValue(LoginCountProperty, value); }
		}

		/// <summary>
		/// On a profile that has never had these set, LastLogin reads DateTime.MinValue and
		/// LoginCount reads 0, so the two defaults agree.
		/// </summary>
		public static readonly DependencyProperty LastLoginProperty =
		  DependencyProperty.Register("LastLogin", typeof(DateTime), typeof(UserProfile), null);
		[XmlElement("LastLogin")]
		public DateTime LastLogin
		{
			get { return (DateTime) GetValue(LastLoginProperty); }
			set { SetValue(LastLoginProperty, value); }
		}

		/// <summary>
		/// A null string, which is the default here, is left out of the XML by XmlSerializer. The
		/// property is still null after that document is read back.
		/// </summary>
		public static readonly DependencyProperty IpAddressProperty =
		  DependencyProperty.Register("IpAddress", typeof(string), typeof(UserProfile), null);
		[XmlElement("IpAddress")]
		public string IpAddress
		{
			get { return (string)GetValue(IpAddressProperty); }
			set { SetValue(IpAddressProperty, value); }
		}

		public static readonly DependencyProperty IsPasswordSetProperty =
		  DependencyProperty.Register("IsPasswordSet", typeof(Boolean), typeof(UserProfile), null);
		[XmlElement("IsPasswordSet")]
		public bool IsPasswordSet
		{
			get { return (bool) GetValue(IsPasswordSetProperty); }
			set { SetValue(IsPasswordSetProperty, value); }
		}

		/// <summary>
		/// PasswordMustBeChanged and PasswordCannotChange are independent stored flags. Both can be
		/// true at once, because nothing in this class checks them against each other.
		/// </summary>
		public static readonly DependencyProperty PasswordMustBeChangedProperty =
		  DependencyProperty.Register("PasswordMustBeChanged", typeof(Boolean), typeof(UserProfile), null);
		[XmlElement("PasswordMustBeChanged")]
		public bool PasswordMustBeChanged
		{
			get { return (bool) GetValue(PasswordMustBeChangedProperty); }
			set { SetValue(PasswordMustBeChangedProperty, value); }
		}

		public static readonly DependencyProperty PasswordCannotChangeProperty =
		  DependencyProperty.Register("PasswordCannotChange", typeof(Boolean), typeof(UserProfile), null);
		[XmlElement("PasswordCannotChange")]
		public bool PasswordCannotChange
		{
			get { return (bool) GetValue(PasswordCannotChangeProperty); }
			set { SetValue(PasswordCannotChangeProperty, value); }
		}

		public static readonly DependencyProperty LastPasswordChangeProperty =
		  DependencyProperty.Register("LastPasswordChange", typeof(DateTime), typeof(UserProfile), null);
		[XmlElement("LastPasswordChange")]
		public DateTime LastPasswordChange
		{
			get { return (DateTime) GetValue(LastPasswordChangeProperty); }
			set { SetValue(LastPasswordChangeProperty, value); }
		}

		/// <summary>
		/// Like the other TypedProperty&lt;string&gt; members, EmailAddress is null until assigned.
		/// Its Value is reachable only after that null check.
		/// </summary>
		public static readonly DependencyProperty EmailAddressProperty =
		  DependencyProperty.Register("EmailAddress", typeof(TypedProperty<string>), typeof(UserProfile), null);
		[XmlElement("EmailAddress")]
		public TypedProperty<string> EmailAddress
		{
			get { return (TypedProperty<string>) GetValue(EmailAddressProperty); }
			set { SetValue(EmailAddressProperty, value); }
		}

		public static readonly DependencyProperty EmailAddressIsValidatedProperty =
		  DependencyProperty.Register("EmailAddressIsValidated", typeof(Boolean), typeof(UserProfile), null);
		[XmlElement("EmailAddressIsValidated")]
		public bool EmailAddressIsValidated
		{
			get { return (bool) GetValue(EmailAddressIsValidatedProperty); }
			set { SetValue(EmailAddressIsValidatedProperty, value); }
		}

		/// <summary>
		/// The validation request date and the validated date are stored separately from
		/// EmailAddressIsValidated. Each keeps its own DateTime.MinValue default until set.
		/// </summary>
		public static readonly DependencyProperty EmailAddressValidationRequestDateProperty =
		  DependencyProperty.Register("EmailAddressValidationRequestDate", typeof(DateTime), typeof(UserProfile), null);
		[XmlElement("EmailAddressValidationRequestDate")]
		public DateTime EmailAddressValidationRequestDate
		{
			get { return (DateTime) GetValue(EmailAddressValidationRequestDateProperty); }
			set { SetValue(EmailAddressValidationRequestDateProperty, value); }
		}

		public static readonly DependencyProperty EmailAddressValidatedDateProperty =
		  DependencyProperty.Register("EmailAddressValidatedDate", typeof(DateTime), typeof(UserProfile), null);
		[XmlElement("EmailAddressValidatedDate")]
		public DateTime EmailAddressValidatedDate
		{
			get { return (DateTime) GetValue(EmailAddressValidatedDateProperty); }
			set { SetValue(EmailAddressValidatedDateProperty, value); }
		}

		/// <summary>
		/// The address members each hold their own TypedProperty&lt;string&gt; instance, or null.
		/// Setting one does not create or change the others.
		/// </summary>
		public static readonly DependencyProperty Address1Property =
		  DependencyProperty.Register("Address1", typeof(TypedProperty<string>), typeof(UserProfile), null);
		[XmlElement("Address1")]
		public TypedProperty<string> Address1
		{
			get { return (TypedProperty<string>) GetValue(Address1Property); }
			set { SetValue(Address1Property, value); }
		}

		public static readonly DependencyProperty Address2Property =
		  DependencyProperty.Register("Address2", typeof(TypedProperty<string>), typeof(UserProfile), null);
		[XmlElement("Address2")]
		public TypedProperty<string> Address2
		{
			get { return (TypedProperty<string>) GetValue(Address2Property); }
			set { SetValue(Address2Property, value); }
		}

		public static readonly DependencyProperty CityProperty =
		  DependencyProperty.Register("City", typeof(TypedProperty<string>), typeof(UserProfile), null);
		[XmlElement("City")]
		public TypedProperty<string> City
		{
			get { return (TypedProperty<string>) GetValue(CityProperty); }
			set { SetValue(CityProperty, value); }
		}

		public static readonly DependencyProperty ProvinceProperty =
		  DependencyProperty.Register("Province", typeof(TypedProperty<string>), typeof(UserProfile), null);
		[XmlElement("Province")]
		public TypedProperty<string> Province
		{
			get { return (TypedProperty<string>) GetValue(ProvinceProperty); }
			set { SetValue(ProvinceProperty, value); }
		}

		public static readonly DependencyProperty PostalCodeProperty =
		  DependencyProperty.Register("PostalCode", typeof(TypedProperty<string>), typeof(UserProfile), null);
		[XmlElement("PostalCode")]
		public TypedProperty<string> PostalCode
		{
			get { return (TypedProperty<string>) GetValue(PostalCodeProperty); }
			set { SetValue(PostalCodeProperty, value); }
		}

		public static readonly DependencyProperty CountryProperty =
		  DependencyProperty.Register("Country", typeof(TypedProperty<string>), typeof(UserProfile), null);
		[XmlElement("Country")]
		public TypedProperty<string> Country
		{
			get { return (TypedProperty<string>) GetValue(CountryProperty); }
			set { SetValue(CountryProperty, value); }
		}

		public static readonly DependencyProperty PhoneProperty =
		  DependencyProperty.Register("Phone", typeof(TypedProperty<string>), typeof(UserProfile), null);
		[XmlElement("Phone")]
		public TypedProperty<string> Phone
		{
			get { return (TypedProperty<string>) GetValue(PhoneProperty); }
			set { SetValue(PhoneProperty, value); }
		}

		public static readonly DependencyProperty NotesProperty =
		  DependencyProperty.Register("Notes", typeof(TypedProperty<string>), typeof(UserProfile), null);
		[XmlElement("Notes")]
		public TypedProperty<string> Notes
		{
			get { return (TypedProperty<string>) GetValue(NotesProperty); }
			set { SetValue(NotesProperty, value); }
		}

		/// <summary>
		/// Like the other collection members, OpenIdProviders starts as null and is written as an
		/// OpenIdProviders element wrapping one OpenIdProvider element per item.
		/// </summary>
		public static readonly DependencyProperty OpenIdProvidersProperty =
		  DependencyProperty.Register("OpenIdProviders", typeof(ObservableCollection<OpenIdProvider>), typeof(UserProfile), null);
		[XmlArray("OpenIdProviders"), XmlArrayItem("OpenIdProvider")]
		public ObservableCollection<OpenIdProvider> OpenIdProviders
		{
			get { return (ObservableCollection<OpenIdProvider>) GetValue(OpenIdProvidersProperty); }
			set { SetValue(OpenIdProvidersProperty, value); }
		}

		/// <summary>
		/// UserIpRuleIpPattern is stored as an opaque string. This class neither parses nor checks
		/// it against IpAddress.
		/// </summary>
		public static readonly DependencyProperty UserIpRuleIpPatternProperty =
		  DependencyProperty.Register("UserIpRuleIpPattern", typeof(string), typeof(UserProfile), null);
		[XmlElement("UserIpRuleIpPattern")]
		public string UserIpRuleIpPattern
		{
			get { return (string) GetValue(UserIpRuleIpPatternProperty); }
			set { SetValue(UserIpRuleIpPatternProperty, value); }
		}

		/// <summary>
		/// DataHubPermissions is kept apart from DataPermissions below. Each is its own collection
		/// reference and its own XML array, and each starts as null.
		/// </summary>
		public static readonly DependencyProperty DataHubPermissionsProperty =
		  DependencyProperty.Register("DataHubPermissions", typeof(ObservableCollection<DataHubPermission>), typeof(UserProfile), null);
		[XmlArray("DataHubPermissions"), XmlArrayItem("DataHubPermission")]
		public ObservableCollection<DataHubPermission> DataHubPermissions
		{
			get { return (ObservableCollection<DataHubPermission>) GetValue(DataHubPermissionsProperty); }
			set { SetValue(DataHubPermissionsProperty, value); }
		}

		public static readonly DependencyProperty DataPermissionsProperty =
		  DependencyProperty.Register("DataPermissions", typeof(ObservableCollection<DataPermission>), typeof(UserProfile), null);
		[XmlArray("DataPermissions"), XmlArrayItem("DataPermission")]
		public ObservableCollection<DataPermission> DataPermissions
		{
			get { return (ObservableCollection<DataPermission>) GetValue(DataPermissionsProperty); }
			set { SetValue(DataPermissionsProperty, value); }
		}

		/// <summary>
		/// This flag defaults to false like the other Boolean members. XmlSerializer writes it even
		/// when it is false, because value types are never omitted as null.
		/// </summary>
		public static readonly DependencyProperty AreWebPermissionsPathIndependentProperty =
		  DependencyProperty.Register("AreWebPermissionsPathIndependent", typeof(Boolean), typeof(UserProfile), null);
		[XmlElement("AreWebPermissionsPathIndependent")]
		public bool AreWebPermissionsPathIndependent
		{
			get { return (bool) GetValue(AreWebPermissionsPathIndependentProperty); }
			set { SetValue(AreWebPermissionsPathIndependentProperty, value); }
		}

		/// <summary>
		/// Groups follows the same collection pattern: it is null until assigned, and each item
		/// becomes a Group element inside a Groups element.
		/// </summary>
		public static readonly DependencyProperty GroupsProperty =
		  DependencyProperty.Register("Groups", typeof(ObservableCollection<Group>), typeof(UserProfile), null);
		[XmlArray("Groups"), XmlArrayItem("Group")]
		public ObservableCollection<Group> Groups
		{
			get { return (ObservableCollection<Group>) GetValue(GroupsProperty); }
			set { SetValue(GroupsProperty, value); }
		}

		/// <summary>
		/// GetType() is used rather than a fixed name, so an instance of a derived class prints its
		/// own type name inside the braces.
		/// </summary>
		public override string ToString()
		{
			// Organization or UserName may still be unset, since their registrations give no
			// default value, so each is checked before its Value is read. The doubled
			// braces are format escapes, so a profile of organization "Plant" and user "jdoe"
			// prints as "{UserProfile} Plant/jdoe".
			return string.Format("{{{0}}} {1}/{2}",GetType().Name, Organization == null ? null : Organization.Value, UserName == null ? null : UserName.Value);
		}
	}
}
