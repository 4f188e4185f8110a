// Stand-in for the hub core's event delivery to a plugin thread whose Run loops by itself
// (ThreadClass.ProcessOneEvent): the thread takes its deliveries one at a time inside its loop.
using System;
using Valrotia;

namespace DataHub
{
    public unsafe partial class HostThread
    {
        /// <summary>
        /// Runs one waiting delivery on the calling thread, waiting up to timeoutMs for one:
        /// 1 when one ran, 0 when none came, -1 when the thread is asked to stop.
        /// </summary>
        public int ProcessOne(int timeoutMs)
        {
            Action<ThreadClass> delivery;
            if (stopRequested)
                return -1;
            if (Blocked || !queue.TryDequeue(out delivery)) {
                signal.WaitOne(Math.Max(0, timeoutMs));
                if (stopRequested)
                    return -1;
                if (Blocked || !queue.TryDequeue(out delivery))
                    return 0;
            }
            delivery(Thread);
            return 1;
        }
    }

    public partial class HostThreadCallbacks
    {
        public override int ProcessOneEvent(int timeoutMs)
        {
            return thread.ProcessOne(timeoutMs);
        }
    }
}
