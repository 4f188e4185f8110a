using Valrotia;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace Plugin_Mqtt
{
    /// <summary>
    /// Queues point writes coming from MQTT and writes them in batches on the owner thread. When
    /// not buffering, it writes them straight through.
    /// </summary>
    public class MqttPointWriteBuffer : IDisposable
    {
        ThreadClass OwnerThread;
        bool WriteImmediately;
        List<MqttVqt> OutstandingWrites = new List<MqttVqt>();

        Timer PointWriteTimer;
        int TimerTickRateMs;
        bool IsBuffering;
        int PointWriteInterlock;

        public MqttPointWriteBuffer(ThreadClass ownerThread, int tickRateMs) {
            OwnerThread = ownerThread;
            TimerTickRateMs = tickRateMs;

            // Start a timer thread if buffering is useful
            if(tickRateMs > 0) {
                // The first tick comes after one interval, and then every interval.
                PointWriteTimer = new Timer(PointWriteTimerTick, null, tickRateMs, tickRateMs);

                // If a timer is running, then we use it to flush writes, otherwise we write immediately
                IsBuffering = true;
            }
        }

        /// <summary>
        /// With no timer, a true isBuffering makes writes accumulate until Flush or
        /// WriteOutstandingPoints is called.
        /// </summary>
        public MqttPointWriteBuffer(ThreadClass ownerThread, bool isBuffering) : this(ownerThread, 0) {
            IsBuffering = isBuffering;
        }

        public void WritePoint(MqttVqt vqt) {
            if(!IsBuffering) {
                // Unbuffered writes go out one at a time on the calling thread.
                OwnerThread.WritePoint(vqt.Name, vqt.Value, vqt.Quality, vqt.Timestamp, vqt.Flags, vqt.WriteFlags, true);
            } else {
                lock (OutstandingWrites) {
                    OutstandingWrites.Add(vqt);
                }
            }
        }

        public void Flush() {
            OwnerThread.RunInThread(() => {
                WriteOutstandingPoints();
            });
        }

        public void WriteOutstandingPoints() {
            MqttVqt[] oldPoints = null;
            lock(OutstandingWrites) {
                // The queue is copied and cleared under the lock. Writes arriving during the slow
                // write then go to the next batch, so none are lost or repeated.
                oldPoints = OutstandingWrites.ToArray();
                OutstandingWrites.Clear();
            }

            if (oldPoints.Length > 0) {
                // Group the writes by the write flags, then process them regularly
                var groups = oldPoints.GroupBy(x => x.WriteFlags);

                foreach(var group in groups) {
                    OwnerThread.WritePoints(group.ToArray(), group.Key, false);
                }

            }
        }

        private void PointWriteTimerTick(object state) {
            // If the previous thread isn't finished yet then just exit back out
            if(Interlocked.Exchange(ref PointWriteInterlock, 1) == 0) {
                // Run in the point processing thread to write queued points
                OwnerThread.RunInThreadAsync(() => {
                    try {
                        WriteOutstandingPoints();
                    } finally {
                        // The interlock is reset in finally so that a failed write does not block
                        // every later tick.
                        Interlocked.Exchange(ref PointWriteInterlock, 0);
                    }
                });
            }
        }

        public void Dispose() {
            // Safe to call twice, since the timer reference is cleared after disposal.
            if (PointWriteTimer != null) {
                // Be sure to stop any outstanding timers (may already be stopped, no harm in repeating)
                PointWriteTimer.Change(Timeout.Infinite, Timeout.Infinite);
                PointWriteTimer.Dispose();
                PointWriteTimer = null;
            }
        }
    }
}
