/*
 * Adds XML file metadata: owner, description, last editor, zip state, backup presence and status,
 * and backup time as a string.
 */
namespace Valrotia.DataHub {
    public interface IWebServerXmlContentFileInfo : IWebServerContentFileInfo {
        // last updated (xml version) properties
        string Owner { get; }
        string Description { get; }
        string LastEditedBy { get; }
        bool IsZipped { get; }
        bool HasBackup { get; }
        bool IsBackup { get; }
        string BackupDateTime { get; }
    }
}
