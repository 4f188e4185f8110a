/*
 * Names the data points that carry alarm configuration, status, acknowledgements and the last
 * event, each written as domain:path. The point builders join the source name and condition name
 * with a dot.
 */
namespace Valrotia
{
    public static class AEPaths
    {
        public const string ConfigPath = "Config";
        public const string SourcePath = "Config.Sources";
        public const string EventPath = "Config.Events";
        public const string CondPath = "Config.Conditions";
        public const string EventStatusPath = "EventHistory.LastEvent";
        public const string CondAckPath = "Ack";
        public const string StatusPath = "Status";

        /// <summary>
        /// Example: domain D, source S, condition C and splitChar '.' give D:Config.Conditions.S.C.
        /// splitChar replaces only the two separators around Conditions; the dot before C stays.
        /// </summary>
        public static string ConditionConfigPoint(AEConditionStatus condition, char splitChar = '.')
        {
            string sourcename = condition.Source.SourceName + "." + condition.ConditionName;
            string str2 = string.Format("{0}:{1}{2}Conditions{3}{4}", new object[] { condition.DomainName, "Config", splitChar, splitChar, sourcename });
            return str2;
        }

        public static string SourceConfigPoint(string domain, SourceDefinition source, char splitChar = '.')
        {
            string str = string.Format("{0}:{1}{2}Sources{3}{4}", new object[] { domain, "Config", splitChar, splitChar, source.SourceName });
            return str;
        }

        /// <summary>
        /// Example: the same names give D:Ack.S.C.
        /// </summary>
        public static string AckPoint(AEConditionStatus condition, char splitChar = '.')
        {
            string sourcename = condition.Source.SourceName + "." + condition.ConditionName;
            string str2 = string.Format("{0}:Ack{1}{2}", condition.DomainName, splitChar, sourcename);
            return str2;
        }

        /// <summary>
        /// Example: the same names give D:Status.S.C.
        /// </summary>
        public static string ConditionStatusPoint(AEConditionStatus condition, char splitChar = '.')
        {
            string sourcename = condition.Source.SourceName + "." + condition.ConditionName;
            string str2 = string.Format("{0}:{1}{2}{3}", new object[] { condition.DomainName, "Status", splitChar, sourcename });
            return str2;
        }

        /// <summary>
        /// Every event of a domain maps to the same point, D:EventHistory.LastEvent. splitChar and
        /// the source and event names do not affect the result.
        /// </summary>
        public static string EventStatusPoint(AEEventStatus eventStatus, char splitChar = '.')
        {
            string sourcename = eventStatus.Source.SourceName + "." + eventStatus.Name;
            string str2 = eventStatus.DomainName + ":" + "EventHistory.LastEvent";
            return str2;
        }
    }
}
