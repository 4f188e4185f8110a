using Valrotia;
using Valrotia.Historian;
using DataHubPlugin;
using Plugin_GeneralHistorian;

namespace Plugin_Rest
{
	/// <summary>
	/// IHistorian main thread class - implements the main portion of an IHistorian plugin.
	/// 
	/// This class contains all main logic for implementation
	/// </summary>
	public class RestThread : GeneralHistorianThread
	{

		/// <summary>
		/// The main thread constructor.  This is typically used to create and
		/// initialize any objects that will be used in the the new thread.  The
		/// main thread constructor is called in the application context of the
		/// parent thread - not in the context of the new thread.  A typical use
		/// is to create any objects used later in the startup, or during the
		/// persistent operation for the thread.
		/// </summary>
		public RestThread()
		{
		}

		/// <summary>
		/// The Run routine is the new thread's entry point.
		/// Any functionality that you want the new thread to perform
		/// should exist, or be initiated from this method.
		/// </summary>
		public override void Run()
		{
			// Call the base thread, so that it can perform any logic it requires
			base.Run();
		}
	}
}
