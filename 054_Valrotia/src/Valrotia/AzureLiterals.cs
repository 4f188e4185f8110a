/*
 * String constants, each equal to its own name, used as keys. InstallerNotes is the exception: it
 * holds a JSON file name.
 */
namespace Valrotia
{
    public class AzureLiterals
    {
        public const string AzureFileServerUrl = "AzureFileServerUrl";

        public const string AzureFileServerDefaultInstallBranch = "AzureFileServerDefaultInstallBranch";

        public const string AzureExecutorScript = "AzureExecutorScript";

        public const string PowerShellTempFolder = "PowerShellTempFolder";

        public const string AzureRequiredScripts = "AzureRequiredScripts";

        public const string InstallerNotes = "InstallerNotes.json";
    }
}
