/*
 * Holds one async read's outcome: a result stream or error, a cancelled flag, and caller-supplied
 * state.
 */
using System;
using System.IO;
using System.Windows.Threading;

namespace Valrotia.DataHubWebView
{
	public class AsyncReadRequestEventArgs
	{
		public Stream Result;
		public Exception Error;
		public bool Cancelled;
		public object UserState;
	}
}
