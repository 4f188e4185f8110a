using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Threading;
using NGettext;
using NGettext.Loaders;
using RemoteConfig.Extras;


namespace RemoteConfig.Xlate
{
    /// <summary>
    /// Translation control
    /// </summary>
    public class Xlate : Grid
    {
        /// <summary>
        /// The CLR wrapper only forwards to PluginClassNameProperty; bindings and styles set the
        /// dependency property directly, so no logic belongs here.
        /// </summary>
        public string PluginClassName
        {
            get { return (string)GetValue(PluginClassNameProperty); }
            set { SetValue(PluginClassNameProperty, value); }
        }

        /// <summary>
        /// The amount of time to wait between translation sweeps.
        /// Low numbers will allow quicker translation of dynamically loaded
        /// form elements, but at the expense of slower overall UI performance
        /// </summary>
        public static DispatcherPriority AsyncPriority = DispatcherPriority.Background;

        /// <summary>
        /// Static reference to existing translation pairs
        /// </summary>
        public static Dictionary<string, string> TranslationList = new Dictionary<string, string>();

        /// <summary>
        /// Shared by every caller for the life of the process; entries are never removed, so a
        /// catalog is loaded from disk once per domain and locale.
        /// </summary>
        static Dictionary<string, Catalog> CatalogCache = new Dictionary<string, Catalog>();
        /// <summary>
        /// Holds the first text seen for each element property, so that later sweeps translate from
        /// that text rather than from an earlier translation.
        /// </summary>
        static Dictionary<string, string> OriginalText = new Dictionary<string, string>();

        public static string[] AllCatalogs = new string[]
        {
            "camera",
            "historian",
            "modbus",
            "mqtt",
            "mqttbroker",
            "opc",
            "opcae",
            "opcua",
            "quicktrend",
            "redundancy",
            "security",
            "sysmon",
            "webview",
            "datahubgui",
            "generalhistorian",
            "application",
            "notification"
        };

        /// <summary>
        /// Custom Bindable Properties
        /// </summary>
        public static readonly DependencyProperty PluginClassNameProperty =
            DependencyProperty.Register("PluginClassName", typeof(string), typeof(Xlate));

        /// <summary>
        /// Properties which will be automatically translated
        /// </summary>
        static string[] TranslatableProperties = {
            "Header",
            "Content",
            "Text",
            "Title"
        };

        /// <summary>
        /// Known control types which should be translated automatically
        /// </summary>
        static readonly HashSet<Type> TranslatableTypes = new HashSet<Type>()
        {
            typeof(TextBlock),
            typeof(Label),
            typeof(Button),
            typeof(TabItem),
            typeof(GroupBox),
            typeof(CheckBox),
            typeof(RadioButton),
            typeof(DataBoundRadioButton),
            typeof(Menu),
            typeof(MenuItem),
            typeof(Window),
            typeof(GridViewColumnHeader),
            typeof(Expander)
        };

        /// <summary>
        /// Do not attempt to translate sub-elements of this type
        /// because they may not be fully loaded yet
        /// </summary>
        static readonly HashSet<Type> TerminalTypes = new HashSet<Type>()
        {
            typeof(Label),
            typeof(ComboBox),
            typeof(CheckBox),
            typeof(RadioButton),
            typeof(DataBoundRadioButton)
        };

        /// <summary>
        /// Never modify these types, or their children
        /// </summary>
        static readonly HashSet<Type> IgnoredTypes = new HashSet<Type>()
        {
            typeof(ListViewItem),
            typeof(GridViewRowPresenter),
            typeof(TreeViewItem),
            typeof(RemoteConfig.Extras.ExTreeViewItem)
        };

        /// <summary>
        /// Constructor
        /// </summary>
        public Xlate()
        {
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }

        /// <summary>
        /// Translates a given string
        /// </summary>
        /// <param name="value">Input string to be translated</param>
        /// <param name="catalog">The translation catalog in which to search the given string</param>
        /// <returns>Translated output string</returns>
        private static string getTranslatedString(string value, Catalog catalog)
        {
            // Translate the bound value if we can
            if (catalog != null)
            {
                // GetString returns its input unchanged when the catalog has no entry, and the
                // catalog loop below relies on this to detect a miss.
                value = catalog.GetString(value);
            }

            // Always convert && (and) to &
            value = value.Replace("&&", "&");

            return value;
        }

