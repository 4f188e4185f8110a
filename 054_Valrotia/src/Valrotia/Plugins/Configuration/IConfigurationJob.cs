using System;

namespace Valrotia.Plugins.Configuration
{
    /// <summary>
    /// A unit of configuration work as the ConfigurationJobManager queues and runs it.
    /// </summary>
    public interface IConfigurationJob
    {
        Guid Id { get; }

        DateTime Created { get; }

        string Type { get; }

        ExecutionState ExecutionState { get; }

        string ErrorMessage { get; }
    }

    /// <summary>
    /// The stages a job goes through: Orphaned until queued, then Pending, Queued, Executing and
    /// Success or Error; Ignored and Cancelled jobs never run.
    /// </summary>
    public enum ExecutionState
    {
        Orphaned,
        Pending,
        Ignored,
        PreparingToQueue,
        Queued,
        Cancelled,
        PreparingToExecute,
        Executing,
        Success,
        Error
    }

    /// <summary>
    /// Asked before a job runs; false fails the job.
    /// </summary>
    public delegate bool CanExecuteCallback(ConfigurationJob job);

    /// <summary>
    /// Told after every attempt of a job, and when a job is cancelled or ignored.
    /// </summary>
    public delegate void ExecutedCallback(ConfigurationJob job);
}
