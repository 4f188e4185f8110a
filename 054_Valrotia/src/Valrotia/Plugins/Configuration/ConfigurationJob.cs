/*
 * Describes one unit of configuration work for ConfigurationJobManager: a type used to collapse
 * older queued jobs of the same type, the Worker to run, optional CanExecute and Executed
 * callbacks, and whether a failure is retried.
 */
using System;

namespace Valrotia.Plugins.Configuration
{
    public class ConfigurationJob : IConfigurationJob
    {
        public Guid Id { get; private set; }

        /// <summary>
        /// Job creations datetime
        /// </summary>
        public DateTime Created { get; private set; }

        /// <summary>
        /// Job type, is used determine, which type of jobs replace existing ones.
        /// </summary>
        public string Type { get; private set; }
        /// <summary>
        /// These setters are internal so the manager can track state, retries and messages.
        /// </summary>
        public ExecutionState ExecutionState { get; internal set; }
        public bool RetryOnError { get; internal set; }
        public string ErrorMessage { get; internal set; }

        public Func<bool> Worker { get; private set; }
        public CanExecuteCallback CanExecute { get; private set; }
        public ExecutedCallback Executed { get; private set; }

        public ConfigurationJob(string type,
                                bool retryOnError,
                                Func<bool> worker,
                                CanExecuteCallback canExecute,
                                ExecutedCallback executed)
        {
            Id = Guid.NewGuid();
            // Created uses local time, and ToString prints it to the millisecond.
            Created = DateTime.Now;
            // A new job stays Orphaned until AddConfigurationJob queues it and sets Pending.
            ExecutionState = ExecutionState.Orphaned;
            ErrorMessage = null;
            Type = type;
            RetryOnError = retryOnError;
            Worker = worker;
            CanExecute = canExecute;
            Executed = executed;
        }


        public override string ToString()
        {
            return $"{nameof(ConfigurationJob)}: {Type} ({Created:yyyy-MM-dd HH:mm:ss.fff})";
        }
    }
}
