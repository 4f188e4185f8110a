using System;

namespace Plugin_Nancy.Modules.Historian
{
    [Flags]
    internal enum HistorianFlags
    {
        /// <summary>
        /// This is the only bit defined; when it is clear, new variables are not auto assigned.
        /// </summary>
        AUTO_ASSIGN = 0x00000001  /* new variables auto assigned */
    }
}
