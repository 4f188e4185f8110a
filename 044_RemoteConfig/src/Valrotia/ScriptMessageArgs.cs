/*
 * Flag sets for filtering script messages by kind and by severity. All is 0x1F, every message type
 * bit at once. Severities run from 0x1 for Verbose to 0x8 for Error and can be ORed into a mask.
 */
using System;

namespace Valrotia
{
    [Flags] public enum ScriptMessageType
    {
        None                = 0,
        Starting            = 0x0001, 
        Completed           = 0x0002, 
        CompileError        = 0x0004, 
        RunTimeError        = 0x0008,
        DebugMessage        = 0x0010,
        All                 = Starting|Completed|CompileError|RunTimeError|DebugMessage,
    }

    [Flags] public enum ScriptMessageSeverity
    {
        None        = 0x0000,
        Verbose     = 0x0001,
        Information = 0x0002,
        Warning     = 0x0004,
        Error       = 0x0008,
    }
}
