using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using Hosting.Common.Model;
using Newtonsoft.Json;

namespace Hosting.Common
{
    /// <summary>
    ///     Provides the helper functions related to configuration of the hosting framework
    /// </summary>
    public static class ConfigurationHelper
    {
        /// <summary>
        ///     File name of the startup configuration inside <see cref="DirectoryOfConfig" />
        /// </summary>
        public const string StartupConfigJson = "StartupConfig.json";

        /// <summary>
        ///     Gets the startup configuration from the file on disk if it exists
        /// </summary>
        /// <returns><see cref="StartupConfig" /> value if file exists and configuration can be deserialized; null otherwise</returns>
        public static StartupConfig ApplicationConfig
        {
            get
            {
                // The path is computed once so that the existence check and the read use the same
                // file.
                var path = PathOfConfigFile;
                // A missing file gives null rather than an exception, and MergeConfiguration
                // treats null as having no configuration yet. Json.NET fills Applications through
                // the constructor parameter, because the setter is private.
                if (!File.Exists(path))
                    return null;
                return JsonConvert.DeserializeObject<StartupConfig>(File.ReadAllText(path));
            }
        }

        /// <summary>
        ///     Gets the directory of the configuration
        /// </summary>
        public static string DirectoryOfConfig
            =>
                Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    @"ElleLix\Historian\Hosting\Configuration");

        /// <summary>
        ///     Gets the path of the configuration file
        /// </summary>
        public static string PathOfConfigFile => Path.Combine(DirectoryOfConfig, StartupConfigJson);

        /// <summary>
        ///     Writes the passed <see cref="StartupConfig" /> configuration to the disk
        /// </summary>
        /// <param name="config">Startup configuration to write</param>
        /// <exception cref="ArgumentNullException">config</exception>
        public static void WriteConfiguration(StartupConfig config)
        {
            if (config == null)
                throw new ArgumentNullException(nameof(config));
            // The configuration is serialized before the disk is touched, so a serialization
            // failure leaves the existing file unchanged.
            string valueToWrite = JsonConvert.SerializeObject(config);
            string pathOfConfigFile = PathOfConfigFile;
            var fileToWrite = new FileInfo(pathOfConfigFile);
            // WriteAllText does not create folders, so the configuration directory is created
            // first. This does nothing if the directory already exists.
            fileToWrite.Directory?.Create();
            // The whole file is replaced, never appended to.
            File.WriteAllText(pathOfConfigFile, valueToWrite);
        }

        /// <summary>
        ///     1. Merges the passed <paramref name="application" /> configuration into the existing startup configuration
        ///     2. Creates a new configuration file with the <paramref name="application" /> configuration.
        /// </summary>
        /// <param name="application">
        ///     The <see cref="ApplicationConfig" /> value whom should be added to the
        ///     <see cref="StartupConfig" />
        /// </param>
        /// <param name="replaceExisting">
        ///     if set to <c>true</c> if <paramref name="application" /> already exists, its <see cref="RestartCriteria" /> will be
        ///     updated.
        /// </param>
        /// <param name="config">The configuration to add <paramref name="application" /> to. If set to null,
        ///     <see cref="ApplicationConfig" /> will be looked up. If that is not set either, then new <see cref="StartupConfig" />
        ///     will be created.</param>
        /// <exception cref="ArgumentNullException">application</exception>
        [SuppressMessage("Microsoft.Design", "CA1026:DefaultParametersShouldNotBeUsed", Justification = "Needed")]
        public static void MergeConfiguration(ApplicationConfig application, bool replaceExisting = true,
            StartupConfig config = null)
        {
            if (application == null)
                throw new ArgumentNullException(nameof(application));
            // Without a passed configuration, the one on disk is used. It can still be null if no
            // file exists.
            if (config == null)
                config = ApplicationConfig;
            bool added = false;
            // With replaceExisting false, the application is always appended, even if an identical
            // entry is already present.
            if (replaceExisting && (config != null))
            {
                foreach (var appConfig in config.Applications)
                {
                    // basic check to ensure the match might exist
                    if (
                        !string.Equals(application.Path, appConfig.Path, StringComparison.OrdinalIgnoreCase) ||
                        !string.Equals(application.Arguments, appConfig.Arguments, StringComparison.OrdinalIgnoreCase))
                        continue;
                    // Only the first entry matching on Path and Arguments is updated, and only its
                    // RestartCriteria changes. Its PipeName and InstanceId are kept. The entry is
                    // changed in place, so the caller's config object sees the change.
                    appConfig.RestartCriteria = application.RestartCriteria;
                    added = true;
                    break;
                }
            }
            if (!added)
            {
                var list = new List<ApplicationConfig>();
                // A null configuration or an empty list starts a new list holding just this
                // application.
                if ((config?.Applications.Count).GetValueOrDefault() > 0)
                    list.AddRange(config.Applications);
                list.Add(application);
                // Appending builds a new StartupConfig, so a config passed by the caller is left
                // unchanged on this path.
                config = new StartupConfig(list);
            }
            // The result is written in both cases, updated or appended.
            WriteConfiguration(config);
        }
    }
}
