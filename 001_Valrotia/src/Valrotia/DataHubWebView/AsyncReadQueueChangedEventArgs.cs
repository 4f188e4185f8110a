/*
 * Carries the current queue length and outstanding count for a change in the async read queue.
 */
using System;

namespace Valrotia.DataHubWebView
{
    public class AsyncReadQueueChangedEventArgs : EventArgs
	{
		public int QueueCount;
		public int OutstandingCount;

		public AsyncReadQueueChangedEventArgs(int queueCount, int outstandingCount)
		{
			QueueCount = queueCount;
			OutstandingCount = outstandingCount;
		}
	}
}
