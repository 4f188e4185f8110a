/*
 * Exposes a DynamicElement to the page and scripting layers through its page-element,
 * interface-lookup, parameter and user-data members. Most descriptive and parameter members
 * forward to EditableObjectConfig and return an empty string or null when it is absent, while
 * position and size map onto Canvas attached properties and Width/Height. Interface lookups read
 * ImplementedInterfaces, keyed by interface name, and theme setup uses that lookup to load
 * application theme colors into every matching control. Child tracking keeps m_PageElementChildren
 * in step with DynamicElementChildren, and user data lives in _UserData, where storing null
 * removes the key.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;

using Valrotia.DataHubWebView;
using Valrotia.DataHubWebView.Controls;
using Valrotia.DataHubWebView.Diagnostics;
using Valrotia.Helper;

namespace Valrotia.DataHubWebView
{
    public partial class DynamicElement : PageElement
    {
        #region Methods

        /// <summary>
        /// Does nothing when EditableObjectConfig is null; otherwise it visits every
        /// IEditorThemeColors control, hidden ones included because the visible-only filter is left
        /// off, and refills each one with the same fourteen application colors.
        /// </summary>
        private void InitializeThemeSupport()
        {
            if (null != this.EditableObjectConfig)
            {
                foreach (var themeColorsContol in this.GetAllObjectsThatImplementInterface(typeof(IEditorThemeColors)))
                {
                    var themeColors = (IEditorThemeColors)themeColorsContol;
                    // Fourteen is the number of AddThemeColor calls below: five theme shades, five
                    // neutral shades, then four text, shadow and outline colors. A control
                    // reporting fewer slots only causes a warning, and the colors are still added.
                    var minimumColorsRequired = 14;
                    if (themeColors.ThemeColorCount < minimumColorsRequired)
                        Trace.TraceWarning(string.Format("Control '{0}' does not have enough colors to fully support IEditorThemeColors.", this.UniqueName), true);

                    // Cleared first, so each pass rebuilds the control's colors from scratch
                    // rather than appending to what an earlier pass left.
                    themeColors.ClearThemeColors();

                    // The explicit unboxing cast throws if a resource key is missing or holds
                    // something other than a Color, so every key named here must exist in the
                    // application resources.
                    themeColors.AddThemeColor((global::System.Windows.Media.Color)Application.Current.Resources["ThemeVeryLightColor"], ResourceManagerHelper.GetResourceTextString("THEME_ThemeVeryLightColor"));
                    themeColors.AddThemeColor((global::System.Windows.Media.Color)Application.Current.Resources["ThemeLightColor"], ResourceManagerHelper.GetResourceTextString("THEME_ThemeLightColor"));
                    themeColors.AddThemeColor((global::System.Windows.Media.Color)Application.Current.Resources["ThemeMediumColor"], ResourceManagerHelper.GetResourceTextString("THEME_ThemeMediumColor"));
                    themeColors.AddThemeColor((global::System.Windows.Media.Color)Application.Current.Resources["ThemeDarkColor"], ResourceManagerHelper.GetResourceTextString("THEME_ThemeDarkColor"));
                    themeColors.AddThemeColor((global::System.Windows.Media.Color)Application.Current.Resources["ThemeVeryDarkColor"], ResourceManagerHelper.GetResourceTextString("THEME_ThemeVeryDarkColor"));

                    themeColors.AddThemeColor((global::System.Windows.Media.Color)Application.Current.Resources["ThemeNeutralVeryLightColor"], ResourceManagerHelper.GetResourceTextString("THEME_ThemeNeutralVeryLightColor"));
                    themeColors.AddThemeColor((global::System.Windows.Media.Color)Application.Current.Resources["ThemeNeutralLightColor"], ResourceManagerHelper.GetResourceTextString("THEME_ThemeNeutralLightColor"));
                    themeColors.AddThemeColor((global::System.Windows.Media.Color)Application.Current.Resources["ThemeNeutralMediumColor"], ResourceManagerHelper.GetResourceTextString("THEME_ThemeNeutralMediumColor"));
                    themeColors.AddThemeColor((global::System.Windows.Media.Color)Application.Current.Resources["ThemeNeutralDarkColor"], ResourceManagerHelper.GetResourceTextString("THEME_ThemeNeutralDarkColor"));
                    themeColors.AddThemeColor((global::System.Windows.Media.Color)Application.Current.Resources["ThemeNeutralVeryDarkColor"], ResourceManagerHelper.GetResourceTextString("THEME_ThemeNeutralVeryDarkColor"));

                    themeColors.AddThemeColor((global::System.Windows.Media.Color)Application.Current.Resources["ThemeTextColor"], ResourceManagerHelper.GetResourceTextString("THEME_ThemeTextColor"));
                    themeColors.AddThemeColor((global::System.Windows.Media.Color)Application.Current.Resources["ThemeReverseTextColor"], ResourceManagerHelper.GetResourceTextString("THEME_ThemeReverseTextColor"));
                    themeColors.AddThemeColor((global::System.Windows.Media.Color)Application.Current.Resources["ThemeShadowColor"], ResourceManagerHelper.GetResourceTextString("THEME_ThemeShadowColor"));
                    themeColors.AddThemeColor((global::System.Windows.Media.Color)Application.Current.Resources["ThemeDarkOutlineColor"], ResourceManagerHelper.GetResourceTextString("THEME_ThemeDarkOutlineColor"));

                    //Make sure this control is refreshed, in case it has parameters bound to themes.
                    this.EditableObjectConfig.BindParameters(false, false);
                }
            }
        }

        #region IPageElement Methods and Properties

        /// <summary>
        /// PageElementName reads UniqueName directly and so, unlike the members below, does not
        /// depend on EditableObjectConfig.
        /// </summary>
        [Scripting.SSharp.Runtime.PromoteAttribute(true)]
        public override string PageElementName { get { return this.UniqueName; } }

        /// <summary>
        /// ControlId and the descriptive properties after it each read one field from
        /// EditableObjectConfig and return string.Empty when no config is attached.
        /// </summary>
        [Scripting.SSharp.Runtime.PromoteAttribute(true)]
        public override string ControlId { get { if (this.EditableObjectConfig != null) { return this.EditableObjectConfig.ControlID; } else { return string.Empty; } } }

        [Scripting.SSharp.Runtime.PromoteAttribute(true)]
        public override string ControlName { get { if (this.EditableObjectConfig != null) { return this.EditableObjectConfig.ControlName; } else { return string.Empty; } } }

        [Scripting.SSharp.Runtime.PromoteAttribute(true)]
        public override string Category { get { if (this.EditableObjectConfig != null) { return this.EditableObjectConfig.Category; } else { return string.Empty; } } }

        [Scripting.SSharp.Runtime.PromoteAttribute(true)]
        public override string Description { get { if (this.EditableObjectConfig != null) { return this.EditableObjectConfig.Description; } else { return string.Empty; } } }

        [Scripting.SSharp.Runtime.PromoteAttribute(true)]
        public override string ShortDescription { get { if (this.EditableObjectConfig != null) { return this.EditableObjectConfig.ShortDescription; } else { return string.Empty; } } }

        [Scripting.SSharp.Runtime.PromoteAttribute(true)]
        public override string Version { get { if (this.EditableObjectConfig != null) { return this.EditableObjectConfig.Version; } else { return string.Empty; } } }

        [Scripting.SSharp.Runtime.PromoteAttribute(true)]
        public override Point PageElementPosition
        {
            get
            {
                // Canvas.GetLeft and GetTop return NaN when the attached values were never set, so
                // an unplaced element reports (NaN, NaN).
                return new Point(Canvas.GetLeft(this), Canvas.GetTop(this));
            }
            set
            {
                Canvas.SetLeft(this, value.X);
                Canvas.SetTop(this, value.Y);
            }
        }

        [Scripting.SSharp.Runtime.PromoteAttribute(true)]
        public override Size PageElementSize
        {
            get
            {
                // Reads the requested Width and Height, not the rendered ActualWidth/ActualHeight,
                // so an auto-sized element reports NaN here.
                return new Size(this.Width, this.Height);
            }
            set
            {
                this.Width = value.Width;
                this.Height = value.Height;
            }
        }

        [Scripting.SSharp.Runtime.PromoteAttribute(true)]
        public override Size PageElementContentSize
        {
            get
            {
                // Content size comes from the rendered PART_ContainerGrid, and ActualWidth and
                // ActualHeight stay 0 until layout has run. If no such grid is found, the 'as'
                // cast yields null and the next line throws.
                var cg = ControlContainer.FindVisualChild(typeof(Grid), "PART_ContainerGrid") as Grid;
                return new Size(cg.ActualWidth, cg.ActualHeight);
            }
        }

        [Scripting.SSharp.Runtime.PromoteAttribute(true)]
        public override void RefreshPageElementGrabHandles()
        {
            m_HostingEditCanvas.RefreshGrabHandles(this);
        }

        [Scripting.SSharp.Runtime.PromoteAttribute(true)]
        public override IPage HostingPage
        {
            get { return m_HostingPage; }
        }

        [Scripting.SSharp.Runtime.PromoteAttribute(true)]
        public override IPageElement PageElementParent
        {
            get
            {
                return this.ParentDynamicElement;
            }
            set
            {
                // The 'as' cast means that assigning any IPageElement that is not a DynamicElement
                // clears the parent to null.
                ParentDynamicElement = value as DynamicElement;
            }
        }

        [Scripting.SSharp.Runtime.PromoteAttribute(true)]
        public override ObservableCollection<IPageElement> PageElementChildren
        {
            get
            {
                return m_PageElementChildren;
            }
        }

        /// <summary>
        /// Mirrors changes in DynamicElementChildren into m_PageElementChildren one item at a time.
        /// Only Remove, Add and Reset are handled, so a Move or Replace notification throws. Added
        /// items are always appended at the end, whatever their NewStartingIndex.
        /// </summary>
        void DynamicElementChildren_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Remove:
                    foreach (var removedElement in e.OldItems)
                    {
                        m_PageElementChildren.Remove((IPageElement)removedElement);
                    }
                    break;
                case NotifyCollectionChangedAction.Add:
                    foreach (var addedElement in e.NewItems)
                    {
                        m_PageElementChildren.Add((IPageElement)addedElement);
                    }
                    break;
                case NotifyCollectionChangedAction.Reset:
                    m_PageElementChildren.Clear();
                    // A Reset carries no items, so the mirror is rebuilt from the current contents
                    // of DynamicElementChildren.
                    foreach (var page in DynamicElementChildren)
                    {
                        m_PageElementChildren.Add(page);
                    }
                    break;
                default:
                    throw new Exception(string.Format("Unexpected '{0}' Action.", e.Action.ToString()));
            }
        }

        /// <summary>
        /// Performs the same full rebuild as a Reset. The Cast throws InvalidCastException if any
        /// child is not an IPageElement.
        /// </summary>
        private void RefreshPageElementChildren()
        {
            m_PageElementChildren.Clear();
            foreach (var page in DynamicElementChildren.Cast<IPageElement>())
            {
                m_PageElementChildren.Add(page);
            }
        }
        #endregion

        #region IPageElementWithInterfaces Methods and Properties

        [Scripting.SSharp.Runtime.PromoteAttribute(false)]
        public override DependencyObject GetInterface(Type interfaceType)
        {
            // The single-argument form passes ignoreIsSupportingControl as false and keeps
            // ignoreVisibility false, so only visible controls explicitly marked through
            // IsSupportingControlProperty qualify.
            return GetInterface(interfaceType, false);
        }

        [Scripting.SSharp.Runtime.PromoteAttribute(false)]
        public DependencyObject GetInterface(Type interfaceType, bool ignoreIsSupportingControl = false, bool ignoreVisibility = false)
        {
            // Entries are keyed by the short interface name, so interfaces that share a name
            // across namespaces share one entry. A missing dictionary or key yields null.
            if ((null == ImplementedInterfaces) || (!ImplementedInterfaces.ContainsKey(interfaceType.Name)))
                return null;

            //For DynamicElements, select element explicitly labelled to support the interface within the scope 
            //of the DynamicElement over elements whose natural interfaces support the interface.
            //Additionally, try not to use elements that are not visible.
            foreach (var control in ImplementedInterfaces[interfaceType.Name])
            {
                // Only FrameworkElements are checked for visibility; Hidden or Collapsed ones are
                // skipped, and other DependencyObjects always pass this test.
                if ((!ignoreVisibility) && (control is FrameworkElement) && (((FrameworkElement)control).Visibility != Visibility.Visible))
                    continue;
                if (ignoreIsSupportingControl)
                    return control;
                else
                {
                    // Only a boxed true qualifies, and the first qualifying control in list order
                    // wins. For example, with the list [hidden marked A, unmarked B, marked C] and
                    // default flags, the result is C; if nothing qualifies, the method returns
                    // null.
                    object isSupportingControl = control.GetValue(IsSupportingControlProperty);       //Will return error value or null if not bound.
                    if ((isSupportingControl is bool) && ((bool)isSupportingControl))
                        return control;
                }
            }
            return null;
        }

        [Scripting.SSharp.Runtime.PromoteAttribute(false)]
        public List<DependencyObject> GetAllObjectsThatImplementInterface(Type interfaceType, bool includeVisibleOnly = false)
        {
            if ((null == ImplementedInterfaces) || (!ImplementedInterfaces.ContainsKey(interfaceType.Name)))
                return new List<DependencyObject>();
            else
            {
                // The 'as' cast yields null for entries that are not FrameworkElements, and
                // reading Visibility on null throws, so the visible-only filter expects every
                // entry to be a FrameworkElement.
                if (includeVisibleOnly)
                    return ImplementedInterfaces[interfaceType.Name].Where(ie => ((ie as FrameworkElement).Visibility == Visibility.Visible)).ToList();
                // Returns the dictionary's own list rather than a copy, so a caller that modifies
                // it changes ImplementedInterfaces. The visible-only branch above returns a new
                // list instead.
                return (ImplementedInterfaces[interfaceType.Name]);
            }
        }
        #endregion

        #region IParameterizable Methods and Properties

        [Scripting.SSharp.Runtime.PromoteAttribute(true)]
        public override bool AreParametersAccessible
        {
            get
            {
                // Callers should check this before calling GetAllParameterNames, GetAllParameters
                // or UpdatesAreEnabled, which dereference EditableObjectConfig without a null
                // check.
                return (this.EditableObjectConfig != null);
            }
        }

        [Scripting.SSharp.Runtime.PromoteAttribute(true)]
        public override IList<string> GetAllParameterNames()
        {
            // Projects each configured parameter to its name, in the order the config returns
            // them.
            return (this.EditableObjectConfig.GetAllParameters().Select(p => p.ParameterName).ToList());
        }

        [Scripting.SSharp.Runtime.PromoteAttribute(true)]
        public override IList<IPageElementParameter> GetAllParameters()
        {
            // The Cast throws if any configured parameter does not implement
            // IPageElementParameter.
            return (this.EditableObjectConfig.GetAllParameters().Cast<IPageElementParameter>().ToList());
        }

        [Scripting.SSharp.Runtime.PromoteAttribute(true)]
        public override IPageElementParameter GetParameter(string parameterName)
        {
            if (this.EditableObjectConfig == null)
                return null;
            return (this.EditableObjectConfig.GetParameter(parameterName));
        }

        [Scripting.SSharp.Runtime.PromoteAttribute(true)]
        public override IPageElementParameter GetParameter(DependencyObject control, string propertyName)
        {
            if (this.EditableObjectConfig == null)
                return null;
            return (this.EditableObjectConfig.GetParameter(control, propertyName));
        }

        [Scripting.SSharp.Runtime.PromoteAttribute(true)]
        public override void SetParameterInformationString(DependencyObject control, string propertyName, string informationString, bool isError, bool preserveOnRebind, bool preserveUntilValueChange)
        {
            // Silently does nothing when there is no config or no parameter is bound to the given
            // control and property.
            if (this.EditableObjectConfig != null)
            {
                IPageElementParameter configurationParameter = this.EditableObjectConfig.GetParameter(control, propertyName);
                if (configurationParameter != null)
                {
                    configurationParameter.SetInformationString(informationString, isError, preserveOnRebind, preserveUntilValueChange);
                }
            }
        }

        [Scripting.SSharp.Runtime.PromoteAttribute(false)]
        public void RefreshParameterErrorIcon()
        {
            // The current adornment is read back from AdorningIcon.Tag, and a Tag that is not an
            // AdornmentStyle is treated as the enum's zero value.
            if (AdorningIcon != null)
            {
                AdornmentStyle adornment;
                if (AdorningIcon.Tag is AdornmentStyle)
                    adornment = (AdornmentStyle)AdorningIcon.Tag;
                else
                    adornment = 0;
                // Only None, ParameterBindingError and ScriptError icons are cleared, so any other
                // adornment shown on the icon stays in place.
                switch (adornment)
                {
                    case AdornmentStyle.None:
                    case AdornmentStyle.ParameterBindingError:
                    case AdornmentStyle.ScriptError:
                        SetAdorningIcon(AdornmentStyle.None, null);
                        break;
                }
            }
        }

        [Scripting.SSharp.Runtime.PromoteAttribute(true)]
        public override bool UpdatesAreEnabled
        {
            get
            {
                // Dereferences EditableObjectConfig directly, so this throws when no config is
                // attached.
                return EditableObjectConfig.BindingUpdatesEnabledGlobally;
            }
        }
        #endregion

        #region IPageElementUserData Methods and Properties

        /// <summary>
        /// A non-null value inserts or overwrites the key, while null removes it and does nothing
        /// if the key is absent. The method returns the value it was given. For example,
        /// SetUserData("k", 5) followed by SetUserData("k", null) leaves GetUserData("k") returning
        /// null.
        /// </summary>
        [Scripting.SSharp.Runtime.PromoteAttribute(true)]
        public override object SetUserData(string key, object value)
        {
            if (value != null)
            {
                if (_UserData.ContainsKey(key))
                {
                    _UserData[key] = value;
                }
                else
                {
                    _UserData.Add(key, value);
                }
            }
            else
            {
                if (_UserData.ContainsKey(key))
                {
                    _UserData.Remove(key);
                }
            }
            return value;
        }

        [Scripting.SSharp.Runtime.PromoteAttribute(true)]
        public override object GetUserData(string key)
        {
            // Null is never stored, so a null result always means the key is absent.
            if (_UserData.ContainsKey(key))
                return _UserData[key];
            else
                return null;
        }

        [Scripting.SSharp.Runtime.PromoteAttribute(true)]
        public override void SetAdornment(PageElementAdornmentStyle style)
        {
            // Translates between the two enums by member name, not numeric value, and a name not
            // defined in AdornmentStyle falls back to 0. For example, a style whose name is
            // ScriptError maps to AdornmentStyle.ScriptError, while an undefined numeric style,
            // which formats as digits, maps to 0.
            AdornmentStyle CorrectedStyle = 0;
            if (System.Enum.IsDefined(typeof(AdornmentStyle), style.ToString()))
            {
                //  Looks up the AdornmentStyle member whose name matches 'style.ToString()'.
                CorrectedStyle = (AdornmentStyle)global::System.Enum.Parse(typeof(AdornmentStyle), style.ToString(), false);
            }
            // The same corrected style drives both the icon and the rectangle, so they always
            // change together.
            SetAdorningIcon(CorrectedStyle, null);
            SetAdorningRectangle(CorrectedStyle);
        }

        [Scripting.SSharp.Runtime.PromoteAttribute(true)]
        public override IList<string> GetAllTags()
        {
            // Delegates to GetTagsAsList.
            return (GetTagsAsList());
        }

        [Scripting.SSharp.Runtime.PromoteAttribute(true)]
        public override IList<string> GetMatchingTags(string tags)
        {
            // The single-argument form always uses TagQueryOptions.MatchAll.
            return GetMatchingTags(tags, TagQueryOptions.MatchAll);
        }

        #endregion   

        #endregion
    }
}
