/*
 * Holds a fixed set of on/off access flags as WPF dependency properties and turns them into a list
 * of Permission entries for the DataHub layer. Each flag is a bool wrapper over a registered
 * DependencyProperty, so it can be data-bound and defaults to false. The Permissions getter finds
 * the flags by reflection rather than from a hand-kept list. It reads each flag's current value
 * into a Permission whose Name is the property name and whose Value is the value's text form. The
 * list is filled on a read that finds it empty and is then returned as is, so it holds the flag
 * values from the moment it was filled.
 */
using System;
using System.Runtime.CompilerServices;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using System.Reflection;
using Valrotia.DataHub;
using Valrotia.DataHub.Serialization;
using Valrotia.DataHub.Security;
using Permission = Valrotia.DataHub.Serialization.Permission;

namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// Deriving from DependencyObject gives the flags below GetValue/SetValue storage. As with any
    /// DependencyObject, those calls, and so the Permissions getter that goes through them, must
    /// run on the thread that created the instance.
    /// </summary>
    public class PermissionRecord:DependencyObject
    {
        /// <summary>
        /// Backing list for Permissions. It starts null and is created on the first read, so no
        /// constructor is needed.
        /// </summary>
        ObservableCollection<Permission> m_Permissions;
        /// <summary>
        /// This property is not a bool, so the reflection in its own getter skips it and it never
        /// lists itself as a permission.
        /// </summary>
        public ObservableCollection<Permission> Permissions
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // The collection is created once and the same instance is handed out on every
                // later read, so anything bound to it keeps seeing the same object.
                if (m_Permissions == null)
                {
                    m_Permissions = new ObservableCollection<Permission>();
                }
                // The collection is refilled only when it is empty. Once filled, later changes to
                // the flags are not copied into the existing entries. A caller that clears the
                // collection gets it rebuilt from the current values on the next read. An entry
                // added by a caller also keeps the rebuild from happening.
                if (m_Permissions.Count == 0)
                {
                    // DeclaredOnly limits the search to properties declared on the runtime type
                    // itself, not inherited ones. Because GetType() is used, an instance of a
                    // derived type yields only the bool properties that the derived type declares.
                    BindingFlags bindFlags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;

                    // Every public bool instance property becomes a permission, so adding one to
                    // this class adds an entry, and a property of any other type is ignored. For a
                    // plain PermissionRecord this gives 23 entries, in whatever order reflection
                    // returns the properties.
                    foreach (var pi in this.GetType().GetProperties(bindFlags).Where(pi => pi.PropertyType == typeof(bool)).ToList())
                    {
                        // Name is the CLR property name, for example "CreatePage", which equals
                        // the name passed to Register for that flag. Value is the flag's ToString,
                        // "True" or "False", and a null result is written as Boolean.FalseString,
                        // so a flag that was never set yields "False". The descriptive fields are
                        // left null.
                        Permission p = new Permission()
                        {
                            Name = pi.Name,
                            PermissionType = PermissionType.DataHub.ToString(),
                            Value = pi.GetValue(this, null) == null ? Boolean.FalseString : pi.GetValue(this, null).ToString(),
                            Description = null,
                            DataType = null,
                            Category = null,
                            DataDomain = null,
                            WebPath = null
                        };

                        m_Permissions.Add(p);
                    }

                }

                // If no bool properties are found, an empty collection is returned, and each later
                // read repeats the reflection because the count is still zero.
                return m_Permissions;
            }
        }

        #region Control/Page Creation
        /// <summary>
        /// Passing null metadata registers the flag with default(bool), so an unset CreateControl
        /// reads false. The owner type ties the registration to PermissionRecord, and the name
        /// string must stay equal to the CLR property name.
        /// </summary>
        public static readonly DependencyProperty CreateControlProperty = DependencyProperty.Register("CreateControl", typeof(bool), typeof(PermissionRecord), null);
        /// <summary>
        /// Like every flag here, this wrapper only forwards to GetValue/SetValue. WPF bindings and
        /// XAML set the dependency property directly, so logic placed in a setter would not run for
        /// them.
        /// </summary>
        public bool CreateControl
        {
            // NoInlining keeps each accessor as its own method instead of letting it be folded
            // into its callers.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)GetValue(CreateControlProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(CreateControlProperty, value); }
        }

        public static readonly DependencyProperty CreatePageProperty = DependencyProperty.Register("CreatePage", typeof(bool), typeof(PermissionRecord), null);
        public bool CreatePage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)GetValue(CreatePageProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(CreatePageProperty, value); }
        }

        public static readonly DependencyProperty SaveControlProperty = DependencyProperty.Register("SaveControl", typeof(bool), typeof(PermissionRecord), null);
        public bool SaveControl
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)GetValue(SaveControlProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(SaveControlProperty, value); }
        }

        public static readonly DependencyProperty SavePageProperty = DependencyProperty.Register("SavePage", typeof(bool), typeof(PermissionRecord), null);
        public bool SavePage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)GetValue(SavePageProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(SavePageProperty, value); }
        }

        /// <summary>
        /// The OtherOwner flags are separate properties with no link in this class to SaveControl
        /// or SavePage. Each one is read and listed on its own.
        /// </summary>
        public static readonly DependencyProperty SaveOtherOwnerControlProperty = DependencyProperty.Register("SaveOtherOwnerControl", typeof(bool), typeof(PermissionRecord), null);
        public bool SaveOtherOwnerControl
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)GetValue(SaveOtherOwnerControlProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(SaveOtherOwnerControlProperty, value); }
        }

        public static readonly DependencyProperty SaveOtherOwnerPageProperty = DependencyProperty.Register("SaveOtherOwnerPage", typeof(bool), typeof(PermissionRecord), null);
        public bool SaveOtherOwnerPage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)GetValue(SaveOtherOwnerPageProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(SaveOtherOwnerPageProperty, value); }
        }

        public static readonly DependencyProperty DeleteControlProperty = DependencyProperty.Register("DeleteControl", typeof(bool), typeof(PermissionRecord), null);
        public bool DeleteControl
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)GetValue(DeleteControlProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(DeleteControlProperty, value); }
        }

        public static readonly DependencyProperty DeletePageProperty = DependencyProperty.Register("DeletePage", typeof(bool), typeof(PermissionRecord), null);
        public bool DeletePage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)GetValue(DeletePageProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(DeletePageProperty, value); }
        }

        public static readonly DependencyProperty DeleteOtherOwnerControlProperty = DependencyProperty.Register("DeleteOtherOwnerControl", typeof(bool), typeof(PermissionRecord), null);
        public bool DeleteOtherOwnerControl
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)GetValue(DeleteOtherOwnerControlProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(DeleteOtherOwnerControlProperty, value); }
        }

        public static readonly DependencyProperty DeleteOtherOwnerPageProperty = DependencyProperty.Register("DeleteOtherOwnerPage", typeof(bool), typeof(PermissionRecord), null);
        public bool DeleteOtherOwnerPage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)GetValue(DeleteOtherOwnerPageProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(DeleteOtherOwnerPageProperty, value); }
        }

        public static readonly DependencyProperty ViewPageProperty = DependencyProperty.Register("ViewPage", typeof(bool), typeof(PermissionRecord), null);
        public bool ViewPage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)GetValue(ViewPageProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(ViewPageProperty, value); }
        }

        public static readonly DependencyProperty ViewOtherOwnerPageProperty = DependencyProperty.Register("ViewOtherOwnerPage", typeof(bool), typeof(PermissionRecord), null);
        public bool ViewOtherOwnerPage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)GetValue(ViewOtherOwnerPageProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(ViewOtherOwnerPageProperty, value); }
        }

        public static readonly DependencyProperty EditPageProperty = DependencyProperty.Register("EditPage", typeof(bool), typeof(PermissionRecord), null);
        public bool EditPage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)GetValue(EditPageProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(EditPageProperty, value); }
        }

        public static readonly DependencyProperty EditOtherOwnerPageProperty = DependencyProperty.Register("EditOtherOwnerPage", typeof(bool), typeof(PermissionRecord), null);
        public bool EditOtherOwnerPage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)GetValue(EditOtherOwnerPageProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(EditOtherOwnerPageProperty, value); }
        }

        public static readonly DependencyProperty EditOtherOwnerControlProperty = DependencyProperty.Register("EditOtherOwnerControl", typeof(bool), typeof(PermissionRecord), null);
        public bool EditOtherOwnerControl
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)GetValue(EditOtherOwnerControlProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(EditOtherOwnerControlProperty, value); }
        }

        #region Mobile Only
        /// <summary>
        /// Unlike the other flags, this one passes explicit PropertyMetadata(false). The default it
        /// produces is the same false that the null-metadata registrations get.
        /// </summary>
        public static readonly DependencyProperty CreateMobilePageProperty = DependencyProperty.Register("CreateMobilePage", typeof(bool), typeof(PermissionRecord), new PropertyMetadata(false));
        public bool CreateMobilePage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)GetValue(CreateMobilePageProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(CreateMobilePageProperty, value); }
        }

        #endregion Mobile Only
        #endregion Control/Page Creation

        #region SysAdmin Properties
        /// <summary>
        /// The system-administration flags are picked up by the Permissions getter in the same way
        /// as the page and control flags. The region markers do not group or tag the entries, and
        /// every entry gets the same DataHub PermissionType.
        /// </summary>
        public static readonly DependencyProperty ViewOnlineHelpProperty = DependencyProperty.Register("ViewOnlineHelp", typeof(bool), typeof(PermissionRecord), null);
        public bool ViewOnlineHelp
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)GetValue(ViewOnlineHelpProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(ViewOnlineHelpProperty, value); }
        }

        public static readonly DependencyProperty BrowseInternetProperty = DependencyProperty.Register("BrowseInternet", typeof(bool), typeof(PermissionRecord), null);
        public bool BrowseInternet
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)GetValue(BrowseInternetProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(BrowseInternetProperty, value); }
        }

        public static readonly DependencyProperty ConnectProperty = DependencyProperty.Register("Connect", typeof(bool), typeof(PermissionRecord), null);
        public bool Connect
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)GetValue(ConnectProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(ConnectProperty, value); }
        }

        public static readonly DependencyProperty ChangeThemeProperty = DependencyProperty.Register("ChangeTheme", typeof(bool), typeof(PermissionRecord), null);
        public bool ChangeTheme
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)GetValue(ChangeThemeProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(ChangeThemeProperty, value); }
        }

        public static readonly DependencyProperty ChangeOptionsProperty = DependencyProperty.Register("ChangeOptions", typeof(bool), typeof(PermissionRecord), null);
        public bool ChangeOptions
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)GetValue(ChangeOptionsProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(ChangeOptionsProperty, value); }
        }

        public static readonly DependencyProperty TroubleshootProperty = DependencyProperty.Register("Troubleshoot", typeof(bool), typeof(PermissionRecord), null);
        public bool Troubleshoot
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)GetValue(TroubleshootProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(TroubleshootProperty, value); }
        }

        /// <summary>
        /// A new flag needs both a Register call and a public bool wrapper, because the Permissions
        /// getter finds flags through the wrapper, not through the registration.
        /// </summary>
        public static readonly DependencyProperty ConfigureTraceSettingsProperty = DependencyProperty.Register("ConfigureTraceSettings", typeof(bool), typeof(PermissionRecord), null);
        public bool ConfigureTraceSettings
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return (bool)GetValue(ConfigureTraceSettingsProperty); }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { SetValue(ConfigureTraceSettingsProperty, value); }
        }

        #endregion SysAdmin Properties
    }
}
