/*
 * Loads translated command and text strings and answers lookups for them.
 * ProcessLanguageSupportFile parses a downloaded XML file named like Commands.fr-FR.xml or
 * TextStrings.fr-FR.xml into a per-culture dictionary, adds the culture to AvailableCultures,
 * clears the command cache and raises LanguageContentChanged. Lookups go through two resource
 * managers. Command lookups try a list of names in order and return the first non-empty value,
 * caching results for the current UI culture in m_CommandsCache, which ClearTranslationCache
 * empties whenever content or the UI culture changes. Suffix helpers build derived keys such as
 * _Icon, _UndoText, _Shortcut and _ToolTip, and path helpers build component resource paths.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Resources;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Xml;

namespace Valrotia.DataHubWebView
{
    /// <summary>
    /// Static class providing various helper methods to access and wrap .resx files which are satellitely supplied in different languages.
    /// </summary>
    /// <remarks>
    /// Don't forget to set the Build Action to Resource, and the Copy to Output Directory to "Copy if newer" for .resx files!
    /// </remarks>
    public static partial class ResourceManagerHelper
    {
        #region Events

        /// <summary>
        /// Raised by ChangeUICulture after the command cache is cleared and the thread's UI culture
        /// is set; the sender is always null.
        /// </summary>
        public static event EventHandler<CultureEventArgs> UICultureChanged;

        /// <summary>
        /// Raised by ProcessLanguageSupportFile once a file's strings are stored, but only while a
        /// main window exists.
        /// </summary>
        public static event EventHandler<CultureEventArgs> LanguageContentChanged;

        /// <summary>
        /// Raised when the culture code taken from a file name cannot produce a CultureInfo; that
        /// file is then skipped without storing anything.
        /// </summary>
        public static event EventHandler<CultureFileEventArgs> ResourceFileError;

        public partial class MissingResourceEventArgs : EventArgs
        {
            public CultureInfo Culture;
            public string ResourceId;

            public MissingResourceEventArgs(CultureInfo culture, string resourceId)
            {
                Culture = culture;
                ResourceId = resourceId;
            }
        }
        /// <summary>
        /// Raised by GetResourceTextString when a lookup returns null and the caller did not allow
        /// a miss; Culture is null when the lookup used the default culture.
        /// </summary>
        public static event EventHandler<MissingResourceEventArgs> MissingResource;

        public partial class CultureEventArgs : EventArgs
        {
            public CultureInfo Culture;

            public CultureEventArgs(CultureInfo culture)
            {
                Culture = culture;
            }
        }

        public partial class CultureFileEventArgs : EventArgs
        {
            public string CultureCode;
            public string Filename;

            public CultureFileEventArgs(string cultureCode, string filename)
            {
                CultureCode = cultureCode;
                Filename = filename;
            }
        }

        #endregion

        #region Static resource managers

        /// <summary>
        /// Backing managers for the text-string and command lookups below; a null culture from the
        /// callers is passed straight into GetString.
        /// </summary>
        static ResourceManager rmTextStrings = new Resources.MyTextStringsResourceManager();
        static ResourceManager rmCommands = new Resources.MyCommandsResourceManager();

        #endregion

        #region Dynamic resource sets

        /// <summary>
        /// Trimmed by GetResourceCommandText on request, e.g. "Save As..." becomes "Save As".
        /// </summary>
        private const string ELLIPSIS = "...";

        /// <summary>
        /// Keyed by resource name only, not by culture, and holds only non-empty results of
        /// default-culture lookups. It must be cleared whenever the UI culture or loaded content
        /// changes, or old text would keep being returned.
        /// </summary>
        static Dictionary<string, string> m_CommandsCache = new Dictionary<string, string>();

        /// <summary>
        /// Filled per culture by ProcessLanguageSupportFile; each new file for a culture replaces
        /// that culture's dictionary as a whole rather than merging into it.
        /// </summary>
        public static IDictionary<CultureInfo, IDictionary<string, string>> DynamicResourceDictionaries_Commands =
            new Dictionary<CultureInfo, IDictionary<string, string>>();
        public static IDictionary<CultureInfo, IDictionary<string, string>> DynamicResourceDictionaries_TextStrings =
            new Dictionary<CultureInfo, IDictionary<string, string>>();

        /// <summary>
        /// Observable so listeners see cultures as files for them are processed; it starts with
        /// en-US from the static constructor.
        /// </summary>
        static ObservableCollection<CultureInfo> m_AvailableCultures = new ObservableCollection<CultureInfo>();
        public static ObservableCollection<CultureInfo> AvailableCultures
        {
            get { return m_AvailableCultures; }
            private set { m_AvailableCultures = value; }
        }

        static ResourceManagerHelper()
        {
            AvailableCultures.Add(new CultureInfo("en-US"));
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Process (after it is downloaded) a .xml file of resources in the Commands or TextStrings namespace of the ResourceManagerHelper
        /// </summary>
        /// <param name="source"></param>
        /// <param name="stream"></param>
        public static void ProcessLanguageSupportFile(Uri source, Stream stream)
        {
            string cultureCode = null;
            string filename = null;
            CultureInfo ci;
            IDictionary<string, string> items;
            if (source != null && stream != null)
            {
                // Accepts paths ending in Commands or TextStrings, a dot, a culture code with
                // optional hyphenated parts, and ".xml", e.g. "/lang/TextStrings.de-DE.xml".
                Match m = Regex.Match(source.AbsolutePath, @".*(Commands|TextStrings)\.[a-zA-Z]+(-[a-zA-Z]+)*\.xml$");
                if (m.Success)
                {
                    // Splitting on every dot needs exactly three parts: "/lang/Commands.fr-FR.xml"
                    // gives "/lang/Commands", "fr-FR", "xml", so filename is "Commands" and
                    // cultureCode is "fr-FR". A dot elsewhere in the path yields more parts and
                    // throws even though the regex matched.
                    string[] parts = source.AbsolutePath.Split(new string[] { "." }, StringSplitOptions.None);
                    if (parts.Length == 3)
                    {
                        filename = parts[0].Substring(parts[0].LastIndexOf("/") + 1);
                        cultureCode = parts[1];
                    }
                    else
                    {
                        throw new Exception("RegEx mismatch");
                    }
                }
                else
                {
                    throw new Exception("RegEx mismatch");
                }

                // The CultureInfo constructor throws for an unrecognised code; the error event
                // then gets just the file name after the last slash, and the method returns.
                try
                {
                    ci = new CultureInfo(cultureCode);
                }
                catch (Exception)
                {
                    if (ResourceFileError != null)
                    {
                        ResourceFileError(null, new CultureFileEventArgs(cultureCode, source.AbsolutePath.Substring(source.AbsolutePath.LastIndexOf("/") + 1)));
                    }
                    ci = null;
                }

                if (ci == null)
                {
                    return;
                }

                items = new Dictionary<string, string>();
                // Each data element's name attribute is read before moving into its value child,
                // and ReadToFollowing then moves on to the next data element. If the file has no
                // data element, the single pass finds no name and the dictionary stays empty.
                XmlReader reader = XmlReader.Create(stream);
                reader.ReadToDescendant("data");
                do
                {
                    string name = reader.GetAttribute("name");
                    string value = null;
                    if (reader.ReadToDescendant("value"))
                    {
                        value = reader.ReadElementContentAsString();
                    }
                    // ignore data elements with no 'name' attribute or no value.
                    if (!string.IsNullOrEmpty(name) && !string.IsNullOrEmpty(value))
                    {
                        // Dictionary.Add throws on a second data element with the same name, so
                        // the whole file is rejected.
                        items.Add(name, value);
                    }
                } while (reader.ReadToFollowing("data"));

                // Comparison is case-insensitive against the type names. A name such as
                // "MyCommands" passes the regex but matches neither branch, so its items are
                // dropped while the culture is still registered below.
                if (filename.Equals(typeof(Resources.Commands).Name, StringComparison.InvariantCultureIgnoreCase))
                {
                    if (DynamicResourceDictionaries_Commands.ContainsKey(ci))
                    {
                        DynamicResourceDictionaries_Commands[ci] = items;
                    }
                    else
                    {
                        DynamicResourceDictionaries_Commands.Add(ci, items);
                    }
                }
                else if (filename.Equals(typeof(Resources.TextStrings).Name, StringComparison.InvariantCultureIgnoreCase))
                {
                    if (DynamicResourceDictionaries_TextStrings.ContainsKey(ci))
                    {
                        DynamicResourceDictionaries_TextStrings[ci] = items;
                    }
                    else
                    {
                        DynamicResourceDictionaries_TextStrings.Add(ci, items);
                    }
                }

                // Cached command text may come from the content just replaced, so it is discarded
                // before listeners are told.
                ClearTranslationCache();
                if (!AvailableCultures.Contains(ci))
                {
                    AvailableCultures.Add(ci);
                }
                // Listeners are only notified once the main window exists, so files processed
                // during startup raise no LanguageContentChanged event.
                if (Application.Current.MainWindow != null && LanguageContentChanged != null)
                {
                    LanguageContentChanged(null, new CultureEventArgs(ci));
                }
            }
        }

        /// <summary>
        /// The cache is cleared before the culture switch so that no text cached under the old
        /// culture survives. Only the calling thread's UI culture is changed.
        /// </summary>
        public static void ChangeUICulture(CultureInfo culture)
        {
            try
            {
                ClearTranslationCache();
                Thread.CurrentThread.CurrentUICulture = culture;
                if (UICultureChanged != null)
                {
                    UICultureChanged(null, new CultureEventArgs(culture));
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public static string GetResourceTextString(string name)
        {
            return GetResourceTextString(name, false);
        }

        public static string GetResourceTextString(string name, bool okayIfNotFound)
        {
            return GetResourceTextString(name, null, okayIfNotFound);
        }

        /// <summary>
        /// A null culture is handed to the manager as is. On a miss, the result is null when
        /// okayIfNotFound is true; otherwise a placeholder such as "String resource ID 'X' not
        /// found" is returned and MissingResource is raised.
        /// </summary>
        public static string GetResourceTextString(string name, CultureInfo culture, bool okayIfNotFound)
        {
            string text = rmTextStrings.GetString(name, culture);
            if (text == null && !okayIfNotFound)
            {
                text = "String resource ID '" + name + "' not found";
                if (MissingResource != null)
                {
                    MissingResource(null, new MissingResourceEventArgs(culture, name));
                }
            }
            return text;
        }

        public static string GetResourceCommandText(string name, bool trimTrailingEllipsis = false)
        {
            // Never null here, because GetCommandResourceString falls back to an empty string, so
            // EndsWith can be called directly.
            string text = GetCommandResourceString(name);
            if (trimTrailingEllipsis && text.EndsWith(ELLIPSIS))
            {
                text = text.Substring(0, text.Length - ELLIPSIS.Length);
            }
            return text;
        }

        public static string GetResourceCommandText(string[] names, bool trimTrailingEllipsis = false)
        {
            string text = GetCommandResourceString(names);
            if (trimTrailingEllipsis && text.EndsWith(ELLIPSIS))
            {
                text = text.Substring(0, text.Length - ELLIPSIS.Length);
            }
            return text;
        }

        public static string GetResourceCommandIcon(string name)
        {
            return GetResourceCommandIcon(new string[] { name });
        }

        public static string GetResourceCommandIcon(string[] names)
        {
            // Each name gets "_Icon" appended, and the first name with a value wins.
            string[] iconPropertyNames = new string[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                iconPropertyNames[i] = names[i] + "_Icon";
            }
            string iconResourceNames = GetCommandResourceString(iconPropertyNames);
            string iconFileNames;
            // A value is either one icon name or a "normal|other" pair. "Open|OpenOff" becomes
            // "/DataHubWebView;component/Icons/16/Open.png|/DataHubWebView;component/Icons/16/OpenOff.png",
            // an empty side stays empty, and any part after the second is ignored. All icons use
            // the 16 size.
            if (string.IsNullOrEmpty(iconResourceNames))
            {
                return string.Empty;
            }
            else if (!iconResourceNames.Contains("|"))
            {
                iconFileNames = GetIconPath(iconResourceNames, 16);
            }
            else
            {
                string[] parts = iconResourceNames.Split(new string[] { "|" }, StringSplitOptions.None);
                iconFileNames = string.Format("{0}|{1}",
                    string.IsNullOrEmpty(parts[0]) ? "" : GetIconPath(parts[0], 16),
                    string.IsNullOrEmpty(parts[1]) ? "" : GetIconPath(parts[1], 16));
            }
            return iconFileNames;
        }

        public static string GetResourceCommandUndoText(string name)
        {
            return GetResourceCommandUndoText(new string[] { name });
        }

        public static string GetResourceCommandUndoText(string[] names)
        {
            string[] undoPropertyNames = new string[names.Length];
            for(int i =0; i < names.Length; i++)
            {
                undoPropertyNames[i] = names[i] + "_UndoText";
            }
            string result = GetCommandResourceString(undoPropertyNames);
            // When no name has an _UndoText entry, the plain command text for the same names is
            // used, with any ellipsis kept.
            if (string.IsNullOrEmpty(result))
            {
                result = GetResourceCommandText(names, false);
            }
            return result;
        }

        public static string GetResourceCommandShortcut(string name)
        {
            return GetResourceCommandShortcut(new string[] { name });
        }

        public static string GetResourceCommandShortcut(string[] names)
        {
            string[] shortcutPropertyNames = new string[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                shortcutPropertyNames[i] = names[i] + "_Shortcut";
            }
            // Returns an empty string when no name has a _Shortcut entry.
            return GetCommandResourceString(shortcutPropertyNames);
        }

        public static string GetResourceCommandToolTip(string name)
        {
            return GetResourceCommandToolTip(new string[] { name });
        }

        public static string GetResourceCommandToolTip(string[] names)
        {
            string[] tooltipPropertyNames = new string[names.Length];
            for (int i = 0; i < names.Length; i++)
            {
                tooltipPropertyNames[i] = names[i] + "_ToolTip";
            }
            // Returns an empty string when no name has a _ToolTip entry.
            return GetCommandResourceString(tooltipPropertyNames);
        }

        /// <summary>
        /// Dictionary contains key = shortcut text and value = command string name for all command resources that have a shortcut
        /// </summary>
        /// <remarks>
        /// The results of this method can be used to populate a dictionary of shortcut keys -> commands, for example.
        /// </remarks>
        /// <returns></returns>
        public static IDictionary<string, string> GetAllResourceShortcutAndCommandPairs()
        {
            IDictionary<string, string> results = new Dictionary<string, string>();
            // An empty culture name is the invariant culture; the two true arguments create the
            // set if needed and allow parent fallback. Only keys from this set are enumerated, but
            // each shortcut's text is then looked up in the current UI culture.
            foreach (System.Collections.DictionaryEntry entry in rmCommands.GetResourceSet(new CultureInfo(String.Empty), true, true))
            {
                if (entry.Key.ToString().EndsWith("_Shortcut", StringComparison.OrdinalIgnoreCase))
                {
                    // "COMMAND_SAVE_Shortcut" gives realValue "COMMAND_SAVE"; any _Shortcut key
                    // not starting with "COMMAND_" throws.
                    string realValue = entry.Key.ToString().Substring(0, entry.Key.ToString().Length - "_Shortcut".Length);
                    if (realValue.StartsWith("COMMAND_", StringComparison.OrdinalIgnoreCase))
                    {
                        string shortcutText = GetCommandResourceString(realValue.ToString() + "_Shortcut");
                        if(!string.IsNullOrEmpty(shortcutText) && !string.IsNullOrEmpty(realValue))
                        {
                            // Two commands whose shortcut text is identical make Add throw, since
                            // the shortcut text is the key.
                            results.Add(shortcutText, realValue);
                        }
                    }
                    else
                    {
                        throw new Exception("Unexpected code path: Shortcuts must be directly associated with Commands");
                    }
                }
            }
            return results;
        }

        public static string GetCommandResourceString(string name)
        {
            return GetCommandResourceString(new string[] { name });
        }

        public static string GetCommandResourceString(string name, CultureInfo culture)
        {
            return GetCommandResourceString(new string[] { name}, culture);
        }

        public static string GetCommandResourceString(string[] names)
        {
            return GetCommandResourceString(names, null);
        }

        public static string GetCommandResourceString(string[] names, CultureInfo culture)
        {
            string result;
            // Names are tried in order, and the first non-empty result is returned, e.g.
            // ["A_ToolTip", "B_ToolTip"] returns B's tooltip only when A has none. A null or empty
            // name counts as a miss, and an empty array returns an empty string.
            for (int i = 0; i < names.Length; i++)
            {
                string propertyName = names[i];
                // The cache holds only current UI culture text; a lookup for an explicit culture
                // bypasses it.
                if (culture != null || !m_CommandsCache.TryGetValue(propertyName, out result))
                {
                    // Misses are not cached, so a name with no value is looked up in the manager
                    // again on every call.
                    result = string.IsNullOrEmpty(propertyName) ? string.Empty : rmCommands.GetString(propertyName, culture);
                    if (culture == null && !string.IsNullOrEmpty(result))
                    {
                        // Add cannot hit a duplicate here, because with a null culture this branch
                        // is only reached after TryGetValue missed.
                        m_CommandsCache.Add(propertyName, result);
                    }
                }
                if (!string.IsNullOrEmpty(result))
                {
                    return result;
                }
            }
            return string.Empty;
        }

        #endregion

        #region Utility Methods
        public static void ClearTranslationCache()
        {
            m_CommandsCache.Clear();
        }

        public static string GetIconPath(string shortName, int size)
        {
            // ("Open", 16) gives "/DataHubWebView;component/Icons/16/Open.png".
            return string.Format("{0}/{1}/{2}.{3}", 
                new object[]
                {
                    "/DataHubWebView;component/Icons",
                    size,
                    shortName,
                    "png"
                });
        }

        public static string GetImagePath(string shortName)
        {
            // "Splash" gives "/DataHubWebView;component/Images/Splash.png".
            return string.Format("{0}/{1}.{2}", "/DataHubWebView;component/Images", shortName, "png");
        }

        public static string GetCursorPath(string shortName)
        {
            // Cursors also resolve to .png files, e.g. "Hand" gives
            // "/DataHubWebView;component/Cursors/Hand.png".
            return string.Format("{0}/{1}.{2}", "/DataHubWebView;component/Cursors", shortName, "png");
        }

        public static IDictionary<string, string> ConvertKeyValueStringToDictionary(string keyValuePairs, char sep)
        {
            //name=tooltip|!name=nottooltip
            IDictionary<string, string> results = new Dictionary<string, string>();
            string[] split;
            // With sep '|', "name=tooltip|!name=nottooltip" gives {"name": "tooltip", "!name":
            // "nottooltip"}.
            foreach (string pair in keyValuePairs.Split(sep))
            {
                split = pair.Split('=');
                // A repeated key keeps its last value. A pair with no '=' throws
                // IndexOutOfRangeException on split[1], and text after a second '=' is dropped.
                if (results.ContainsKey(split[0]))
                {
                    results[split[0]] = split[1];
                    continue;
                }
                results.Add(split[0], split[1]);
            }
            return results;
        }

        #endregion
    }
}
