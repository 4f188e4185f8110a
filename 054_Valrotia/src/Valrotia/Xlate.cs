/*
 * Translates the visible captions of a WPF control tree through gettext catalogs.
 * TranslateControlTree reads the user's language from the registry, loads one cached Catalog per
 * domain plus a 'datahubgui' catalog from the install's locale folder, then walks the visual tree,
 * children before parents, setting Header, Content, Text or Title on translatable elements to the
 * first catalog translation that differs from the source text. The source text of unbound captions
 * is kept in a static map, so a later pass translates from it rather than from an already
 * translated caption.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;
using System.IO;
using System.Windows.Documents;
using System.Collections.Concurrent;
using System.Threading;
using System.Security.Cryptography;

using Microsoft.Win32;

using NGettext;
using NGettext.Loaders;

namespace Valrotia
{
    /// <summary>
    /// Is a Grid with a PluginClassName dependency property; the translation members are static and
    /// need no instance.
    /// </summary>
    public class Xlate : Grid
    {
        public static Dictionary<string, string> TranslationList = new Dictionary<string, string>();
        /// <summary>
        /// Catalogs cached by 'domain::locale'; the locale folder is not part of the key, so a
        /// later call with another folder for the same domain and locale gets the first catalog.
        /// </summary>
        private static ConcurrentDictionary<string, Catalog> CatalogCache = new ConcurrentDictionary<string, Catalog>();
        /// <summary>
        /// Maps 'elementHash:PropertyName', for example '48213:Content', to the text first seen on
        /// that property; entries are never removed.
        /// </summary>
        private static ConcurrentDictionary<string, string> OriginalText = new ConcurrentDictionary<string, string>();

        public static readonly DependencyProperty PluginClassNameProperty = DependencyProperty.Register("PluginClassName", typeof(string), typeof(Xlate), new PropertyMetadata(null));
        
        public string PluginClassName
        {
            get { return (string)GetValue(PluginClassNameProperty); }
            set { SetValue(PluginClassNameProperty, value); }
        }

        /// <summary>
        /// Setting the attached 'Prop' value runs AttachedPropChangedCallback, which looks up the
        /// named property on the element by reflection and reads its string value.
        /// </summary>
        public static readonly DependencyProperty PropProperty = DependencyProperty.RegisterAttached("Prop", typeof(string), typeof(Xlate), new PropertyMetadata(null, AttachedPropChangedCallback));
        
        /// <summary>
        /// Only these property names are touched, and only when the element type has a public
        /// property of that name.
        /// </summary>
        static string[] TranslatableProperties = new string[] { "Header", "Content", "Text", "Title" };
        /// <summary>
        /// Element types whose captions are translated; subclasses also qualify, through
        /// IsTranslatableType.
        /// </summary>
        static HashSet<Type> TranslatableTypes = new HashSet<Type>()
                                                {
                                                    typeof(TextBlock),
                                                    typeof(Label),
                                                    typeof(Button),
                                                    typeof(TabItem),
                                                    typeof(GroupBox),
                                                    typeof(CheckBox),
                                                    typeof(RadioButton),
                                                    typeof(Menu),
                                                    typeof(MenuItem),
                                                    typeof(Window),
                                                    typeof(GridViewColumnHeader),
                                                    typeof(Expander)
                                                };
        /// <summary>
        /// Matched by exact type: their visual children are not visited, though the element itself
        /// is still translated if it is a translatable type. ComboBox is in no translatable list,
        /// so nothing in or under it changes.
        /// </summary>
        static HashSet<Type> TerminalTypes = new HashSet<Type>()
                                            {
                                                typeof(Label),
                                                typeof(ComboBox),
                                                typeof(CheckBox),
                                                typeof(RadioButton)
                                            }; //skip its children
        /// <summary>
        /// Matched by exact type, so subclasses of these are still walked; an ignored element and
        /// its whole subtree are left as they are.
        /// </summary>
        static HashSet<Type> IgnoredTypes = new HashSet<Type>()
                                            {
                                                typeof(ListViewItem),
                                                typeof(GridViewRowPresenter),
                                                typeof(TreeViewItem)
                                            }; //ignore it and its children

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }

        /// <summary>
        /// Translates through the plugin's _ method only on the thread whose id equals
        /// PluginClass.m_MainThreadId; on any other thread the text comes back unchanged.
        /// </summary>
        private static string Translate(PluginClass translationMainline, string original)
        {
            if (Thread.CurrentThread.ManagedThreadId == PluginClass.m_MainThreadId)
            {
                original = translationMainline._(original);
            }

            return original;
        }

        /// <summary>
        /// Walks up the visual tree one parent at a time and returns the nearest ancestor of type
        /// T, or null at the root; the child itself is never returned.
        /// </summary>
        private static T FindParent<T>(DependencyObject child) where T : DependencyObject
        {
            DependencyObject parent = VisualTreeHelper.GetParent(child);
            if (parent == null)
            {
                return null;
            }

            T objParent = parent as T;
            if (objParent != null)
            {
                return objParent;
            }
            else
            {
                return FindParent<T>(parent);
            }
        }

        static void AttachedPropChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            string searchProp = e.NewValue as string;

            if (!string.IsNullOrEmpty(searchProp))
            {
                PropertyInfo propertyInfo = d.GetType().GetProperty(searchProp);
                if (propertyInfo != null)
                {
                    string text = propertyInfo.GetValue(d, null) as string;
                }
            }
        }

        public static void SetProp(DependencyObject element, string value)
        {
            element.SetValue(PropProperty, value);
        }

        public static string GetProp(DependencyObject element)
        {
            return (string)element.GetValue(PropProperty);
        }
        
        /// <summary>
        /// The catalog returns the id itself when it has no translation; afterwards each
        /// '&amp;&amp;' collapses to '&amp;', so an untranslated 'Load &amp;&amp; Run' becomes
        /// 'Load &amp; Run'. A null catalog only does the collapse.
        /// </summary>
        private static string getTranslatedString(string value, Catalog catalog)
        {
            if (catalog != null)
            {
                value = catalog.GetString(value);
            }
            
            value = value.Replace("&&", "&");
            return value;
        }
        
        /// <summary>
        /// Returns the cached catalog for this domain and locale, or builds one with
        /// CombiningMoLoader so that context-qualified entries are also found by their bare id.
        /// </summary>
        public static Catalog LoadCatalog(string translationDomain, string localeFolder, string currentLocale)
        {
            string cacheKey = translationDomain + "::" + currentLocale;

            Catalog catalog;
            // ContainsKey followed by the read is not one atomic step: if two threads miss
            // together, both build a catalog, TryAdd keeps the first, and the other caller still
            // returns its own.
            if (CatalogCache.ContainsKey(cacheKey))
            {
                catalog = CatalogCache[cacheKey];
            }
            else
            {
                ILoader loader = new CombiningMoLoader(translationDomain, localeFolder);

                catalog = new Catalog(loader, GetCultureInfo(currentLocale));
                CatalogCache.TryAdd(cacheKey, catalog);
            }

            return catalog;
        }

        public static string GetTranslatedString(string value, string translationDomain, string localeFolder, string currentLocale)
        {
            Catalog catalog = LoadCatalog(translationDomain, localeFolder, currentLocale);
            
            return getTranslatedString(value, catalog);
        }

        /// <summary>
        /// The exact match is a cheap hash lookup; the Any scan then accepts any subclass, such as
        /// a custom Button.
        /// </summary>
        private static bool IsTranslatableType(Type controlType)
        {
            if (TranslatableTypes.Contains(controlType))
                return true;

            if (TranslatableTypes.Any(x => controlType.IsSubclassOf(x)))
                return true;

            return false;
        }
        
        /// <summary>
        /// Turns a gettext-style id into a CultureInfo: '_' becomes '-', so 'pt_BR' is read as
        /// 'pt-BR'. An unknown id gives null except 'tw', which is retried as 'zh-HK'; any other
        /// exception also gives null. A null id throws at Replace, which sits outside the try.
        /// </summary>
        public static CultureInfo GetCultureInfo(string cultureId)
        {
            CultureInfo cultureInfo = null;
            cultureId = cultureId.Replace('_', '-');

            try
            {
                cultureInfo = new CultureInfo(cultureId);
            }
            catch (CultureNotFoundException)
            {
                if (cultureId == "tw") //invalid locale code but we deal with it
                {
                    cultureId = "zh-HK";
                    cultureInfo = Xlate.GetCultureInfo(cultureId);
                }
            }
            catch (Exception e)
            {
            }

            return cultureInfo;
        }

        /// <summary>
        /// Resolves the locale and the catalogs, then hands them to the overload that walks the
        /// tree.
        /// </summary>
        public static void TranslateControlTree(PluginClass translationMainline, DependencyObject control, IEnumerable<string> translationDomains)
        {
            // Reads the Language value under the plugin's HKCU key; 'en' is used when the value is
            // missing, and null comes back when the key itself is absent, which the check below
            // turns into 'en'.
            string locale = Registry.GetValue("HKEY_CURRENT_USER\\" + translationMainline.HKCURegistryKey, "Language", "en") as string;
            string localeFolder = System.IO.Path.Combine(translationMainline.m_InstallDir, "locale");

            if (String.IsNullOrEmpty(locale))
            {
                locale = "en";
            }

            // Catalogs are tried in the given domain order with 'datahubgui' added last, so it
            // only supplies captions that no listed domain translates.
            List<Catalog> catalogs = translationDomains.Select(d => LoadCatalog(d, localeFolder, locale)).ToList();
            catalogs.Add(LoadCatalog("datahubgui", localeFolder, locale));

            TranslateControlTree(translationMainline, control, catalogs);
        }
        
        /// <summary>
        /// Recursive walk in which an element's children are translated before the element itself.
        /// Each translatable property is either set directly or, when data-bound, refreshed from
        /// its source and then overwritten with SetCurrentValue, which keeps the binding in place.
        /// </summary>
        public static void TranslateControlTree(PluginClass translationMainline, DependencyObject control, IEnumerable<Catalog> catalogs)
        {
            Type controlType = control.GetType();

            // Returning here skips this element and everything below it.
            if (IgnoredTypes.Contains(controlType))
                return; //exit recursion

            if (!TerminalTypes.Contains(controlType))
            {
                int childcount = VisualTreeHelper.GetChildrenCount(control);
                for (int i = 0; i < childcount; i++)
                {
                    DependencyObject childElement = VisualTreeHelper.GetChild(control, i);
                    TranslateControlTree(translationMainline, childElement, catalogs);
                }
            }
            
            if (IsTranslatableType(controlType))
            {
                foreach (string propertyName in TranslatableProperties)
                {
                    Binding binding = null;

                    PropertyInfo propertyInfo = controlType.GetProperty(propertyName);
                    DependencyPropertyDescriptor bindingTest = null;

                    // Only dependency properties can carry a binding; for plain CLR properties,
                    // binding and bindingTest stay null.
                    if (propertyInfo != null &&
                        DependencyPropertyDescriptor.FromName(propertyName, controlType, controlType) != null)
                    {
                        bindingTest = DependencyPropertyDescriptor.FromName(propertyName, controlType, controlType);
                        binding = BindingOperations.GetBinding(control, bindingTest.DependencyProperty);
                    }

                    if (propertyInfo != null)
                    {
                        if (binding != null)
                        {
                            // Pulls the current source value into the target first, so the text
                            // read next is the bound value and not a translation set by an earlier
                            // pass.
                            BindingOperations.GetBindingExpression(control, bindingTest.DependencyProperty)?.UpdateTarget();
                        }
                        string text = propertyInfo.GetValue(control) as string;

                        //prepare for iteration by changing the original text for the object if it exists
                        string originalText = null;
                        // The element's hash code is combined with the property name, so the
                        // Header and Content of one element are remembered separately.
                        string cacheKey = control.GetHashCode().ToString() + ":" + propertyInfo.Name;
                        // Once an unbound caption is remembered it is always translated from that
                        // value, never from the currently shown text, which may already hold an
                        // earlier translation.
                        if (binding == null && OriginalText.ContainsKey(cacheKey))
                        {
                            originalText = OriginalText[cacheKey];
                        }
                        else if (!string.IsNullOrEmpty(text) || (binding != null && (control as FrameworkElement)?.DataContext != null))
                        {
                            originalText = text;

                            // TryAdd keeps the first value stored; bound properties never read it
                            // back, because the lookup above applies only when there is no
                            // binding.
                            OriginalText.TryAdd(cacheKey, originalText);
                        }

                        //iterate through all catalogs to apply the new text
                        if (!string.IsNullOrEmpty(originalText) && text != null)
                        {
                            string tText = originalText;

                            foreach (Catalog catalog in catalogs)
                            {
                                // Each catalog is asked for the original text, not for the
                                // previous catalog's result.
                                tText = getTranslatedString(originalText, catalog);

                                // A catalog counts as translating only if its result differs from
                                // the original with '&&' collapsed; if none does, tText ends as
                                // the last catalog's result, which is the original with '&&'
                                // collapsed.
                                if (tText != originalText.Replace("&&", "&")) //stop as soon as a translation is possible
                                    break;
                            }

                            // On a repeat pass over an unchanged caption, tText equals the current
                            // text and nothing is set.
                            if (tText != text) //prevent unnecessary set operations
                            {
                                try
                                {
                                    // Plain properties are assigned through reflection; an
                                    // exception from either setter is swallowed, leaving the
                                    // caption as it was.
                                    if (binding == null)
                                    {
                                        propertyInfo.SetValue(control, tText);
                                    }
                                    else
                                    {
                                        control.SetCurrentValue(bindingTest.DependencyProperty, tText);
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
