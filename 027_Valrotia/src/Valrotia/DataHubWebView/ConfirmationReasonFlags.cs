/*
 * Bit flags, each a distinct power of two, so several can be combined with bitwise OR and tested
 * with HasFlag or a bitwise AND.
 */
namespace Valrotia.DataHubWebView
{
    using System;

    [Flags]
    public enum ConfirmationReasonFlags
    {
        /// <summary>
        /// Zero, so it is what remains when no bit is set.
        /// </summary>
        None = 0,
        CommandDefault = 1,
        IsDirty = 4,
        HasControlErrors = 8,
        ForcesRunMode = 16,
        ForcesClosePage = 32
    }
}
