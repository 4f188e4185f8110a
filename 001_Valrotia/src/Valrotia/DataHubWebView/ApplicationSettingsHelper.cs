/*
 * Keeps application settings as a string-keyed object dictionary in a public static field,
 * persisted with BinaryFormatter to settings.cfg in the user's isolated store for the assembly.
 * LoadApplicationSettings, or IsIsolatedStorageAvailable which calls it, must run first. It fills
 * the field and creates the file if absent, which CommitApplicationSettings needs because it opens
 * with FileMode.Open. Reads and saves touch only the in-memory dictionary until
 * CommitApplicationSettings runs, either directly or through SaveApplicationSetting with
 * commitImmediately set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Runtime.Serialization.Formatters.Binary;
using Valrotia.DataHubWebView.Diagnostics;

namespace Valrotia.DataHubWebView
{
    using Dictionary = System.Collections.Generic.Dictionary<string, object>;

    /// <summary>
    /// Helper class for setting application settings.
    /// </summary>
    public static class ApplicationSettingsHelper
    {
        /// <summary>
        /// Null until LoadApplicationSettings runs; every method here reads or writes this one
        /// instance.
        /// </summary>
        public static Dictionary ApplicationSettings;

        public static void LoadApplicationSettings()
        {
            // Once loaded, later calls return without rereading the file, so unsaved in-memory
            // changes survive.
            if (ApplicationSettingsHelper.ApplicationSettings == null)
            {
                using (IsolatedStorageFile isolatedStorage = IsolatedStorageFile.GetUserStoreForAssembly())
                {
                    // OpenOrCreate with read access creates an empty settings.cfg on first run, so
                    // the Length check sees 0 and an empty dictionary is used instead of
                    // deserializing.
                    using (IsolatedStorageFileStream isolatedStorageStream = isolatedStorage.OpenFile("settings.cfg", FileMode.OpenOrCreate, FileAccess.Read))
                    {
                        if (isolatedStorageStream.Length > 0L)
                        {
                            BinaryFormatter binaryFormatter = new BinaryFormatter();
                            // The cast expects a serialized Dictionary<string, object>; other
                            // content throws InvalidCastException, and deserialization errors
                            // propagate to the caller.
                            ApplicationSettingsHelper.ApplicationSettings = (Dictionary)binaryFormatter.Deserialize(isolatedStorageStream);
                        }
                        else
                        {
                            ApplicationSettingsHelper.ApplicationSettings = new Dictionary();
                        }
                    }
                }
            }
        }

        public static object GetApplicationSetting(string key)
        {
            // When settings were never loaded, an error is traced and null returned, the same
            // result as for a missing key.
            if (ApplicationSettingsHelper.ApplicationSettings == null)
            {
                Diagnostics.Trace.TraceError("Unable to access IsolatedStorageSettings.ApplicationSettings.", true);
            }
            else
            {
                try
                {
                    if (ApplicationSettingsHelper.ApplicationSettings.ContainsKey(key))
                    {
                        return ApplicationSettingsHelper.ApplicationSettings[key];
                    }
                }
                catch (Exception ex)
                {
                    Diagnostics.Trace.TraceError(string.Format("{0}: {1}. Unable to access ApplicationSettings.",
                        ex.GetType().Name, ex.Message), true);
                }
            }
            // Null covers not loaded, key absent and lookup failure; a stored null value also
            // reads back as null.
            return null;
        }

        /// <summary>
        /// Requires a prior load, because ContainsKey on a null ApplicationSettings throws
        /// NullReferenceException. Adds or overwrites the key; without commitImmediately the change
        /// stays in memory.
        /// </summary>
        public static void SaveApplicationSetting(string key, object value, bool commitImmediately = false)
        {
            if (!ApplicationSettingsHelper.ApplicationSettings.ContainsKey(key))
            {
                ApplicationSettingsHelper.ApplicationSettings.Add(key, value);
            }
            else
            {
                ApplicationSettingsHelper.ApplicationSettings[key] = value;
            }

            if (commitImmediately)
            {
                ApplicationSettingsHelper.CommitApplicationSettings();
            }
        }

        public static void CommitApplicationSettings()
        {
            try
            {
                BinaryFormatter binaryFormatter = new BinaryFormatter();

                using (IsolatedStorageFile isolatedStorage = IsolatedStorageFile.GetUserStoreForAssembly())
                {
                    // FileMode.Open needs settings.cfg to exist, which LoadApplicationSettings
                    // ensures; if it is missing, the exception is caught below and only traced.
                    using (IsolatedStorageFileStream isolatedStorageStream = isolatedStorage.OpenFile("settings.cfg", FileMode.Open, FileAccess.Write))
                    {
                        binaryFormatter.Serialize(isolatedStorageStream, ApplicationSettingsHelper.ApplicationSettings);
                    }
                }
            }
            catch (Exception ex)
            {
                Diagnostics.Trace.TraceError(string.Format("{0}: {1}. Unable to commit ApplicationSettings.",
                    ex.GetType().Name, ex.Message), true);
            }
        }

        /// <summary>
        /// A default is written only when the lookup returns null, so an existing non-null value is
        /// kept. The default is not committed.
        /// </summary>
        public static void InitializeApplicationSetting(string key, object value)
        {
            if (ApplicationSettingsHelper.GetApplicationSetting(key) == null)
            {
                ApplicationSettingsHelper.SaveApplicationSetting(key, value, false);
            }
        }

        /// <summary>
        /// Any exception from opening or deserializing is swallowed and traced only when logError
        /// is true. Example: a corrupt settings.cfg makes Deserialize throw, the field stays null,
        /// and the result is false.
        /// </summary>
        public static bool IsIsolatedStorageAvailable(bool logError)
        {
            try
            {
                ApplicationSettingsHelper.LoadApplicationSettings();

                if ((ApplicationSettingsHelper.ApplicationSettings == null) && logError)
                {
                    Diagnostics.Trace.TraceError("Unable to access IsolatedStorageSettings.ApplicationSettings.", true);
                }
            }
            catch (Exception ex)
            {
                if (logError)
                {
                    Diagnostics.Trace.TraceError(string.Format("{0}: {1}. Unable to access IsolatedStorageSettings.ApplicationSettings.",
                        ex.GetType().Name, ex.Message), true);
                }
            }

            return ApplicationSettingsHelper.ApplicationSettings != null;
        }
    }
}
