/*
 * Event data holding one public string field, which the constructor leaves null.
 */
using System;

namespace Valrotia.Plugins.Configuration
{
    public class ConfigurationJobMetadataEventArgs : EventArgs
    {
        public string AzureFileServerInstallBranch;

        public ConfigurationJobMetadataEventArgs()
        {
        }
    }
}
