/*
 * Severity bits for log messages, declared as flags so several levels can be combined in one
 * value.
 */
using System;
//////////////////////////////////////////////////////////////////////
namespace Valrotia.DataHubAPI
{
  //////////////////////////////////////////////////////////////////////
  //
  // Severity levels of a log message
  [Flags]
  public enum LogSeverity
  {
    Error = 0x0001,
    Warning = 0x0002,
    Info = 0x0004,
    Debug = 0x0008
  }
  //////////////////////////////////////////////////////////////////////
}
