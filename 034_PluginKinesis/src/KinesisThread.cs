/*
 * Thread type for Kinesis connections; it runs the general historian thread without changes.
 */
using System.Collections.Concurrent;

using Valrotia;
using Plugin_GeneralHistorian;

namespace Plugin_Kinesis
{
	public class KinesisThread : GeneralHistorianThread
	{
		public override void Run()
		{
			base.Run();
		}
	}
}
