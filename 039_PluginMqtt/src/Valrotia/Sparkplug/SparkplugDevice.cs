/*
 * Models a Sparkplug device under a node, applying an optional payload definition when
 * constructed.
 */
using System.Timers;
using MQTTnet.Server;
using Org.Eclipse.Tahu.Protobuf;

namespace Valrotia.Sparkplug
{
	public class SparkplugDevice : SparkplugItem
	{
		/// <summary>
		/// A device reports its own Name as its device name.
		/// </summary>
		public override string DeviceName { get { return Name; } }

		public SparkplugDevice(SparkplugNode parent, string name, Payload definition = null)
		 : base(parent)
		{
			SetDefinition(definition, true);
			Parent = parent;
			Name = name;
		}

	}
}
