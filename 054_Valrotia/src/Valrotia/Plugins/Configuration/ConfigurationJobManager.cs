/*
 * Runs configuration jobs one at a time in the background. AddConfigurationJob puts a job on a
 * thread-safe pending queue and switches on a 5-second timer. On each tick, once the security
 * manager is ready, pending jobs move into a worker list, older queued jobs of the same type are
 * cancelled, and jobs run from the head of that list. A failed job with RetryOnError is put back,
 * and processing stops until the next tick. The timer turns itself off when both lists are empty.
 */
using static Valrotia.DataHub.ManagerAccessor;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Timers;

namespace Valrotia.Plugins.Configuration
{
    public class ConfigurationJobManager
    {
        /// <summary>
        /// Concurrent because callers enqueue from any thread while a timer pass dequeues.
        /// </summary>
        private ConcurrentQueue<ConfigurationJob> m_ConfigurationJobQueue_Pending = new ConcurrentQueue<ConfigurationJob>();
        /// <summary>
        /// Touched only inside a processing pass, and the lock flag allows one pass at a time.
        /// </summary>
        private LinkedList<ConfigurationJob> m_ConfigurationJobQueue_Worker = new LinkedList<ConfigurationJob>();
        /// <summary>
        /// Created disabled; System.Timers.Timer raises Elapsed on thread-pool threads and repeats
        /// every 5000 ms while enabled.
        /// </summary>
        private System.Timers.Timer m_ConfigurationJobTimer = new System.Timers.Timer(5000);
        /// <summary>
        /// 0 when no pass is running, 1 while one is.
        /// </summary>
        private int m_ProcessConfigurationJobLock = 0;

        public ConfigurationJobManager()
        {
            m_ConfigurationJobTimer.Elapsed += ConfigurationJobTimer_Tick;
        }

        public void AddConfigurationJob(ConfigurationJob job)
        {
            if (job == null)
                return;

            m_ConfigurationJobQueue_Pending.Enqueue(job);
            job.ExecutionState = ExecutionState.Pending;

            // Locking on the timer keeps this enable from interleaving with the end-of-pass
            // decision to disable it.
            lock (m_ConfigurationJobTimer)
            {
                if (!m_ConfigurationJobTimer.Enabled)
                    m_ConfigurationJobTimer.Enabled = true;
            }
        }

        private void ConfigurationJobTimer_Tick(object sender, ElapsedEventArgs e)
        {
            // If security is not ready, the tick does nothing and the still-enabled timer tries
            // again 5 s later.
            if (SecurityManagerHelper.IsReady)
                ProcessConfigurationJobQueue();
        }

