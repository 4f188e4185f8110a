/*
 * Serves a plugin's redundancy settings by translating between the REST model of redundancy pairs
 * and the Lisp-style file plugin_Redundancy.cfg in the plugin's config directory. GetConfiguration
 * parses each domain_bridge entry by position and expands its two integer bit fields into
 * individual booleans. SetConfiguration does the reverse: it folds the booleans back into bit
 * fields and writes one domain_bridge line per pair. The two methods share only the file path
 * fixed in the constructor, so the positions read back must stay in step with the order in which
 * the format string writes them. After the file is written, the plugin is told to reload it.
 */
using Valrotia;
using IO.Swagger.config.Modules;
using IO.Swagger.config.Models;
using Nancy;
using Nancy.Routing;
using System;
using System.Collections.Generic;
using System.IO;

namespace Plugin_Nancy.Modules.Redundancy
{
    public class ConcreteRedundancyService : RedundancyService
    {
        private readonly string ConfigFileName;
        private readonly string ConfigDir;
        /// <summary>
        /// Passed to SendReloadCommand after a save so the Redundancy plugin rereads its file.
        /// </summary>
        private readonly string PluginClassName = "Redundancy";

        public ConcreteRedundancyService()
        {
            // Both paths come from the plugin instance bound to the current Nancy thread, so
            // NancyThread.Current must be set when the service is constructed.
            ConfigDir = NancyThread.Current.PluginClassInstance.m_ConfigDir;
            ConfigFileName = Path.Combine(ConfigDir, "plugin_Redundancy.cfg");
        }

        /// <summary>
        /// Explicit interface implementation, reachable only through a RedundancyService reference.
        /// With no config file the result is enabled with no pairs; otherwise Enabled and the pairs
        /// both come from the file.
        /// </summary>
        RedundancyConfiguration RedundancyService.GetConfiguration(NancyContext context)
        {
            var response = RedundancyConfiguration.Builder()
                .Enabled(true)
                .RedundancyPairs(new List<RedundancyPair>())
                .Build();

            if (File.Exists(ConfigFileName))
            {
                LispConfigLoader loader = new LispConfigLoader(ConfigFileName);
                List<RedundancyPair> list = new List<RedundancyPair>();

                // Each entry is indexed by position: index 0 is the domain_bridge keyword and
                // indices 1 to 14 follow the argument order SetConfiguration writes.
                var bridges = loader.GetAllProperties("domain_bridge");
                foreach (var bridge in bridges)
                {
                    // Positions 5 and 6 hold the bridge and switch bit fields; each is returned
                    // both as a raw int and decoded into the boolean properties below.
                    var flags = (BridgeFlags)loader.ReadInt(bridge, 5);
                    var SwitchFlags = (DomainSwitchFlag)loader.ReadInt(bridge, 6);

                    var record = RedundancyPair.Builder()
                        .Label(bridge[1])
                        .InputDomain1(bridge[2])
                        .InputDomain2(bridge[3])
                        .OutputDomain(bridge[4])
                        .Flags((int)flags)
                        .SwitchFlags((int)SwitchFlags)
                        .SwitchPoint(bridge[7])
                        .Quality(loader.ReadInt(bridge, 8))
                        .ValueString(bridge[9])
                        .CurrentInputPoint(bridge[10])
                        .PreferencePoint(bridge[11])
                        .Input1StatePoint(bridge[12])
                        .Input2StatePoint(bridge[13])
                        .PauseTime(loader.ReadDouble(bridge, 14))

                        .Disabled(flags.HasFlag(BridgeFlags.DISABLED))
                        .Forward(flags.HasFlag(BridgeFlags.FORWARD))
                        .Inverse(flags.HasFlag(BridgeFlags.INVERSE))
                        .NoForceBackward(flags.HasFlag(BridgeFlags.NO_FORCE_BACKWARD))
                        .SwitchAcceptUninitialized(SwitchFlags.HasFlag(DomainSwitchFlag.ACCEPT_UNINITIALIZED))
                        .SwitchAlwaysCopyModel(SwitchFlags.HasFlag(DomainSwitchFlag.ALWAYS_COPY_MODEL))
                        .SwitchAnyQuality(SwitchFlags.HasFlag(DomainSwitchFlag.ANY_QUALITY))
                        .SwitchAnyValue(SwitchFlags.HasFlag(DomainSwitchFlag.ANY_VALUE))
                        .SwitchInvertLogic(SwitchFlags.HasFlag(DomainSwitchFlag.INVERT_LOGIC))
                        .SwitchNever(SwitchFlags.HasFlag(DomainSwitchFlag.NEVER))
                        .SwitchNeverCopyModel(SwitchFlags.HasFlag(DomainSwitchFlag.NEVER_COPY_MODEL))
                        .SwitchNoCopy(SwitchFlags.HasFlag(DomainSwitchFlag.NO_COPY))
                        .SwitchOnTime(SwitchFlags.HasFlag(DomainSwitchFlag.ON_TIME))
                        .SwitchPrefer1(SwitchFlags.HasFlag(DomainSwitchFlag.PREFER_1))
                        .SwitchPrefer2(SwitchFlags.HasFlag(DomainSwitchFlag.PREFER_2))
                        .SwitchQuality(SwitchFlags.HasFlag(DomainSwitchFlag.QUALITY))
                        .SwitchShowDomainStats(SwitchFlags.HasFlag(DomainSwitchFlag.SHOW_DOMAIN_STATS))
                        .SwitchUsePattern(SwitchFlags.HasFlag(DomainSwitchFlag.USE_PATTERN))
                        .SwitchValidUninitialized(SwitchFlags.HasFlag(DomainSwitchFlag.VALID_UNINITIALIZED))
                        .SwitchValue(SwitchFlags.HasFlag(DomainSwitchFlag.VALUE))
                        .SwitchFillOnPause(SwitchFlags.HasFlag(DomainSwitchFlag.FILL_ON_PAUSE))
                        .Build();

                    list.Add(record);

                }
                // Rebuilt rather than kept, so Enabled reflects enable_redundancy in the file
                // instead of the default true.
                response = RedundancyConfiguration.Builder()
                .Enabled(loader.ReadBool("enable_redundancy"))
                .RedundancyPairs(list)
                .Build();
            }
            return response;
        }


