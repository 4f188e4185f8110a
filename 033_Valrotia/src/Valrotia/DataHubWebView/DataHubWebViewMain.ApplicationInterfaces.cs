using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Diagnostics;
using System.Threading;

using Valrotia.DataHubWebView.Controls;
using Valrotia.DataHubAPI;
using Valrotia.DHWebViewNetAPI;
using DataHubWebView;
using Scripting.SSharp.Runtime;

namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// This is the Main user control for the DataHubWebView view.
    /// </summary>
    public partial class DataHubWebViewMain : UserControl, IApplication, IApplicationConnection,
        IApplicationUserSettings, IApplicationMappingServices, IApplicationOptions, IApplicationDiagnostics,
        IApplicationData, IWebViewMain
    {
        #region IApplication Members

        /// <summary>
        /// Fires the UI Culture Changed event.
        /// </summary>
        /// <param name="culture">The new culture.</param>
        private void FireUICultureChangedEvent(CultureInfo culture)
        {
            // Handlers run before the script variables are updated, so a handler that reads
            // WV.Culture* from scripts still sees the previous culture.
            if (UICultureChanged != null)
            {
                UICultureChanged(this, new CultureEventArgs(culture));
            }

            // Change Script Helper's properties
            ScriptHelper.SetDynamicVariable("WV.CultureEnglishName", Thread.CurrentThread.CurrentUICulture.EnglishName, true);
            // These values come from the current thread's UI culture, not from the culture
            // argument. The caller must therefore have already switched the thread culture before
            // firing this event.
            ScriptHelper.SetDynamicVariable("WV.CultureNativeName", Thread.CurrentThread.CurrentUICulture.NativeName, true);
            ScriptHelper.SetDynamicVariable("WV.Language", Thread.CurrentThread.CurrentUICulture.TwoLetterISOLanguageName, true);
        }

        /// <summary>
        /// Fires the Zoom Changed event.
        /// </summary>
        /// <param name="zoomText">The zoom text.</param>
        /// <param name="zoomPercent">The zoom percent.</param>
        /// <param name="isBestFit">if set to <c>true</c> [is best fit].</param>
        private void FireZoomChangedEvent(string zoomText, double zoomPercent, bool isBestFit)
        {
            // The args are built even when there are no subscribers, because WV.Zoom is taken from
            // args.Text.
            ZoomEventArgs args = new ZoomEventArgs(zoomText, zoomPercent, isBestFit);
            if (ZoomChanged != null)
            {
                ZoomChanged(this, args);
            }

            // Change Script Helper's properties
            ScriptHelper.SetDynamicVariable("WV.Zoom", args.Text, true);
        }

        /// <summary>
        /// Fires the Page Loading event.
        /// </summary>
        private void FirePageLoadingEvent()
        {
            if (PageLoading != null)
            {
                // The sender is the application returned by AppHelper, not this control, so
                // handlers must not assume the sender is a DataHubWebViewMain.
                PageLoading(AppHelper.GetApplication(), EventArgs.Empty);
            }
        }
        /// <summary>
        /// Fires the Page Loaded event.
        /// </summary>
        private void FirePageLoadedEvent(IPage page)
        {
            if (PageLoaded != null)
            {
                PageLoaded(AppHelper.GetApplication(), new PageEventArgs(page));
            }
        }

        /// <summary>
        /// Gets a fully-qualified Type from its partial name in the loaded assemblies.
        /// </summary>
        [Promote(true)]
        public Type GetTypeFromTypeName(string typeName)
        {
            return EnumHelper.GetTypeFromTypeName(typeName);
        }
        /// <summary>
        /// Gets the enumeration names.
        /// </summary>
        [Promote(true)]
        public IList<object> GetEnumNames(string typeName)
        {
            return EnumHelper.GetNames(typeName);
        }
        /// <summary>
        /// Gets the enumeration names.
        /// </summary>
        /// <param name="type">The type.</param>
        [Promote(true)]
        public IList<object> GetEnumNames(Type type)
        {
            return EnumHelper.GetNames(type);
        }

        /// <summary>
        /// Gets the enumeration names as strings.
        /// </summary>
        /// <param name="typeName">Name of the type.</param>
        [Promote(true)]
        public IList<string> GetEnumNamesAsStrings(string typeName)
        {
            return EnumHelper.GetNamesAsStrings(typeName);
        }
        /// <summary>
        /// Gets the enumeration names as strings.
        /// </summary>
        /// <param name="type">The type.</param>
        [Promote(true)]
        public IList<string> GetEnumNamesAsStrings(Type type)
        {
            return EnumHelper.GetNamesAsStrings(type);
        }

        /// <summary>
        /// Gets the enumeration values.
        /// </summary>
        [Promote(true)]
        public IList<int> GetEnumValues(string typeName)
        {
            return EnumHelper.GetValues(typeName);
        }
        /// <summary>
        /// Gets the enumeration values.
        /// </summary>
        /// <param name="type">The type.</param>
        [Promote(true)]
        public IList<int> GetEnumValues(Type type)
        {
            return EnumHelper.GetValues(type);
        }

        #endregion //IApplication Members

        #region IApplicationConnection Members

        /// <summary>
        /// Asynchronously reads from the Gateway.
        /// </summary>
        /// <param name="target">The target URL.</param>
        /// <param name="callback">The callback.</param>
        /// <param name="userdata">The userdata.</param>
        [Promote(false)]
        void IApplicationConnection.ReadFromUrl(string target, ReadDelegate callback, object userdata)
        {
            DataHubConnectionController.ReadXMLFromURL(
                target,
                string.Empty,
                callback.Invoke,
                userdata,
                true);
        }

        /// <summary>
        /// Asynchronously reads from the Gateway.
        /// </summary>
        /// <param name="target">The target URL.</param>
        /// <param name="callback">The callback.</param>
        /// <param name="userdata">The userdata.</param>
        [Promote(false)]
        void IApplicationConnection.ReadFromUrl(string target, ReadStreamDelegate callback, object userdata)
        {
            // A null target is silently ignored for stream reads. The XML overload above has no
            // such check.
            if (target == null)
            {
                return;
            }

            DataHubConnectionController.ReadStreamFromURL(
                target,
                string.Empty,
                callback.Invoke,
                userdata);
        }

        /// <summary>
        /// Asynchronously loads the image.
        /// </summary>
        /// <param name="target">The target UI element.</param>
        /// <param name="member">The property in the target UI element to set.</param>
        /// <param name="url">The URL for the image.</param>
        [Promote(true)]
        void IApplicationConnection.AsyncLoadImage(object target, string member, string url)
        {
            DataHubHelper.AsyncLoadImage(
                target,
                member,
                new Uri(DataHubConnectionController.CreateDynamicURL(url), UriKind.Absolute),
                false);
        }

        #endregion //IApplicationConnection Members

        #region IApplicationUserSettings Members

        /// <summary>
        /// Gets the unbound user setting identified by the key param.
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        [Promote(false)]
        object IApplicationUserSettings.GetUserSetting(string key)
        {
            // A missing key gives null instead of throwing, so callers cannot tell an absent
            // setting from one stored as null.
            if (!m_UserSettings.ContainsKey(key))
            {
                return null;
            }
            
            return m_UserSettings[key];
        }

        #endregion //IApplicationUserSettings Members

        #region IApplicationMappingServices Members

        /// <summary>
        /// Gets the mapping credential for the user or the application.
        /// </summary>
        /// <value>
        /// The credential.
        /// </value>
        [Promote(false)]
        string IApplicationMappingServices.Credential
        {
            get
            {
                // A null or empty user value falls back to the mapping credential from the init
                // parameters.
                string credential = ((IApplicationUserSettings)this).GetUserSetting("BingMapsCredential") as string;
                // If the user does not have BingMapsCredential set, then look to the value supplied by the gateway.
                if (string.IsNullOrEmpty(credential))
                {
                    credential = InitParamSettings.MappingCredential;
                }

                return credential;
            }
        }

        /// <summary>
        /// Gets the location of the user, determined by their IP address.
        /// </summary>
        [Promote(false)]
        WebView.Stubs.Maps.MapControl.Location IApplicationMappingServices.UserLocation
        {
            get
            {
                return UserLocation;
            }
        }

        #endregion //IApplicationMappingServices Members

        #region IApplicationOptions Members

        /// <summary>
        /// Occurs when an option value has changed.
        /// </summary>
        public event EventHandler OptionsChanged;

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Fires the Application Options Changed event.
        /// </summary>
        private void FireApplicationOptionsChangedEvent()
        {
            if (OptionsChanged != null)
            {
                OptionsChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Determines whether an option category is registered.
        /// </summary>
        /// <param name="categoryKey">The category key.</param>
        /// <returns>
        ///   <c>true</c> if an option category is registered; otherwise, <c>false</c>.
        /// </returns>
        [Promote(true)]
        public bool IsOptionCategoryRegistered(string categoryKey)
        {
            MemberInfo caller = GetCallerMemberInfo();
            Valrotia.DataHubWebView.Diagnostics.Trace.TraceVerbose(string.Format("Calling Type: {0}; Method: {1}", caller.DeclaringType.FullName, caller.Name));

            // This check does not apply the access rules; any caller can learn whether a category
            // exists.
            return m_DynamicOptionCategories.ContainsKey(categoryKey);
        }

        /// <summary>
        /// Returns whether the caller is allowed to access an option category.
        /// </summary>
        /// <param name="categoryKey">The category key.</param>
        /// <returns></returns>
        [Promote(true)]
        public bool CanAccessOptionCategory(string categoryKey)
        {
            MemberInfo caller = GetCallerMemberInfo();
            Valrotia.DataHubWebView.Diagnostics.Trace.TraceVerbose(string.Format("Calling Type: {0}; Method: {1}", caller.DeclaringType.FullName, caller.Name));

            if (m_DynamicOptionCategories.ContainsKey(categoryKey))
            {
                OptionCategory optionCategory = m_DynamicOptionCategories[categoryKey];

                return IsCallerAuthorizedForOptionCategory(caller, optionCategory);
            }
            else
            {
                Diagnostics.Trace.TraceWarning(string.Format(
                    "Option Category '{0}' is not registered.",
                    categoryKey));

                return false;
            }
        }
        /// <summary>
        /// Registers an option category.
        /// </summary>
        /// <param name="categoryKey">The category key.</param>
        /// <param name="label">The label.</param>
        /// <param name="accessibility">The accessibility.</param>
        /// <param name="allowResetToDefault">if set to <c>true</c> [allow reset to default].</param>
        [Promote(true)]
        public void RegisterOptionCategory(string categoryKey, string label, OptionAccessibility accessibility, bool allowResetToDefault)
        {
            MemberInfo caller = GetCallerMemberInfo();
            Valrotia.DataHubWebView.Diagnostics.Trace.TraceVerbose(string.Format("Calling Type: {0}; Method: {1}", caller.DeclaringType.FullName, caller.Name));

            // A second registration of the same key is ignored with a warning, so the first label,
            // owner and accessibility stay in force.
            if (m_DynamicOptionCategories.ContainsKey(categoryKey))
            {
                Diagnostics.Trace.TraceWarning(string.Format(
                    "Option Category '{0}' is already registered.",
                    categoryKey));

                return;
            }

            Diagnostics.Trace.TraceInformation(string.Format("Registering Option Category '{0}'",
                categoryKey));

            OptionCategory optionCategory = new OptionCategory()
            {
                CategoryKey = categoryKey,
                Category = label,
                OwningMemberInfo = caller,
                Accessibility = accessibility,
                AllowResetToDefault = allowResetToDefault
            };
            m_DynamicOptionCategories.Add(categoryKey, optionCategory);
        }
        /// <summary>
        /// Unregisters an option category.
        /// </summary>
        /// <param name="categoryKey">The category key.</param>
        [Promote(true)]
        public void UnregisterOptionCategory(string categoryKey)
        {
            MemberInfo caller = GetCallerMemberInfo();
            Valrotia.DataHubWebView.Diagnostics.Trace.TraceVerbose(string.Format("Calling Type: {0}; Method: {1}", caller.DeclaringType.FullName, caller.Name));

            if (m_DynamicOptionCategories.ContainsKey(categoryKey))
            {
                OptionCategory optionCategory = m_DynamicOptionCategories[categoryKey];

                if (IsCallerAuthorizedForOptionCategory(caller, optionCategory))
                {
                    Diagnostics.Trace.TraceInformation(string.Format("Unregistering Option Category '{0}'",
                        categoryKey));

                    m_DynamicOptionCategories.Remove(categoryKey);
                }
                else
                {
                    Diagnostics.Trace.TraceWarning(string.Format(
                        "Unauthorized access to Option Category '{0}'",
                        categoryKey));
                }
            }
            else
            {
                Diagnostics.Trace.TraceWarning(string.Format(
                    "Option Category '{0}' is not registered.",
                    categoryKey));
            }
        }

        /// <summary>
        /// Determines whether an option is registered.
        /// </summary>
        /// <param name="categoryKey">The category key.</param>
        /// <param name="optionKey">The option key.</param>
        /// <returns>
        ///   <c>true</c> if an option is registered; otherwise, <c>false</c>.
        /// </returns>
        [Promote(true)]
        public bool IsOptionRegistered(string categoryKey, string optionKey)
        {
            MemberInfo caller = GetCallerMemberInfo();
            Valrotia.DataHubWebView.Diagnostics.Trace.TraceVerbose(string.Format("Calling Type: {0}; Method: {1}", caller.DeclaringType.FullName, caller.Name));

            if (m_DynamicOptionCategories.ContainsKey(categoryKey))
            {
                OptionCategory optionCategory = m_DynamicOptionCategories[categoryKey];

                if (IsCallerAuthorizedForOptionCategory(caller, optionCategory))
                {
                    Diagnostics.Trace.TraceVerbose(string.Format("Checking for Option '{0}' in Category '{1}'",
                            optionKey, categoryKey));

                    // Options live in one flat dictionary keyed by category, "|@|" and option key.
                    // For example, category "ScriptCookies" and option "Theme" give the key
                    // "ScriptCookies|@|Theme". Every method that builds this key must use the same
                    // separator, or lookups will miss.
                    string key = categoryKey + "|@|" + optionKey;
                    // A false result also comes back when the category is missing or the caller is
                    // denied. In those cases nothing is logged.
                    return m_DynamicOptions.ContainsKey(key);
                }
            }

            return false;
        }
        /// <summary>
        /// Registers an option.
        /// </summary>
        /// <param name="categoryKey">The category key.</param>
        /// <param name="optionKey">The option key.</param>
        /// <param name="label">The label.</param>
        [Promote(true)]
        public void RegisterOption(string categoryKey, string optionKey, string label, Type type, Object defaultValue)
        {
            MemberInfo caller = GetCallerMemberInfo();
            Valrotia.DataHubWebView.Diagnostics.Trace.TraceVerbose(string.Format("Calling Type: {0}; Method: {1}", caller.DeclaringType.FullName, caller.Name));

            if (m_DynamicOptionCategories.ContainsKey(categoryKey))
            {
                OptionCategory optionCategory = m_DynamicOptionCategories[categoryKey];

                if (IsCallerAuthorizedForOptionCategory(caller, optionCategory))
                {
                    Diagnostics.Trace.TraceInformation(string.Format("Registering Option '{0}' in Category '{1}'",
                            optionKey, categoryKey));

                    string key = categoryKey + "|@|" + optionKey;

                    // Delete an existing dynamic option
                    if (m_DynamicOptions.ContainsKey(key))
                    {
                        m_DynamicOptions.Remove(key);
                    }

                    OptionAttribute option = new OptionAttribute(true)
                    {
                        Label = label,
                        LabelKey = optionKey,
                        CategoryKey = categoryKey,
                        Category = optionCategory.Category,
                        DefaultValue = defaultValue,
                        Permissions = null,
                        Value = defaultValue,
                        BackupValue = defaultValue,
                    };
                    m_DynamicOptions.Add(key, option);
                }
                else
                {
                    Diagnostics.Trace.TraceWarning(string.Format(
                        "Unauthorized access to Option Category '{0}'",
                        categoryKey));
                }
            }
            else
            {
                Diagnostics.Trace.TraceWarning(string.Format(
                    "Option Category '{0}' is not registered.",
                    categoryKey));
            }
        }
        /// <summary>
        /// Unregisters an option.
        /// </summary>
        /// <param name="categoryKey">The category key.</param>
        /// <param name="optionKey">The option key.</param>
        [Promote(true)]
        public void UnregisterOption(string categoryKey, string optionKey)
        {
            MemberInfo caller = GetCallerMemberInfo();
            Valrotia.DataHubWebView.Diagnostics.Trace.TraceVerbose(string.Format("Calling Type: {0}; Method: {1}", caller.DeclaringType.FullName, caller.Name));

            if (m_DynamicOptionCategories.ContainsKey(categoryKey))
            {
                OptionCategory optionCategory = m_DynamicOptionCategories[categoryKey];

                if (IsCallerAuthorizedForOptionCategory(caller, optionCategory))
                {
                    Diagnostics.Trace.TraceInformation(string.Format("Unregistering Option '{0}' in Category '{1}'",
                        optionKey, categoryKey));

                    string key = categoryKey + "|@|" + optionKey;
                    // Removing an option key that does not exist does nothing and logs nothing.
                    m_DynamicOptions.Remove(key);
                }
                else
                {
                    Diagnostics.Trace.TraceWarning(string.Format(
                        "Unauthorized access to Option Category '{0}'",
                        categoryKey));
                }
            }
            else
            {
                Diagnostics.Trace.TraceWarning(string.Format(
                    "Option Category '{0}' is not registered.",
                    categoryKey));
            }
        }

        /// <summary>
        /// Gets the option value.
        /// </summary>
        /// <param name="categoryKey">The category key.</param>
        /// <param name="optionKey">The option key.</param>
        /// <returns></returns>
        [Promote(true)]
        public object GetOptionValue(string categoryKey, string optionKey)
        {
            MemberInfo caller = GetCallerMemberInfo();
            Valrotia.DataHubWebView.Diagnostics.Trace.TraceVerbose(string.Format("Calling Type: {0}; Method: {1}", caller.DeclaringType.FullName, caller.Name));

            if (m_DynamicOptionCategories.ContainsKey(categoryKey))
            {
                OptionCategory optionCategory = m_DynamicOptionCategories[categoryKey];

                if (IsCallerAuthorizedForOptionCategory(caller, optionCategory))
                {
                    string key = categoryKey + "|@|" + optionKey;

                    if (m_DynamicOptions.ContainsKey(key))
                    {
                        Diagnostics.Trace.TraceInformation(string.Format("Getting value for Option '{0}' in Category '{1}'",
                            optionKey, categoryKey));

                        return m_DynamicOptions[key].Value;
                    }
                    else
                    {
                        Diagnostics.Trace.TraceWarning(string.Format(
                            "Option '{0}' in Category '{1}' is not registered.",
                            optionKey, categoryKey));
                    }
                }
                else
                {
                    Diagnostics.Trace.TraceWarning(string.Format(
                        "Unauthorized access to Option Category '{0}'",
                        categoryKey));
                }
            }
            else
            {
                Diagnostics.Trace.TraceWarning(string.Format(
                    "Option Category '{0}' is not registered.",
                    categoryKey));
            }

            // Null is also returned for a missing option, an unregistered category or a denied
            // caller. Callers cannot tell those cases apart from a stored null.
            return null;
        }
        /// <summary>
        /// Sets the option value.
        /// </summary>
        /// <param name="categoryKey">The category key.</param>
        /// <param name="optionKey">The option key.</param>
        /// <param name="value">The value.</param>
        [Promote(true)]
        public void SetOptionValue(string categoryKey, string optionKey, object value)
        {
            MemberInfo caller = GetCallerMemberInfo();
            Valrotia.DataHubWebView.Diagnostics.Trace.TraceVerbose(string.Format("Calling Type: {0}; Method: {1}", caller.DeclaringType.FullName, caller.Name));

            if (m_DynamicOptionCategories.ContainsKey(categoryKey))
            {
                OptionCategory optionCategory = m_DynamicOptionCategories[categoryKey];

                if (IsCallerAuthorizedForOptionCategory(caller, optionCategory))
                {
                    string key = categoryKey + "|@|" + optionKey;

                    if (m_DynamicOptions.ContainsKey(key))
                    {
                        // The value is only stored, and OptionsChanged only raised, when
                        // UserOptions.OptionHasChanged reports a difference. Setting an equal
                        // value is silent.
                        if (UserOptions.OptionHasChanged(m_DynamicOptions[key].Value, value))
                        {
                            Diagnostics.Trace.TraceInformation(string.Format("Setting value of '{2}' for Option '{0}' in Category '{1}'",
                                optionKey, categoryKey, value));

                            m_DynamicOptions[key].Value = value;

                            FireApplicationOptionsChangedEvent();
                        }
                    }
                    else
                    {
                        Diagnostics.Trace.TraceWarning(string.Format(
                            "Option '{0}' in Category '{1}' is not registered.",
                            optionKey, categoryKey));
                    }
                }
                else
                {
                    Diagnostics.Trace.TraceWarning(string.Format(
                        "Unauthorized access to Option Category '{0}'",
                        categoryKey));
                }
            }
            else
            {
                Diagnostics.Trace.TraceWarning(string.Format(
                    "Option Category '{0}' is not registered.",
                    categoryKey));
            }
        }

        /// <summary>
        /// Gets the value of a registered option in the ScriptCookies option category. The option, if not already registered, is first registered.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns></returns>
        [Promote(true)]
        public object GetCookie(string name)
        {
            // Reading a cookie restores its saved value and also pushes it into the option and the
            // script variable if it is already registered. Passing false means a cookie that was
            // never registered is not registered just by being read.
            object value = UserOptions.RetrieveScriptCookie(name);
            SetCookie(name, value, false);

            return value;
        }
        /// <summary>
        /// Sets the value of a registered option in the ScriptCookies option category. The option, if not already registered, is first registered.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="value">The value.</param>
        [Promote(true)]
        public void SetCookie(string name, object value)
        {
            SetCookie(name, value, true);
        }
        /// <summary>
        /// Sets the value of a registered option in the ScriptCookies option category. 
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="value">The value.</param>
        /// <param name="whetherRegisteredOrNot">if set to <c>true</c>, the option, if not already registered, is first registered.</param>
        [Promote(false)]
        private void SetCookie(string name, object value, bool whetherRegisteredOrNot)
        {
            // The option is registered first when it is missing and registration is requested. In
            // every case where the body runs, the value is then persisted and exposed to scripts
            // under the same name.
            var isOptionRegistered = IsOptionRegistered("ScriptCookies", name);
            if (isOptionRegistered || whetherRegisteredOrNot)
            {
                if (isOptionRegistered)
                {
                    SetOptionValue("ScriptCookies", name, value);
                }
                else
                {
                    // When the category is missing or the caller is denied, RegisterOption only
                    // logs a warning. SaveScriptCookie and SetDynamicVariable still run after
                    // that.
                    RegisterOption("ScriptCookies", name, name, typeof(object), value);
                }

                UserOptions.SaveScriptCookie(name, value);
                ScriptHelper.SetDynamicVariable(name, value, true);
            }
        }

        /// <summary>
        /// Gets the caller of the method to evaluate for accessibility.
        /// </summary>
        private static MemberInfo GetCallerMemberInfo()
        {
            // Get the called method.
            var trace = new StackTrace();
            // Frame 0 is this method and frame 1 is the public options method that called it, so
            // frame 2 is whoever called that method. This only holds while each options method
            // calls GetCallerMemberInfo directly. Adding a wrapper between them, or letting the
            // JIT inline a frame away, shifts which member is checked for access.
            var calledMethod = trace.GetFrame(2).GetMethod();

            return calledMethod;
        }
        /// <summary>
        /// Determines whether the caller is authorized for the option category.
        /// </summary>
        /// <param name="caller">The caller.</param>
        /// <param name="optionCategory">The option category.</param>
        /// <returns>
        ///   <c>true</c> if [is caller authorized for option category] [the specified caller]; otherwise, <c>false</c>.
        /// </returns>
        private bool IsCallerAuthorizedForOptionCategory(MemberInfo caller, OptionCategory optionCategory)
        {
            // Global admits every caller and None admits none. The other levels compare the caller
            // with the member that registered the category. Any accessibility value not listed
            // here is denied.
            switch (optionCategory.Accessibility)
            {
                case OptionAccessibility.None:
                    {
                        return false;
                    }
                case OptionAccessibility.Public:
                    {
                        return true;
                    }
                case OptionAccessibility.Assembly:
                    {
                        Assembly callerAssembly = caller.Module.Assembly;
                        Assembly ownerAssembly = optionCategory.OwningMemberInfo.Module.Assembly;

                        return ownerAssembly == callerAssembly;
                    }
                case OptionAccessibility.Module:
                    {
                        Module callerModule = caller.Module;
                        Module ownerModule = optionCategory.OwningMemberInfo.Module;

                        return ownerModule == callerModule;
                    }
                case OptionAccessibility.DeclaringType:
                    {
                        // Only the declaring types are compared, so any method of the owning type
                        // passes. A method of a nested or derived type does not pass.
                        Type ownerType = optionCategory.OwningMemberInfo.DeclaringType;
                        Type callerType = caller.DeclaringType;

                        return ownerType == callerType;
                    }
                default:
                    {
                        return false;
                    }
            }
        }

        #endregion //IApplicationOptions Members

        #region IApplicationDiagnostics Members

        /// <summary>
        /// Outputs a verbose message to the Diagnostics window.
        /// </summary>
        /// <param name="message">The message.</param>
        [Promote(true)]
        public void TraceVerbose(string message)
        {
            Valrotia.DataHubWebView.Diagnostics.Trace.TraceVerbose(message);
        }
        /// <summary>
        /// Outputs an informational message to the Diagnostics window.
        /// </summary>
        /// <param name="message">The message.</param>
        [Promote(true)]
        public void TraceInformation(string message)
        {
            Valrotia.DataHubWebView.Diagnostics.Trace.TraceInformation(message);
        }
        /// <summary>
        /// Outputs a warning message to the Diagnostics window.
        /// </summary>
        /// <param name="message">The message.</param>
        [Promote(true)]
        public void TraceWarning(string message)
        {
            Valrotia.DataHubWebView.Diagnostics.Trace.TraceWarning(message);
        }
        /// <summary>
        /// Outputs an error message to the Diagnostics window.
        /// </summary>
        /// <param name="message">The message.</param>
        [Promote(true)]
        public void TraceError(string message)
        {
            Valrotia.DataHubWebView.Diagnostics.Trace.TraceError(message);
        }

        #endregion //IApplicationDiagnostics Members

        #region IApplicationData Members

        /// <summary>
        /// Start Logging history for the specified point
        /// </summary>
        /// <param name="pointname">should be a fully-qualified point name, said point should allow history</param>
        [Promote(true)]
        public void StartHistoryLogging(string pointname)
        {
            DataHubHelper.StartHistoryLogging(pointname);
        }

        /// <summary>
        /// Query the historical datapoints of the specified point.
        /// </summary>
        /// <param name="pointname">should be a fully-qualified point name, said point should allow history</param>
        /// <param name="startOADateUTC">start time</param>
        /// <param name="endOADateUTC">end time</param>
        /// <param name="callback">callback with query result</param>
        /// <param name="userdata">private data</param>
        [Promote(false)]
        public void QueryHistory(string pointname, double startOADateUTC, double endOADateUTC, HistoricalDataResultDelegate callback, object userdata)
        {
            DataHubConnectionController.XMLReadDelegate fn = new DataHubConnectionController.XMLReadDelegate(QueryHistory_Callback);
            DataHubConnectionController.CallbackData cd = new DataHubConnectionController.CallbackData(callback, userdata);
            // The point name travels with the callback data so that the history callback can stamp
            // it onto each returned sample.
            cd.PointName = pointname;
            DataHubHelper.QueryHistory(pointname, startOADateUTC, endOADateUTC, fn, cd);
        }

        /// <summary>
        /// Query the current DataHub's point name list.
        /// </summary>
        /// <param name="queryString">query string</param>
        /// <param name="option">determines which portion of the names are to match</param>
        /// <returns>array of point names</returns>
        [Promote(true)]
        public string[] GetPointNames(string queryString, PointQueryOptions option)
        {
            // Any option value not listed below makes this method return null rather than an empty
            // array.
            switch (option)
            {
                case PointQueryOptions.StartsWith:
                    {
                        // StartsWith, EndsWith and Contains use ordinal, case-sensitive matching.
                        // StartsWith and EndsWith here use the current culture's rules. Contains
                        // is always ordinal.
                        return Valrotia.DHWebViewNetAPI.DataHubAPI.getPointList()
                                .Where(pn => pn.FullName.StartsWith(queryString))
                                .Select(pn => pn.FullName).ToArray();
                    }
                case PointQueryOptions.EndsWith:
                    {
                        return Valrotia.DHWebViewNetAPI.DataHubAPI.getPointList()
                                .Where(pn => pn.FullName.EndsWith(queryString))
                                .Select(pn => pn.FullName).ToArray();
                    }
                case PointQueryOptions.Contains:
                    {
                        return Valrotia.DHWebViewNetAPI.DataHubAPI.getPointList()
                                .Where(pn => pn.FullName.Contains(queryString))
                                .Select(pn => pn.FullName).ToArray();
                    }
                case PointQueryOptions.Regex:
                    {
                        // The query is taken as a regular expression, so an invalid pattern throws
                        // ArgumentException here. Singleline lets "." match newlines.
                        Regex regex = new Regex(queryString, RegexOptions.Singleline);
                        return Valrotia.DHWebViewNetAPI.DataHubAPI.getPointList()
                                .Where(pn => regex.IsMatch(pn.FullName))
                                .Select(pn => pn.FullName).ToArray();
                    }
            }
            return null;
        }

        [Promote(true)]
        public Valrotia.DHSilverlightAPI.IVqt GetPoint(string pointName)
        {
            return Valrotia.DHWebViewNetAPI.DataHubAPI.getPoint(pointName);
        }

        private void QueryHistory_Callback(object connection, string result, HttpStatusCode statusCode, object userdata)
        {
            DataHubConnectionController.CallbackData cb = userdata as DataHubConnectionController.CallbackData;
            if (cb == null)
            {
                return;
            }

            IEnumerable<IVqt> ret = null;

            try
            {
                // Any status other than OK, or a result that deserializes to null, leaves ret
                // null. The caller's callback then receives null, not an empty list.
                if (statusCode == HttpStatusCode.OK)
                {
                    HistoricalPoints tmp = SerializationHelper.DeserializeObject<HistoricalPoints>(result);

                    if (tmp != null)
                    {
                        if (cb.PointName == null)
                        {
                            // This exception still reaches the finally block, so the callback runs
                            // with ret null before the exception propagates.
                            throw new Exception("PointName missing in QueryHistory_Callback.");
                        }
                        else
                        {
                            foreach (var pt in tmp.Points)
                            {
                                pt.PointName = cb.PointName;
                            }
                            // Cast is lazy, so the samples are only converted when the callback
                            // enumerates them.
                            ret = tmp.Points.Cast<IVqt>();
                        }
                    }
                }
            }
            finally // Even if error occurs, the callback must be invoked for unlocking any user interface elements
            {
                if (cb.Callback != null)
                {
                    cb.Callback.DynamicInvoke(this, ret, cb.UserData);
                }
            }
        }

        /// <summary>
        /// Gets the chartable point.
        /// </summary>
        /// <param name="pointName">Name of the point.</param>
        [Promote(false)]
        public IChartablePoint GetChartablePoint(string pointName)
        {
            return ChartablePoint.Create(pointName);
        }
        /// <summary>
        /// Encodes the chartable points.
        /// </summary>
        /// <param name="chartablePoints">The chartable points.</param>
        [Promote(false)]
        public string EncodeChartablePoints(ICollection<IChartablePoint> chartablePoints)
        {
            return ChartablePoint.EncodeChartablePoints(chartablePoints);
        }
        /// <summary>
        /// Decodes the chartable points.
        /// </summary>
        /// <param name="encodedString">The encoded string.</param>
        [Promote(false)]
        public ObservableCollection<IChartablePoint> DecodeChartablePoints(string encodedString)
        {
            return ChartablePoint.DecodeChartablePoints(encodedString);
        }

        /// <summary>
        /// Binds to point.
        /// </summary>
        /// <param name="targetObject">The target object.</param>
        /// <param name="targetProperty">The target property.</param>
        /// <param name="pointName">Name of the point.</param>
        /// <param name="bindingMode">The binding mode.</param>
        /// <param name="updateSourceTrigger">The update source trigger.</param>
        [Promote(true)]
        public BindingExpressionBase BindToPoint(DependencyObject targetObject, DependencyProperty targetProperty,
            string pointName, bool asVqt, BindingMode bindingMode, UpdateSourceTrigger updateSourceTrigger)
        {
            // The binding is skipped only when targetObject is null, or when both the property and
            // the point name are missing. A null property with a point name present still reaches
            // SetBinding.
            if (targetObject == null || (targetProperty == null && string.IsNullOrEmpty(pointName)))
            {
                return null;
            }

            DataPoint liveDataPoint = new DataPoint() { PointName = pointName };
            Binding binding = new Binding
            {
                Source = liveDataPoint,
                Path = new PropertyPath(asVqt ? "Vqt" : "Value"),
                Mode = bindingMode,
                UpdateSourceTrigger = updateSourceTrigger
            };

            return BindingOperations.SetBinding(targetObject, targetProperty, binding);
        }

        #endregion //IApplicationData Members

        #region Public methods
        /// <summary>
        /// Deletes the saved layout.
        /// </summary>
        /// <param name="resetUI">if set to <c>true</c> [reset UI].</param>
        public void DeleteSavedLayout(bool resetUI)
        {
            // The flag is set before the layout is deleted, so code that reacts to the deletion
            // can tell whether the UI is also being reset.
            UserOptions.IsResettingUI = resetUI;
            UserOptions.DeleteDockLayout();
        }
        /// <summary>
        /// Deletes the page.
        /// </summary>
        /// <param name="pc">The pc.</param>
        public void DeletePage(PageConfig pc)
        {
            if (pc == null)
            {
                return;
            }

            // Folder and file name are URL-encoded before they are put into the form body, so
            // '&' or '=' in either name does not change the request fields.
            string postInput = string.Format("folder={0}&file={1}", Valrotia.Helper.StringFunctions.UrlEncode(pc.Folder), Valrotia.Helper.StringFunctions.UrlEncode(pc.FileName));
            DataHubConnectionController.ReadXMLFromURL("WebView/DeletePage.dhreq", postInput, DeletePageRequest_Completed, pc, true);
            SayMessage(string.Format(ResourceManagerHelper.GetResourceTextString("STATUS_DeletingPage"), pc.PageName));
            // The pending delete is recorded after the request is queued.
            // DeletePageRequest_Completed can use it to confirm the operation.
            pc.PendingFileOperationConfirmation = FileOperation.Delete;
        }

        /// <summary>
        /// Prepares and loads the page.
        /// </summary>
        /// <param name="pc">The pc.</param>
        public void PrepareAndLoadPage(PageConfig pc)
        {
            //Clear the resource editor.
            ResetForNextOperation();

            //Check if the currently loaded page equals the new page.
            bool stayOnTabIfCurrentPage = (ViewModel.CurrentPage != null && ViewModel.CurrentPage.FullName == pc.FullName);

            //Load the new page.
            LoadPage(pc);

            //Clear the properties window.
            SetSelected(null, null, null, false);

            // The Properties tab is only opened automatically when a different page is loaded.
            // Reloading the current page keeps the tab the user is on.
            if (Valrotia.DataHubWebView.Literals.Configuration.UI.Explorer.UseSmartExplorerNavigation && ShowPropertiesTabInDesignMode && !stayOnTabIfCurrentPage)
            {
                var command = ViewModel.CurrentEditCanvas.CanvasViewModel.Commands["COMMAND_ViewProperties"];
                if (command.CanExecute(null))
                {
                    command.Execute(null);
                }
            }
        }
        /// <summary>
        /// Completes the creation of a new page.
        /// This method should be used whenever a new page is not being loaded from the main menu.
        /// </summary>
        public void CompleteCreatePage()
        {
            ResetForNextOperation();

            //Clear the properties window.
            SetSelected(null, null, null, false);
        }
        /// <summary>
        /// Copies the page name and description from interface layout to page configuration.
        /// </summary>
        /// <param name="pc">The pc.</param>
        public void CopyPageNameAndDescriptionFromInterfaceLayoutToPageConfig(PageConfig pc)
        {
            pc.PageName = ViewModel.CurrentInterfaceLayout.PageName;
            pc.Description = ViewModel.CurrentInterfaceLayout.Description;
            // A file name the config already has is kept. Only an empty one is taken from the
            // layout.
            if (string.IsNullOrEmpty(pc.FileName))
            {
                pc.FileName = ViewModel.CurrentInterfaceLayout.FileName;
            }
        }
        /// <summary>
        /// Saves the page with dialog.
        /// </summary>
        /// <param name="pc">The pc.</param>
        public void SavePageWithDialog(PageConfig pc)
        {
            //Refresh the content item list. This might have been changed since the last update.
            DataHubConnectionController.Instance.ReadContentItemList(ContentItemType.Page);

            if (string.IsNullOrEmpty(pc.Folder))
            {
                // A new page with no folder is placed in the user's personal folder or in the
                // root, depending on this setting.
                if (Valrotia.DataHubWebView.Literals.Configuration.FileIO.Pages.SaveNewPagesInUserStore)
                {
                    pc.Folder = PermissionManagement.UserProfile.PersonalFolder;
                }
                else
                {
                    pc.Folder = string.Empty;
                }
            }

            string title = ResourceManagerHelper.GetResourceTextString("CAPTION_SavePageAs");
            string message = ResourceManagerHelper.GetResourceTextString("TITLE_SavePageAs");
            object items = null;

            // Where(p => true) passes the whole page list as a lazy sequence. The dialog therefore
            // sees m_AllPages as it is when it enumerates, not a snapshot taken here.
            items = m_AllPages.Where(p => true);
            ShowPopupDialogAsync(message, title, null, DialogIconType.Save, DialogContentType.SavePageAs, items, DialogButtons.OK | DialogButtons.Cancel, null, true, true, pc);
        }
        /// <summary>
        /// Saves the page.
        /// </summary>
        /// <param name="pc">The pc.</param>
        public void SavePage(PageConfig pc)
        {
            if (pc == null)
            {
                SayError("Save failed: PageConfig is null.");
                return;
            }

            // The ownership check comes before the permission check, so a page owned by someone
            // else reports the owner, not a permission error.
            if (!IsOwnershipSavable(pc))
            {
                SayError("Save failed: this page is owned by " + pc.Owner);
                return;
            }

            if (!IsPageSavable(pc))
            {
                SayError("Save failed: you do not have permission to save this page to the server");
                return;
            }

            // The page is remembered before the worker starts so that completion code can find
            // which page is being saved. The wait cursor and dialog stay up until that code clears
            // them.
            m_PageBeingSaved = pc;
            SetApplicationCursor(Cursors.Wait);
            ShowWaitDialog(GetApplicationTitle(), string.Format("Saving '{0}' - please wait...", pc.FileName));
            SavePage_Worker(m_PageBeingSaved);
        }
        #endregion Public methods
    }
}