        private void ProcessConfigurationJobQueue()
        {
            // Exchange sets the flag and returns its old value, so an overlapping tick that finds
            // 1 returns at once.
            if (Interlocked.Exchange(ref m_ProcessConfigurationJobLock, 1) == 0)
            {
                bool retryQueued = false;
                // The loop stops once a retry is queued, so a failing job is not rerun in a tight
                // loop within the same tick.
                while (!retryQueued && (m_ConfigurationJobQueue_Worker.Count > 0 || m_ConfigurationJobQueue_Pending.Count > 0))
                {
                    try
                    {
                        while (m_ConfigurationJobQueue_Pending.Count > 0)
                        {
                            ConfigurationJob pendingJob;
                            if (m_ConfigurationJobQueue_Pending.TryDequeue(out pendingJob))
                            {
                                // Ignored jobs are considered to be executed.
                                // This is here, so "Ignored" jobs are properly removed from job queue.
                                if (pendingJob.ExecutionState == ExecutionState.Ignored)
                                {
                                    pendingJob.Executed?.Invoke(pendingJob);
                                    continue;
                                }

                                pendingJob.ExecutionState = ExecutionState.PreparingToQueue;

                                // Remove any existing jobs of this type, as new config will come in soon
                                var matchingJobs = m_ConfigurationJobQueue_Worker.Where(x => x.Type.Equals(pendingJob.Type)).ToList();
                                foreach (var job in matchingJobs)
                                {
                                    m_ConfigurationJobQueue_Worker.Remove(job);
                                    job.ErrorMessage = "Collapsed";
                                    job.ExecutionState = ExecutionState.Cancelled;
                                    // Collapsed jobs still get their Executed callback, with state
                                    // Cancelled.
                                    job.Executed?.Invoke(job);
                                }

                                // Queue the configuration change.
                                m_ConfigurationJobQueue_Worker.AddLast(pendingJob);
                                pendingJob.ExecutionState = ExecutionState.Queued;
                            }
                        }

                        if (m_ConfigurationJobQueue_Worker.Count > 0)
                        {
                            var currentConfigurationJob = m_ConfigurationJobQueue_Worker.First?.Value;
                            // Exactly one job is taken per loop turn; pending jobs are merged
                            // again before the next one.
                            m_ConfigurationJobQueue_Worker.RemoveFirst();

                            if (currentConfigurationJob != null)
                            {
                                currentConfigurationJob.ExecutionState = ExecutionState.PreparingToExecute;
                                currentConfigurationJob.ErrorMessage = null;

                                try
                                {
                                    // A missing CanExecute counts as permission to run.
                                    if (currentConfigurationJob.CanExecute?.Invoke(currentConfigurationJob) ?? true)
                                    {
                                        currentConfigurationJob.ExecutionState = ExecutionState.Executing;

                                        if (currentConfigurationJob.Worker == null)
                                            throw new Exception("Worker callback is missing.");

                                        if (currentConfigurationJob.Worker())
                                        {
                                            currentConfigurationJob.ExecutionState = ExecutionState.Success;
                                        }
                                        else
                                        {
                                            currentConfigurationJob.ExecutionState = ExecutionState.Error;

                                            // The message was cleared before the run, so only a
                                            // message set during this run survives; otherwise a
                                            // generic one is filled in.
                                            if (string.IsNullOrEmpty(currentConfigurationJob.ErrorMessage))
                                                currentConfigurationJob.ErrorMessage = "Unknown error!";
                                        }
                                    }
                                    else
                                    {
                                        currentConfigurationJob.ExecutionState = ExecutionState.Error;
                                        currentConfigurationJob.ErrorMessage = "CanExecute returned false";
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // A job whose CanExecute or Worker throws fails like any other failure.
                                    PluginClass.m_MainThread?.DataHubLog(LogFacility.DHF_GENERAL, LogLevel.DHTL_WARNING, "Error processing configuration job: " + ex.Message);
                                    currentConfigurationJob.ExecutionState = ExecutionState.Error;
                                    currentConfigurationJob.ErrorMessage = ex.Message;
                                }

                                if (currentConfigurationJob.ExecutionState != ExecutionState.Success)
                                {
                                    // A failed job with RetryOnError goes to the end of the worker
                                    // list and is reported with state Queued. The retry runs on a
                                    // later timer tick.
                                    if (currentConfigurationJob.RetryOnError)
                                    {
                                        // The retry keeps its error text with a suffix, for
                                        // example: CanExecute returned false (retry queued).
                                        currentConfigurationJob.ErrorMessage += " (retry queued)";
                                        m_ConfigurationJobQueue_Worker.AddLast(currentConfigurationJob);
                                        currentConfigurationJob.ExecutionState = ExecutionState.Queued;
                                        retryQueued = true;
                                    }
                                }

                                // Executed fires for every job taken from the list, including one
                                // just requeued for retry.
                                currentConfigurationJob.Executed?.Invoke(currentConfigurationJob);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // An unexpected error is logged and the loop goes on with the remaining
                        // jobs.
                        PluginClass.m_MainThread?.DataHubLog(LogFacility.DHF_GENERAL, LogLevel.DHTL_WARNING, "Error processing configuration job: " + ex.Message);
                    }
                }

                lock (m_ConfigurationJobTimer)
                    m_ConfigurationJobTimer.Enabled = m_ConfigurationJobQueue_Worker.Count > 0 || m_ConfigurationJobQueue_Pending.Count > 0;

                // The flag is cleared once the loop has finished.
                Interlocked.Exchange(ref m_ProcessConfigurationJobLock, 0);
            }
        }
    }
}
