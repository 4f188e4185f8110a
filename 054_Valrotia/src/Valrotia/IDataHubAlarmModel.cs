/*
 * Contract for an alarm model that resolves area paths, sources, categories and attributes,
 * requests acknowledgements, and raises events for occurrences, condition changes and
 * acknowledgement requests.
 */
using System;
using System.Collections.Generic;

namespace Valrotia
{
    public interface IDataHubAlarmModel
    {
        List<AEArea> ParseAreaPaths(string areaPath);
        AESource LookupSource(List<AEArea> areas, string sourceName);
        AESource LookupOrCreateSource(List<AEArea> areas, string sourceName, bool createIfNecessary);
        AECategory LookupOrCreateCategory(String name);
        List<AEAttribute> ParseAttributes(string attrExpressions);
        /// <summary>
        /// ackFlags is a plain int, so AckFlags values must be cast to pass.
        /// </summary>
        bool RequestAck(AECondition cond, string actor, string message, int ackFlags);
        event EventOccurredEventHandler EventOccurred;
        event ConditionChangedEventHandler ConditionChanged;
        event AckRequestEventHandler AckRequested;
    }
}
