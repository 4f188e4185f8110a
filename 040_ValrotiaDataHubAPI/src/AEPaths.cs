using System;
//////////////////////////////////////////////////////////////////////
namespace Valrotia.DataHubAPI
{
  //////////////////////////////////////////////////////////////////////
  //
  // Flags describing the type(s) (possibly composite) of an alarm or event.
  [Flags]
  public enum AEEventType
  {
    /// <summary>
    /// Distinct bits, so an event that is both tracking and condition is TRACKING | CONDITION,
    /// value 6.
    /// </summary>
    SIMPLE = 1,
    TRACKING = 2,
    CONDITION = 4
  }
  //////////////////////////////////////////////////////////////////////
  //
  // This is a container for some useful strings that are used in constructing
  // paths within the DH model under which the information for alarms/events resides.
  //
  public static class AEPaths
  {
    /// <summary>
    /// The alarm/event configuration lives under this root; the Source, Event and Condition paths
    /// below extend it with one more dotted segment.
    /// </summary>
    public const string ConfigPath = "Config";
    public const string SourcePath = "Config.Sources";
    public const string EventPath = "Config.Events"; // relative name
    public const string CondPath = "Config.Conditions"; // relative name
    /// <summary>
    /// Relative, like the two above, so callers prepend their own base path.
    /// </summary>
    public const string EventStatusPath = "EventHistory.LastEvent"; // relative name
    /// <summary>
    /// Ack and Status are single folder names placed beside the condition or event they describe.
    /// </summary>
    public const string CondAckPath = "Ack"; // folder containing ack values for corresponding conditions
    public const string StatusPath = "Status"; // folder containing status values for corresponding events and conditions
  }
  //////////////////////////////////////////////////////////////////////
}
