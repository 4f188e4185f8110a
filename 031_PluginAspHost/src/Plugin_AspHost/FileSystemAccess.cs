/*
 * Defines combinable permission flags for file-system work and an enumeration that names the
 * file-system operations.
 */
using System;

namespace Plugin_AspHost
{
    /// <summary>
    /// Each member is a distinct bit so values can be OR-ed; ReadAppend is 0x01|0x02|0x08|0x10 =
    /// 0x1B, with Delete (0x04) left out.
    /// </summary>
    [Flags()]
    public enum FileSystemAccess
    {
        Read = 0x01,
        Write = 0x02,
        Delete = 0x04,
        CreateFile = 0x08,
        CreateDir = 0x10,
        /// <summary>
        /// Reading and adding, without deleting.
        /// </summary>
        ReadAppend = Read | Write | CreateFile | CreateDir,
    }

    public enum FileSystemFunction
    {
        ReadFile,
        SaveFile,
        DeleteFile,
        DeleteDir,
        CreateDir,
        ListDirs,
        ListFiles,
        ListFileVersions,
        RecoverFileVersion
    }
}
