/*
 * Contract for an alarm model. It turns area paths, source and category names and attribute
 * expressions into alarm objects, and it exposes the conditions for enumeration. It also accepts
 * acknowledgement requests and raises events when an event occurs, a condition changes or an ack
 * is requested.
 */
using System.Collections.Generic;
//////////////////////////////////////////////////////////////////////
namespace Valrotia.DataHubAPI
{
  //////////////////////////////////////////////////////////////////////
  public interface IDataHubAlarmModel
  {
    List<AEArea> ParseAreaPaths(string areaPath);
    AESource LookupOrCreateSource(List<AEArea> areas, string sourceName);
    AECategory LookupOrCreateCategory(string name);
    List<AEAttribute> ParseAttributes(string attrExpressions);

    bool RequestAck(AECondition cond, string actor, string message);

    // This property enumerator allows for the creation of a custom enumerator that has additional filtering properties.
    AlarmConditionEnumerator Conditions { get; }

    event EventOccurredEventHandler EventOccurred;
    event ConditionChangedEventHandler ConditionChanged;
    event AckRequestEventHandler AckRequested;
  }
  //////////////////////////////////////////////////////////////////////
}
