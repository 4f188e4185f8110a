using System.Threading;
using Valrotia.DataHub.lib;
using Valrotia.DataHub.Manager;
using System.Collections.Generic;

namespace Valrotia.DataHub
{
	/// <summary>
	/// Waits for ContentManager initialization, then registers itself as the content processing
	/// thread, starts the processing timer and follows changes to the web root.
	/// </summary>
	public class ProcessContentFilesThread : ThreadClass
    {
		/// <summary>
		/// To avoid circular dependencies during initialization, cache
		/// created points until ContentManager fully initialized.
		/// </summary>
		private readonly PointCache<DataPoint> m_PointCache = new PointCache<DataPoint>();

		public override void Run()
		{
			base.Run();

			SetTypeName("Content Manager");
			SetDescription("Maintains a cache of web content file information");
			SetLabel("Cache Processor");
			SetStatus("Starting");

			// Don't need to hurt others... C# task priorities are approximates
			Thread.CurrentThread.Priority = ThreadPriority.BelowNormal;

			// Wait for initialize to complete
			while (!(ContentManager.InternalInstance?.InitializationComplete ?? false))
			{
				Thread.Sleep(100);
			}

			// Start my own timer loop
			ContentManager.InternalInstance.SetContentProcessingThread(this);
			// A true bool Argument forces a full scan of all content files before the timer
			// starts; any other value skips it.
			if ((Argument is bool) && ((bool)Argument))
			{
				ContentManager.InternalInstance.ProcessAllWebServerContentFiles();
			}
			ContentManager.InternalInstance.StartContentProcessingTimer();
			
			// Open request for server root change
			var rootPathPoint = RegisterPoint("Status:WebServer.Root");
			// The handler is attached before the initial comparison below, so a root change
			// arriving during that check still triggers Reinitialize.
			rootPathPoint.OnChanged += (p, previous, flags) =>
			{
				ManagerAccessor.LogAndMetadataHelper.LogMessage(DataHubLogSeverity.Info,
					string.Format("Content Manager: calling Reinitialize ({0} OnChanged [{1}])",
						p.Name, p.getQualityString()));
				ContentManager.InternalInstance?.Reinitialize(this, p.StrVal); };

			// Check for case in which DataHubRootPoint startup value is not equal to web
			// server root point, primarily for running DataHub instances that are not
			// hosting WebServer instances
			if ((rootPathPoint.StrVal != null) &&
				!rootPathPoint.StrVal.Equals(ContentManager.InternalInstance.WebServerRootPath, System.StringComparison.InvariantCultureIgnoreCase))
			{
				ManagerAccessor.LogAndMetadataHelper.LogMessage(DataHubLogSeverity.Info,
					string.Format("Content Manager: calling Reinitialize ({0} initial change [{1}])",
						rootPathPoint.Name, rootPathPoint.getQualityString()));
				ContentManager.InternalInstance?.Reinitialize(this, rootPathPoint.StrVal);
			}
		}

		public override DataPoint LookupOrCreatePoint(string name, Dictionary<string, Valrotia.DataPoint> referencePoints = null)
		{
			return m_PointCache.LookupOrCreate(name, referencePoints);
		}

		/// <summary>
		/// Override OnTerminate to clean up any resources allocated by 'Initialize'.
		/// IMPORTANT: avoid throwing exceptions from any code called within this method.
		/// </summary>
		public override void OnTerminate()
		{
			base.OnTerminate();
		}
    }
}
