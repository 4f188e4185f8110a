/*
 * Reads and writes the Data Historian plugin's configuration file, which is a list of Lisp-style
 * statements in the plugin's config directory. GetConfiguration loads the file with
 * LispConfigLoader and reads the global settings. It then builds one HistoryGroup per
 * HistoryGroupAdd statement, joining in the times, deadband and point statements whose field 1
 * carries the same group name. SetConfiguration goes the other way: it builds the whole file anew
 * from the request body with ConfigBuilder, writes it, then asks the plugin named by
 * PluginClassName to reload. The field positions the writer uses must stay in step with the
 * indexes the reader uses, or a saved configuration reads back wrong.
 */
using IO.Swagger.config.Models;
using IO.Swagger.config.Modules;
using Nancy;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Plugin_Nancy.Modules.Historian
{
    public class ConcreteHistorianService : HistorianService
    {
        /// <summary>
        /// Full path of Plugin_Historian.cfg, fixed at construction and used by both
        /// GetConfiguration and SetConfiguration.
        /// </summary>
        readonly string ConfigFileName;
        readonly string ConfigDir;
        /// <summary>
        /// Name passed to SendReloadCommand after a save so the historian picks up the new file.
        /// </summary>
        readonly string PluginClassName = "Data Historian";

        /// <summary>
        /// Takes the config directory from the plugin instance of the current Nancy thread, so the
        /// service must be created where NancyThread.Current and its PluginClassInstance are set.
        /// </summary>
        public ConcreteHistorianService()
        {
            ConfigDir = NancyThread.Current.PluginClassInstance.m_ConfigDir;
            ConfigFileName = System.IO.Path.Combine(ConfigDir, "Plugin_Historian.cfg");
        }

        /// <summary>
        /// Returns the first statement of the given command whose field 1 equals groupName exactly,
        /// or null when none matches; if a group has duplicate statements, the later ones are
        /// ignored.
        /// </summary>
        string[] GetGroupStatement(LispConfigLoader loader, string groupName, string command)
        {
            return loader
                .GetAllProperties(command).FirstOrDefault(x => x[1] == groupName); // [1] is name
        }

        /// <summary>
        /// Turns a group's times statement into days, hours and minutes from fields 2, 3 and 4, for
        /// example (HistoryGroupFlushTimes name 0 1 30) gives 0 days, 1 hour, 30 minutes. A group
        /// with no such statement yields null rather than zero times.
        /// </summary>
        HistoryGroupTimes ReadGroupTimes(LispConfigLoader loader, string groupName, string command)
        {
            var grpStatement = GetGroupStatement(loader, groupName, command);
            HistoryGroupTimes times = null;
            if (grpStatement != null)
                times = HistoryGroupTimes.Builder()
                                .Days(loader.ReadInt(grpStatement, 2))
                                .Hours(loader.ReadInt(grpStatement, 3))
                                .Minutes(loader.ReadInt(grpStatement, 4))
                                .Build();
            return times;
        }

        /// <summary>
        /// Field 2 holds a GroupFlags bit set whose four deadband bits switch each check on. Fields
        /// 3 to 6 hold absolute change, percent change, max deadband time and max skipped values,
        /// in the order SetConfiguration writes them. Returns null when the group has no deadband
        /// statement.
        /// </summary>
        HistoryGroupDeadbands ReadDeadbandTimes(LispConfigLoader loader, string groupName, string command)
        {
            var grpStatement = GetGroupStatement(loader, groupName, command);
            HistoryGroupDeadbands deadbands = null;
            if (grpStatement != null)
            {
                // **************************************************************************************
                // Historian Flags
                // **************************************************************************************
                var flags = (GroupFlags)loader.ReadInt(grpStatement, 2);
                deadbands = HistoryGroupDeadbands.Builder()
                                                    .UseAbsoluteChange(flags.HasFlag(GroupFlags.DEADBAND_ABSOLUTE))
                                                    .UseMaxDeadbandTime(flags.HasFlag(GroupFlags.DEADBAND_TIME))
                                                    .UseMaxSkippedValues(flags.HasFlag(GroupFlags.DEADBAND_COUNT))
                                                    .UsePercentChange(flags.HasFlag(GroupFlags.DEADBAND_RELATIVE))
                                                    .AbsoluteChange(loader.ReadDouble(grpStatement, 3))
                                                    .PercentChange(loader.ReadDouble(grpStatement, 4))
                                                    .MaxDeadbandTime(loader.ReadDouble(grpStatement, 5))
                                                    .MaxSkippedValues(loader.ReadDouble(grpStatement, 6))
                                                    .Build();
            }
            return deadbands;
        }

        /// <summary>
        /// Collects field 2 of every HistoryGroupAddPoint statement for the group, in file order;
        /// duplicates are kept, and a group with no points gets an empty list.
        /// </summary>
        List<string> ReadPoints(LispConfigLoader loader, string groupName)
        {
            return loader.GetAllProperties("HistoryGroupAddPoint")
                .Where(x => x[1] == groupName).Select(x => x[2])
                .ToList();
        }

        /// <summary>
        /// Opens the file fresh on each call, so changes written since the last read show up here.
        /// </summary>
        public HistorianConfiguration GetConfiguration(NancyContext context)
        {
            var groupLoader = new LispConfigLoader(ConfigFileName);

            // HistorianFlags is a bit set; only AUTO_ASSIGN is read here, as UseDefault.
            var flags = (HistorianFlags)groupLoader.ReadInt("HistorianFlags");

            List<HistoryGroup> groups = new List<HistoryGroup>();
            var config = HistorianConfiguration.Builder()
                   .IsEnabled(groupLoader.ReadBool("enable_historian"))
                   .UseDefault(flags.HasFlag(HistorianFlags.AUTO_ASSIGN))
                   .HistoryGroupDefault(groupLoader.ReadString("HistoryGroupDefault"))
                   .HistoryGroups(groups)
                   .Build();

            // Each statement has the form (HistoryGroupAdd name directory extension cacheSize
            // flags); the times, deadband and point statements for a group are found by name, so
            // their position in the file does not matter.
            foreach (var stmt in groupLoader.GetAllProperties("HistoryGroupAdd"))
            {
                // Field 5 carries the DISABLED and NAME_BY_DATE bits, while the deadband bits are
                // kept in the separate deadband statement; a clear DISABLED bit means the group is
                // enabled.
                var grpFlags = (GroupFlags)groupLoader.ReadInt(stmt, 5);
                string groupName = groupLoader.ReadString(stmt, 1);
                var historyGroup = HistoryGroup.Builder()
                      .Name(groupName)
                      .Directory(groupLoader.ReadString(stmt, 2))
                      .Extension(groupLoader.ReadString(stmt, 3))
                      .CacheSize(groupLoader.ReadInt(stmt, 4))
                      .IsNameByDate(grpFlags.HasFlag(GroupFlags.NAME_BY_DATE))
                      .IsEnabled(!grpFlags.HasFlag(GroupFlags.DISABLED))
                      .FileRotateTimes(ReadGroupTimes(groupLoader, groupName, "HistoryGroupFileTimes"))
                      .FlushTimes(ReadGroupTimes(groupLoader, groupName, "HistoryGroupFlushTimes"))
                      .MaxStorageTimes(ReadGroupTimes(groupLoader, groupName, "HistoryGroupStorageTimes"))
                      .Deadbands(ReadDeadbandTimes(groupLoader, groupName, "HistoryGroupDeadband"))
                      .Points(ReadPoints(groupLoader, groupName))
                      .Build();

                groups.Add(historyGroup);
            }

            return config;
        }

        private void AppendTimes(ConfigBuilder cb, string groupName, string command, HistoryGroupTimes times)
        {
            // The field order days, hours, minutes must match ReadGroupTimes; null times write no
            // statement, as the reader returns null for a missing one.
            if (times == null)
                return;
            // The group name is escaped as a Lisp string so that spaces or quotes keep it one
            // field; the three numbers are written as they are.
            cb.AppendFormat("  ({0} {1} {2} {3} {4})\n", command, Valrotia.LispString.EscapedString(groupName), times.Days, times.Hours, times.Minutes);
        }

        /// <summary>
        /// Rebuilds the entire file from body: global settings first, then for each group its
        /// HistoryGroupAdd statement followed by indented times, deadband and point statements.
        /// Anything not present in body is dropped from the file.
        /// </summary>
        public ApiResponse SetConfiguration(NancyContext context, HistorianConfiguration body)
        {
            // **************************************************************************************
            // Historian Flags
            // **************************************************************************************
            var cb = new ConfigBuilder();
            // Only AUTO_ASSIGN is ever set here, so no other HistorianFlags bit is written back.
            var flags = body.UseDefault.Value ? HistorianFlags.AUTO_ASSIGN : 0;
            cb.Append("enable", 1); // always enable

            // UI Settings
            cb.Append("enable_historian", body.IsEnabled);
            cb.Append("HistorianFlags", (int)flags);
            cb.Append("HistoryGroupDefault", body.HistoryGroupDefault);

            foreach (var group in body.HistoryGroups)
            {
                // Two flag sets are kept because the group flags go into HistoryGroupAdd field 5
                // and the deadband flags into HistoryGroupDeadband field 2, where the reader looks
                // for them. For example, an enabled group not named by date writes
                // GroupFlags.None.
                var grpFlags = GroupFlags.None;
                var grpDeadbandFlags = GroupFlags.None;
                grpFlags |= group.IsEnabled.Value ? 0 : GroupFlags.DISABLED;
                grpFlags |= group.IsNameByDate.Value ? GroupFlags.NAME_BY_DATE : 0;

                // With no deadbands object the deadband flags stay None and no deadband statement
                // is written, so reading the file back gives null deadbands.
                if (group.Deadbands != null)
                {
                    // Example: UseAbsoluteChange and UseMaxDeadbandTime true with the other two
                    // false gives DEADBAND_ABSOLUTE | DEADBAND_TIME.
                    grpDeadbandFlags |= group.Deadbands.UseAbsoluteChange.Value ? GroupFlags.DEADBAND_ABSOLUTE : 0;
                    grpDeadbandFlags |= group.Deadbands.UsePercentChange.Value ? GroupFlags.DEADBAND_RELATIVE : 0;
                    grpDeadbandFlags |= group.Deadbands.UseMaxDeadbandTime.Value ? GroupFlags.DEADBAND_TIME : 0;
                    grpDeadbandFlags |= group.Deadbands.UseMaxSkippedValues.Value ? GroupFlags.DEADBAND_COUNT : 0;
                }

                // The field order name, directory, extension, cache size, flags must match the
                // indexes GetConfiguration reads.
                cb.AppendFormat("(HistoryGroupAdd {0} {1} {2} {3} {4})\n", Valrotia.LispString.EscapedString(group.Name), Valrotia.LispString.EscapedString(group.Directory),
                                      Valrotia.LispString.EscapedString(group.Extension), group.CacheSize, (int)grpFlags);
                // Storage times are written before flush times, unlike the read order; the reader
                // finds each statement by command and name, so the order has no effect.
                AppendTimes(cb, group.Name, "HistoryGroupFileTimes", group.FileRotateTimes);
                AppendTimes(cb, group.Name, "HistoryGroupStorageTimes", group.MaxStorageTimes);
                AppendTimes(cb, group.Name, "HistoryGroupFlushTimes", group.FlushTimes);
                if (group.Deadbands != null)
                cb.AppendFormat("  (HistoryGroupDeadband {0} {1} {2} {3} {4} {5})\n", Valrotia.LispString.EscapedString(group.Name), (int)grpDeadbandFlags,
                        group.Deadbands.AbsoluteChange, group.Deadbands.PercentChange,
                        group.Deadbands.MaxDeadbandTime, group.Deadbands.MaxSkippedValues);

                // Points
                foreach (var pt in group.Points)
                {
                    cb.AppendFormat("  (HistoryGroupAddPoint {0} {1})\n", Valrotia.LispString.EscapedString(group.Name), Valrotia.LispString.EscapedString(pt));
                }
            }

            // The file is written before the reload is requested so the plugin reloads the new
            // content; the response carries ErrorCode.None once both calls return.
            ConcreteHelper.WriteConfigFile(ConfigFileName, cb.ToString());
            ConcreteHelper.SendReloadCommand(PluginClassName);

            var retVal = ApiResponse.Builder()
               .Code(ErrorCode.None)
               .Build();

            return retVal;
        }



    }
}
