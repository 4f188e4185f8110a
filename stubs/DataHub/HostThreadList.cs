// Stand-in for the native DataHub core (see Host.cs): the plugin threads the hub runs for a plugin.
using System;
using System.Linq;
using System.Threading;
using Valrotia;

namespace DataHub
{
    public partial class Host
    {
        /// <summary>
        /// The running threads of the plugin.
        /// </summary>
        public ThreadClass[] ThreadsOf(PluginClass plugin)
        {
            HostPlugin hp = loaded.FirstOrDefault(p => p.Plugin == plugin);
            return hp == null ? new ThreadClass[0] : ThreadsOf(hp).Select(t => t.Thread).ToArray();
        }

        /// <summary>
        /// Runs a on the plugin thread between its deliveries, as the hub hands a thread its work,
        /// and waits for it. (Under Mono a Control.Invoke to a window of a plugin thread, which the
        /// thread pumps between deliveries, was now and then never run.)
        /// </summary>
        public void OnThread(ThreadClass thread, Action a)
        {
            HostThread target;
            lock (Threads)
            {
                target = Threads.Values.First(t => t.Thread == thread);
            }
            Exception error = null;
            using (ManualResetEventSlim done = new ManualResetEventSlim())
            {
                target.Enqueue(t => {
                    try
                    {
                        a();
                    }
                    catch (Exception e)
                    {
                        error = e;
                    }
                    done.Set();
                });
                done.Wait();
            }
            if (error != null) {
                throw new InvalidOperationException("failed on the plugin thread", error);
            }
        }
    }
}