        /// <summary>
        /// Regenerates the whole file from the request, so pairs absent from body disappear. Every
        /// boolean flag property of each pair must be non-null, because .Value on an empty nullable
        /// throws InvalidOperationException; the raw Flags and SwitchFlags ints in the request are
        /// ignored.
        /// </summary>
        public ApiResponse SetConfiguration(NancyContext context, RedundancyConfiguration body)
        {
            ConfigBuilder builder = new ConfigBuilder();
            // enable is always written as true; only enable_redundancy carries the caller's
            // choice.
            builder.Append("enable", true);
            builder.Append("enable_redundancy", body.Enabled);

            foreach (var bridge in body.RedundancyPairs)
            {
                // Starts from NONE and gains only the bits whose boolean is set, so any other bit
                // stored in the file before is not carried over.
                BridgeFlags flags = BridgeFlags.NONE;
                flags |= bridge.Disabled.Value ? BridgeFlags.DISABLED : BridgeFlags.NONE;
                flags |= bridge.Forward.Value ? BridgeFlags.FORWARD : BridgeFlags.NONE;
                flags |= bridge.Inverse.Value ? BridgeFlags.INVERSE : BridgeFlags.NONE;
                flags |= bridge.NoForceBackward.Value ? BridgeFlags.NO_FORCE_BACKWARD : BridgeFlags.NONE;

                DomainSwitchFlag switchFlags = DomainSwitchFlag.NONE;
                switchFlags |= bridge.SwitchAcceptUninitialized.Value ? DomainSwitchFlag.ACCEPT_UNINITIALIZED : DomainSwitchFlag.NONE;
                switchFlags |= bridge.SwitchAlwaysCopyModel.Value ? DomainSwitchFlag.ALWAYS_COPY_MODEL : DomainSwitchFlag.NONE;
                switchFlags |= bridge.SwitchAnyQuality.Value ? DomainSwitchFlag.ANY_QUALITY : DomainSwitchFlag.NONE;
                switchFlags |= bridge.SwitchAnyValue.Value ? DomainSwitchFlag.ANY_VALUE : DomainSwitchFlag.NONE;
                switchFlags |= bridge.SwitchInvertLogic.Value ? DomainSwitchFlag.INVERT_LOGIC : DomainSwitchFlag.NONE;
                switchFlags |= bridge.SwitchNever.Value ? DomainSwitchFlag.NEVER : DomainSwitchFlag.NONE;
                switchFlags |= bridge.SwitchNeverCopyModel.Value ? DomainSwitchFlag.NEVER_COPY_MODEL : DomainSwitchFlag.NONE;
                switchFlags |= bridge.SwitchNoCopy.Value ? DomainSwitchFlag.NO_COPY : DomainSwitchFlag.NONE;
                switchFlags |= bridge.SwitchOnTime.Value ? DomainSwitchFlag.ON_TIME : DomainSwitchFlag.NONE;
                switchFlags |= bridge.SwitchPrefer1.Value ? DomainSwitchFlag.PREFER_1 : DomainSwitchFlag.NONE;
                switchFlags |= bridge.SwitchPrefer2.Value ? DomainSwitchFlag.PREFER_2 : DomainSwitchFlag.NONE;
                switchFlags |= bridge.SwitchQuality.Value ? DomainSwitchFlag.QUALITY : DomainSwitchFlag.NONE;
                switchFlags |= bridge.SwitchShowDomainStats.Value ? DomainSwitchFlag.SHOW_DOMAIN_STATS : DomainSwitchFlag.NONE;
                switchFlags |= bridge.SwitchUsePattern.Value ? DomainSwitchFlag.USE_PATTERN : DomainSwitchFlag.NONE;
                switchFlags |= bridge.SwitchValidUninitialized.Value ? DomainSwitchFlag.VALID_UNINITIALIZED : DomainSwitchFlag.NONE;
                switchFlags |= bridge.SwitchValue.Value ? DomainSwitchFlag.VALUE : DomainSwitchFlag.NONE;
                // STATUS_NON_COPY follows the pair's Inverse setting rather than a switch
                // property: it is set whenever Inverse is false. GetConfiguration exposes it only
                // inside the raw SwitchFlags value.
                switchFlags |= bridge.Inverse.Value ? DomainSwitchFlag.NONE : DomainSwitchFlag.STATUS_NON_COPY;
                switchFlags |= bridge.SwitchFillOnPause.Value ? DomainSwitchFlag.FILL_ON_PAUSE : DomainSwitchFlag.NONE;


                // Argument {0} lands at read index 1 (Label) and so on up to {13} at index 14
                // (PauseTime). Both bit fields are written in hex, e.g. a value of 10 becomes 0xA;
                // Quality and PauseTime skip builder.String.
                builder.AppendFormat("(domain_bridge {0} {1} {2} {3} 0x{4:X} 0x{5:X} {6} {7} {8} {9} {10} {11} {12} {13})\n",
                    builder.String(bridge.Label),
                    builder.String(bridge.InputDomain1),
                    builder.String(bridge.InputDomain2),
                    builder.String(bridge.OutputDomain),
                    (int)flags,
                    (int)switchFlags,
                    builder.String(bridge.SwitchPoint),
                    bridge.Quality,
                    builder.String(bridge.ValueString),
                    builder.String(bridge.CurrentInputPoint),
                    builder.String(bridge.PreferencePoint),
                    builder.String(bridge.Input1StatePoint),
                    builder.String(bridge.Input2StatePoint),
                    bridge.PauseTime);
            }

            var cfgString = builder.ToString();
            // The file is written before the reload command so the plugin reloads the new
            // contents; an exception from either call propagates, because the success response is
            // built only afterwards.
            ConcreteHelper.WriteConfigFile(ConfigFileName, cfgString);
            ConcreteHelper.SendReloadCommand(PluginClassName);

            var response = ApiResponse.Builder()
              .Code(ErrorCode.None)
              .Build();

            return response;
        }
    }
}
