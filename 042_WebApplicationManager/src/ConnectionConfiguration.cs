/*
 * A single host configuration. It can be built as a named copy of another configuration, filled
 * with default values, and asked for a default download folder based on its name.
 */
using System.Xml.Serialization;

namespace WebApplicationManager
{
    using Valrotia.WebAppDownloadManager;

    [XmlRoot]
    public class ConnectionConfiguration : ConfigurationBase
    {
    
        public ConnectionConfiguration()
        {
            IsHost = true;
        }

        /// <summary>
        /// This constructor skips the parameterless one, so IsHost stays false when other is null.
        /// </summary>
        public ConnectionConfiguration(string name, ConfigurationBase other)
        {
            if (other != null)
            {
                CopyFrom(other);
                // Forced to true because CopyFrom also copies IsHost, which is false when the
                // source is a group.
                IsHost = true;
            }

            // Set after copying, so the given name replaces the copied one.
            Name = name;
        }


        public void Reset()
        {
        }

        /// <summary>
        /// Returns the default Target folder for use when no folder
        /// is directly specified.
        /// </summary>
        /// <returns></returns>
        public string GetDefaultTargetFolder(string baseFolder)
        {
            // The name goes through MakeValidFileName, but baseFolder is used as given.
            string filename = DownloadableFile.MakeValidFileName(Name);
            return baseFolder + "\\" + filename;
        }


        /// <summary>
        /// Sets default values on this configuration.
        /// </summary>
        public ConnectionConfiguration SetDefaults()
        {
            Name = "New Host";
            Parameters = "";
            SourceUrl = "http://localhost/webapp/webview";
            // Null means no folder is directly specified.
            TargetFolder = null;            
            TargetExecutable = "DataHubWebView.exe";

            // Returns this so a call can be chained: new ConnectionConfiguration().SetDefaults().
            return this;
        }
    }
}