        public static Catalog LoadCatalog(string translationDomain, string localeFolder, string currentLocale)
        {
            // For example, "mqtt::de-DE". The locale folder is not part of the key, so the first
            // folder used for a domain and locale is the one served afterwards.
            var cacheKey = $"{translationDomain}::{currentLocale}";
            Catalog catalog;
            if (CatalogCache.ContainsKey(cacheKey))
            {
                catalog = CatalogCache[cacheKey];
            }
            else
            {
                // The culture may be null here when GetCultureInfo cannot resolve the locale id.
                catalog = new Catalog(new CombiningMoLoader(translationDomain, localeFolder), GetCultureInfo(currentLocale));
                CatalogCache.Add(cacheKey, catalog);
            }

            return catalog;
        }

        public static string GetTranslatedString(string value, string translationDomain, string localeFolder, string currentLocale)
        {
            Catalog catalog = LoadCatalog(translationDomain, localeFolder, currentLocale);
            return getTranslatedString(value, catalog);
        }

        private static bool IsTranslatableType(Type controlType)
        {
            // The exact match is a cheap lookup, tried before the subclass scan below.
            if (TranslatableTypes.Contains(controlType))
            {
                return true;
            }

            // Derived controls also qualify; for example, a class deriving from Button is
            // translated like a Button.
            if (TranslatableTypes.Any(x => controlType.IsSubclassOf(x)))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Get's a <see cref="CultureInfo"/>, overcoming naming conflicts and returning null if the culture loading fails.
        /// </summary>
        /// <param name="cultureId">The ID of the Culture</param>
        /// <returns>A new <see cref="CultureInfo"/> representing the culture asked for, else null</returns>
        public static CultureInfo GetCultureInfo(string cultureId)
        {
            // Stays null unless a culture is actually created, so callers must cope with null.
            CultureInfo cultureInfo = null;
            try
            {
                cultureInfo = new CultureInfo(cultureId);
            }
            catch (CultureNotFoundException)
            {
                // PowerShell seems to report Taiwan culture as "tw" which isn't valid, it should map to "zh-HK"
                if (cultureId == "tw") {
                    cultureId = "zh-HK";
                    // "zh-HK" is a valid culture, so this recursion ends after one level.
                    cultureInfo = GetCultureInfo(cultureId);
                }
            } 
            catch (Exception)
            {
            }

            // Null here means the id failed and was not "tw", or some other exception was
            // swallowed.
            return cultureInfo;
        }

        /// <summary>
        /// Translate a control visual and logical tree
        /// </summary>
        /// <param name="control">Root</param>
        public static void TranslateControlTree(DependencyObject control, string translationDomain, string localeFolder, string currentLocale)
        {
            // Order matters: the first catalog that changes a text wins, so plugin entries
            // override the main "datahubgui" catalog.
            TranslateControlTree(control, new string[] { translationDomain, "datahubgui" }, localeFolder, currentLocale);
        }

        public static void TranslateControlTree(DependencyObject control, IEnumerable<string> translationDomains, string localeFolder, string currentLocale)
        {
            // Catalogs are loaded eagerly and keep the caller's order, which sets the lookup
            // priority.
            var catalogs = translationDomains.Select(domain => LoadCatalog(domain, localeFolder, currentLocale)).ToList();
            TranslateControlTree(control, catalogs);
        }

        public static void TranslateControlTree(DependencyObject control, Catalog catalog)
        {
            // Save the DataHub Catalog for location of our plugin window
            var mainCatalog = LoadCatalog("datahubgui", UiConfig.LocaleFolder, UiConfig.Current.CurrentConfiguration.SelectedLocale);
            // The given catalog takes priority, and the main catalog for the configured locale
            // acts as the fallback.
            TranslateControlTree(control, new List<Catalog> { catalog, mainCatalog });
        }

        /// <summary>
        /// Translate a control visual and logical tree
        /// </summary>
        /// <param name="control">Root</param>
        public static void TranslateControlTree(DependencyObject control, IEnumerable<Catalog> catalogs)
        {
            // The ignored and terminal checks compare exact runtime types, unlike
            // IsTranslatableType, so subclasses of those types are not matched by them.
            Type controlType = control.GetType();

            // Bypass ignored types
            if (IgnoredTypes.Contains(controlType))
            {
                // Returning here also skips the whole subtree beneath the element.
                return;
            }

            // If we're not at the end of the tree yet, continue down
            if (!TerminalTypes.Contains(controlType))
            {
                // Translate all of our children
                int ElementCount = VisualTreeHelper.GetChildrenCount(control);
                // Children are translated before the element itself. Terminal types still get
                // their own properties translated; only their subtree is skipped.
                for (int idx = 0; idx < ElementCount; idx++)
                {
                    TranslateControlTree(VisualTreeHelper.GetChild(control, idx), catalogs);
                }
            }
            // Translate ourself
            if (IsTranslatableType(controlType))
            {
                // Loop through known translatable property names
                foreach (var property in TranslatableProperties)
                {
                    // We need this information to find out if we're bound
                    Binding myBinding = null;
                    // Locate the proper control property to work with
                    var propertyInfo = controlType.GetProperty(property);
                    var dependencyPropertyDescriptor = default(System.ComponentModel.DependencyPropertyDescriptor);

                    if (propertyInfo != null)
                    {
                        // This is null when the property is not a dependency property; myBinding
                        // then stays null and the reflection setter is used.
                        dependencyPropertyDescriptor = System.ComponentModel.DependencyPropertyDescriptor.FromName(property, controlType, controlType);

                        if (dependencyPropertyDescriptor != null)
                        {
                            myBinding = BindingOperations.GetBinding(control, dependencyPropertyDescriptor.DependencyProperty);
                        }
                    }

                    if (propertyInfo != null)
                    {
                        if (myBinding != null)
                        {
                            BindingOperations.GetBindingExpression(control, dependencyPropertyDescriptor.DependencyProperty)?.UpdateTarget();
                        }
                        // Get the current value
                        string value = propertyInfo.GetValue(control) as string;
                        // Null means nothing worth translating has been recorded for this element
                        // property.
                        string origValue = null;

                        // DependencyObject hash codes are identity-based, so the key is one per
                        // element instance and property, e.g. "43942917:Content".
                        var hash = control.GetHashCode().ToString() + ":" + propertyInfo.Name;
                        if (myBinding == null && OriginalText.ContainsKey(hash))
                        {
                            // Fetch our previous original value, in case we end up clobbering our own text with a Set Operation
                            // We need to do this in the case where we're changing languages so that we go from our KEY -> new KEY
                            origValue = OriginalText[hash];
                        }
                        else
                        {
                            // Only add strings _which_would_require_translation_
                            // The check for FrameworkElement seems to catch element types which are ready for automatic translation, but don't currently have their DataContext's loaded.
                            if (!String.IsNullOrEmpty(value) || myBinding != null && (control as FrameworkElement)?.DataContext != null)
                            {
                                // Save for future translation (and for live updates)
                                origValue = value;
                                // An unbound caption is recorded only on first sight. A live
                                // language switch then looks up this original key again instead
                                // of the previous language's text; a bound one is re-read above.
                                OriginalText[hash] = origValue;
                            }

                        }

                        // Non-string values, such as Content holding a child element, give null
                        // through "as string" and are left alone.
                        if (origValue != null && value != null)
                        {
                            // With an empty catalog list, the original text is kept.
                            string newValue = origValue;
                            {
                                // Do the actual translation
                                foreach (var catalog in catalogs)
                                {
                                    // Each catalog is always given the original text, not the
                                    // previous catalog's output.
                                    newValue = getTranslatedString(origValue, catalog);

                                    if (newValue != origValue.Replace("&&", "&"))
                                    {
                                        break;
                                    }
                                }

                                // Found a translation!
                                if (newValue != value)
                                {
                                    // Any failure while setting is swallowed, and the element
                                    // keeps its current text.
                                    try
                                    {
                                        // It seems that unbinding whilst binding will cause exceptions on 4.0.
                                        // Try an SetValue.. I think this might unbind the existing value..
                                        // http://stackoverflow.com/questions/20715649
                                        // After further investigation, this may work fine for in-depth UI element nuances (e.g. listview column header text).
                                        // BUT, it will also cause label / group box headers to be completely unbound from their data source.
                                        // This will render the elements useless, as they will never receive updates from underlying data.
                                        if (myBinding == null)
                                        {
                                            // This replaces the local value outright, which is
                                            // only acceptable because no binding was found.
                                            propertyInfo.SetValue(control, newValue);
                                        }
                                        else
                                        {
                                            // http://stackoverflow.com/questions/6850067/set-value-to-existing-dependency-property-without-breaking-binding
                                            // Set a temporary value. This will keep the binding alive.
                                            control.SetCurrentValue(dependencyPropertyDescriptor.DependencyProperty, newValue);


                                        }

                                    }
                                    catch
                                    {
                                    }
                                }
                            }

                        }

                    }

                }


            }
        }
    }
}
