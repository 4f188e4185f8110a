using System;
//////////////////////////////////////////////////////////////////////
namespace Valrotia.DataHubAPI
{
  //////////////////////////////////////////////////////////////////////
  [Flags]
  public enum DomainFlags
  {
    // Used in RegisterDomain command
    ALL = 0x0001,
    /// <summary>
    /// These bits share values with PointRegister, where QUALIFY is 4, ONCEONLY 8, SYNC 32 and
    /// UNREGISTER 64, so both enums build the same flag word.
    /// </summary>
    FUTURE = 0x0002,
    QUALIFY = 0x0004,
    ONCEONLY = 0x0008,
    MODEL = 0x0010, // the filter is a pattern against the model hierarchy instead of the domain query hierarchy
    SYNC = 0x0020, // receive initial sync for matching domain even after it was registered once before
    UNREGISTER = 0x0040,
    METAINFO = 0x0080,
    NOEVENT = 0x0100, // <--group registration--> don't send Points... event for already existing domains
    ECHO = 0x0200, // <--group registration--> echo on or off: client sends write notification to self

    // Used in domains response to client.
    // FUTURE flag is also in the responses that come from an alarm/event match
  }
  //////////////////////////////////////////////////////////////////////
}
