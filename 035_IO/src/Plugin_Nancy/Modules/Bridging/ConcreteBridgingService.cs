/*
 * Reads and writes the hub's bridging settings. GetConfiguration parses the product's .cfg file
 * into a BridgingConfiguration, expanding each stored integer of BridgeFlag bits into one boolean
 * per flag. SetConfiguration does the reverse: it packs the booleans back into an integer and
 * sends each setting as a Lisp-form command through ConcreteHelper.DataHubCommand. Both directions
 * use the same token positions, so a field moved in one method must move in the other.
 * SetConfiguration sends its commands in a fixed order: enable state, removal of existing bridges,
 * each bridge, each transform, then save_config.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using Nancy;
using NodaTime;

using IO.Swagger.config.Models;
using IO.Swagger.config.Modules;

namespace Plugin_Nancy.Modules.Bridging
{
    /// <summary>
    /// Bridging Configuration Service
    /// </summary>
    public class ConcreteBridgingService : BridgingService
    {
        /// <summary>
        /// Path of "&lt;product name&gt;.cfg" inside ConfigDir; GetConfiguration reads bridges and
        /// transforms from this file.
        /// </summary>
        private readonly string ConfigFileName;
        private readonly string ConfigDir;
        /// <summary>
        /// Both paths are taken from NancyThread.Current's plugin instance once, here, so the
        /// service has to be created where that thread context and plugin instance are set.
        /// </summary>
        public ConcreteBridgingService()
        {
            this.ConfigDir = NancyThread.Current.PluginClassInstance.m_ConfigDir;
            this.ConfigFileName = Path.Combine(this.ConfigDir, NancyThread.Current.PluginClassInstance.m_ProductName + ".cfg");
        }
        /// <summary>
        /// Get configuration file for bridging
        /// </summary>
        /// <param name="context">Nancy Context</param>
        /// <returns></returns>
        public BridgingConfiguration GetConfiguration(NancyContext context)
        {
            // Defaults returned unchanged when the config file does not exist: bridging enabled,
            // with no bridges and no transforms.
            BridgingConfiguration conf = BridgingConfiguration.Builder()
                                      .Bridges(new List<Bridge>())
                                      .Enabled(true)
                                      .Transforms(new List<BridgeTransform>())
                                      .Build();

            if (File.Exists(this.ConfigFileName))
            {
                LispConfigLoader loader = new LispConfigLoader(this.ConfigFileName);
                // When the file exists, the value read for enable_bridging replaces the default of
                // true.
                conf.Enabled = loader.ReadBool("enable_bridging");
                conf.Bridges = new List<Bridge>();
                conf.Transforms = new List<BridgeTransform>();

                // Read all bridge tokens
                List<string[]> readTokens = loader.GetAllProperties("bridge");
                // Each token holds the fields of one bridge entry, read from index 1 upward:
                // source 1, destination 2, flags 3, then multiply, add, srcmin, srcmax, dstmin,
                // dstmax at 4 to 9, the same order SetConfiguration writes them.
                foreach (var token in readTokens)
                {
                    // The packed integer is kept as Flags and also split into booleans. IsEnabled
                    // is the inverse of the DISABLED bit, so an entry without that bit reads as
                    // enabled; a value holding FORWARD and LINEAR alone gives IsForward and
                    // IsLinearTransform true and every other Is... false.
                    BridgeFlag flags = (BridgeFlag)(loader.ReadInt(token, 3));
                    var bridge = Bridge.Builder()
                                    .Source(loader.ReadString(token, 1))
                                    .Destination(loader.ReadString(token, 2))
                                    .Flags((int)flags)
                                    .IsDirectCopy(flags.HasFlag(BridgeFlag.DIRECT))
                                    .IsForceConsistency(flags.HasFlag(BridgeFlag.FORCE_FORWARD))
                                    .IsForward(flags.HasFlag(BridgeFlag.FORWARD))
                                    .IsInverse(flags.HasFlag(BridgeFlag.INVERSE))
                                    .IsLinearRangeMap(flags.HasFlag(BridgeFlag.RANGE))
                                    .IsLinearTransform(flags.HasFlag(BridgeFlag.LINEAR))
                                    .IsClampMin(flags.HasFlag(BridgeFlag.CLAMP_MIN))
                                    .IsClampMax(flags.HasFlag(BridgeFlag.CLAMP_MAX))
                                    .IsEnabled(!flags.HasFlag(BridgeFlag.DISABLED))
                                    .Multiply((double)loader.ReadDouble(token, 4))
                                    .Add((double)loader.ReadDouble(token, 5))
                                    .SrcMin((double)loader.ReadDouble(token, 6))
                                    .SrcMax((double)loader.ReadDouble(token, 7))
                                    .DstMin((double)loader.ReadDouble(token, 8))
                                    .DstMax((double)loader.ReadDouble(token, 9))
                                    .Build();

                    conf.Bridges.Add(bridge);
                }

                // Read all transform tokens
                readTokens = loader.GetAllProperties("bridge_transform");
                foreach (var token in readTokens)
                {
                    // Transform tokens are one field shorter: name at 1, flags at 2, the six
                    // numbers at 3 to 8. No DISABLED bit is decoded, so a transform carries no
                    // enabled state.
                    BridgeFlag flags = (BridgeFlag)(loader.ReadInt(token, 2));
                    var transform = BridgeTransform.Builder()
                                    .Name(loader.ReadString(token, 1))
                                    .Flags((int)flags)
                                    .IsDirectCopy(flags.HasFlag(BridgeFlag.DIRECT))
                                    .IsForceConsistency(flags.HasFlag(BridgeFlag.FORCE_FORWARD))
                                    .IsForward(flags.HasFlag(BridgeFlag.FORWARD))
                                    .IsInverse(flags.HasFlag(BridgeFlag.INVERSE))
                                    .IsLinearRangeMap(flags.HasFlag(BridgeFlag.RANGE))
                                    .IsLinearTransform(flags.HasFlag(BridgeFlag.LINEAR))
                                    .IsClampMin(flags.HasFlag(BridgeFlag.CLAMP_MIN))
                                    .IsClampMax(flags.HasFlag(BridgeFlag.CLAMP_MAX))
                                    .Multiply((double)loader.ReadDouble(token, 3))
                                    .Add((double)loader.ReadDouble(token, 4))
                                    .SrcMin((double)loader.ReadDouble(token, 5))
                                    .SrcMax((double)loader.ReadDouble(token, 6))
                                    .DstMin((double)loader.ReadDouble(token, 7))
                                    .DstMax((double)loader.ReadDouble(token, 8))
                                    .Build();

                    conf.Transforms.Add(transform);
                }

            }

            return conf;
        }
        /// <summary>
        /// Set the configuration for the bridging service
        /// </summary>
        /// <param name="context">Nancy context</param>
        /// <param name="body">Configuration parameters</param>
        /// <returns></returns>
        public ApiResponse SetConfiguration(NancyContext context, BridgingConfiguration body)
        {
            // One builder is reused for the enable command, the removal and every bridge and
            // transform command.
            ConfigBuilder bld = new ConfigBuilder();

            // Set overall enable/disable state for the bridging service
            bld.Append("enable_bridging", body.Enabled, false);
            ConcreteHelper.DataHubCommand(bld);

            // Delete all existing bridge tokens
            bld.AppendFormat("(bridge_remove_pattern * *)");
            // The wildcard removal clears existing bridges before the body's bridges are sent, so
            // bridges left out of the body are dropped rather than kept.
            ConcreteHelper.DataHubCommand(bld);

            // Set all bridge tokens
            foreach (var bridge in body.Bridges)
            {
                BridgeFlag flags = 0;
                // A missing Is... flag leaves its bit clear; a missing IsEnabled counts as enabled.
                flags |= bridge.IsClampMax == true ? BridgeFlag.CLAMP_MAX : 0;
                flags |= bridge.IsClampMin == true ? BridgeFlag.CLAMP_MIN : 0;
                flags |= bridge.IsDirectCopy == true ? BridgeFlag.DIRECT : 0;
                flags |= bridge.IsForceConsistency == true ? BridgeFlag.FORCE_FORWARD : 0;
                flags |= bridge.IsForward == true ? BridgeFlag.FORWARD : 0;
                flags |= bridge.IsInverse == true ? BridgeFlag.INVERSE : 0;
                flags |= bridge.IsLinearRangeMap == true ? BridgeFlag.RANGE : 0;
                flags |= bridge.IsLinearTransform == true ? BridgeFlag.LINEAR : 0;
                flags |= bridge.IsEnabled == false ? BridgeFlag.DISABLED : 0;

                // Argument order matches the indices GetConfiguration reads. Source and
                // destination are escaped as Lisp strings, while the flags and numbers are written
                // as plain values.
                bld.AppendFormat(
                    "(bridge {0} {1} {2} {3} {4} {5} {6} {7} {8})",
                    Valrotia.LispString.EscapedString(bridge.Source),
                    Valrotia.LispString.EscapedString(bridge.Destination),
                    (int)flags,
                    bridge.Multiply,
                    bridge.Add,
                    bridge.SrcMin,
                    bridge.SrcMax,
                    bridge.DstMin,
                    bridge.DstMax);
                ConcreteHelper.DataHubCommand(bld);
            }

            // Set all transform tokens
            foreach (var transform in body.Transforms)
            {
                // Same packing as for bridges, minus DISABLED, since a transform has no IsEnabled.
                BridgeFlag flags = 0;
                flags |= transform.IsClampMax == true ? BridgeFlag.CLAMP_MAX : 0;
                flags |= transform.IsClampMin == true ? BridgeFlag.CLAMP_MIN : 0;
                flags |= transform.IsDirectCopy == true ? BridgeFlag.DIRECT : 0;
                flags |= transform.IsForceConsistency == true ? BridgeFlag.FORCE_FORWARD : 0;
                flags |= transform.IsForward == true ? BridgeFlag.FORWARD : 0;
                flags |= transform.IsInverse == true ? BridgeFlag.INVERSE : 0;
                flags |= transform.IsLinearRangeMap == true ? BridgeFlag.RANGE : 0;
                flags |= transform.IsLinearTransform == true ? BridgeFlag.LINEAR : 0;

                // Name, flags and the six numbers, in the order GetConfiguration reads them back
                // from bridge_transform tokens.
                bld.AppendFormat(
                    "(bridge_transform {0} {1} {2} {3} {4} {5} {6} {7})",
                    Valrotia.LispString.EscapedString(transform.Name),
                    (int)flags,
                    transform.Multiply,
                    transform.Add,
                    transform.SrcMin,
                    transform.SrcMax,
                    transform.DstMin,
                    transform.DstMax);
                ConcreteHelper.DataHubCommand(bld);
            }

            // Save config at the end to avoid modification notifications for each bridge/transform update
            NancyThread.Current.DataHubCommand("(save_config)");

            // Reaching the end always yields ErrorCode.None; no result of the sent commands is
            // checked here.
            return ApiResponse.Builder().Code(ErrorCode.None).Build();
        }

    }
}
