using System;

namespace Valrotia
{
	#region COMMAND FUNCTION CALL FLAG
	/// <summary>
	/// Command function call flags (used in eventloop for call functions)
	/// </summary>
	[Flags]
	public enum DataHubCommandFlags
	{
        /// <summary>
        /// Distinct bits, combined per call; FUNCALL_SYNC | FUNCALL_NO_LOCK is 5.
        /// </summary>
        FUNCALL_NO_LOCK = 1,
        FUNCALL_FORCE_EXECUTION = 2,
        FUNCALL_SYNC = 4,
        FUNCALL_DESTROYING = 8,
        FUNCALL_INTERNAL_OK = 16,
    };
	#endregion
}
