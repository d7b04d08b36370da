/*
 * Contract for a background job that can be started and stopped, and that reports its completion
 * status.
 */
using System;

namespace ScheduledTaskAgent
{
    internal interface IBackgroundTaskHelper
    {
        void Start();
        void Stop();
        int ProgressCompleted { get; }
        TaskHelperCompletionStatus Status { get; }
        event EventHandler<TaskHelperEventArgs> Completed;
    }
}
