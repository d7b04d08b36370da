using System;
using System.Diagnostics;
using System.Windows;
using System.IO.IsolatedStorage;
using Microsoft.Phone.Scheduler;
using ToDoList.Model;
using Microsoft.Phone.Shell;

namespace ScheduledTaskAgent
{
    /// <summary>
    /// Runs on each scheduled invocation. It updates the tile if enabled, then ends the run with
    /// Abort or NotifyComplete.
    /// </summary>
    public class ScheduledAgent : Microsoft.Phone.Scheduler.ScheduledTaskAgent
    {
        private static volatile bool _classInitialized;
        // One slot for the tile updater, the only helper a run starts; its handle stays set while
        // no helper is running in it.
        System.Threading.ManualResetEvent[] runningHelperHandles = { new System.Threading.ManualResetEvent(true) };
        IBackgroundTaskHelper[] runningHelpers = new IBackgroundTaskHelper[1];


        TaskHelperCompletionStatus locationStatus;
        TaskHelperCompletionStatus updaterStatus;
        /// <remarks>
        /// ScheduledAgent constructor, initializes the UnhandledException handler
        /// </remarks>
        public ScheduledAgent()
        {
            // A static flag, so the handler is attached only once per process even if several
            // agent instances are created.
            if (!_classInitialized)
            {
                _classInitialized = true;
                // Subscribe to the managed exception handler
                Deployment.Current.Dispatcher.BeginInvoke(delegate
                {
                    Application.Current.UnhandledException += ScheduledAgent_UnhandledException;
                });
            }
        }

        /// Code to execute on Unhandled Exceptions
        private void ScheduledAgent_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            if (Debugger.IsAttached)
            {
                // An unhandled exception has occurred; break into the debugger
                Debugger.Break();
            }
        }

        /// <summary>
        /// Agent that runs a scheduled task
        /// </summary>
        /// <param name="task">
        /// The invoked task
        /// </param>

        protected override void OnInvoke(ScheduledTask task)
        {
            // Load returns null when the file is missing or unreadable; the run then ends as
            // completed with no work done.
            SettingsWorkaround settings = SettingsWorkaround.Load();
            if (settings == null)
            {
                NotifyComplete();
                return;
            }

            if (settings.UseTileUpdater)
                DoTileUpdates(null);


            // Upper bound on how long to wait for running helpers before stopping them.
            TimeSpan waitTime = TimeSpan.FromSeconds(8);
            if (Debugger.IsAttached)
                waitTime = TimeSpan.FromSeconds(30); // you may hit a breakpoint and want more time when debugging

            if (settings.UseLocation)
            {
                System.Threading.WaitHandle.WaitAny(runningHelperHandles, waitTime);

                for (int i = 0; i < runningHelpers.Length; i++)
                    if (runningHelpers[i] != null)
                        runningHelpers[i].Stop();

            }

            // Abort only when both statuses are Blocked; any other combination reports the run as
            // done.
            if (locationStatus == TaskHelperCompletionStatus.Blocked && updaterStatus == TaskHelperCompletionStatus.Blocked)
            {
                Abort(); // failed
            }
            else
            {
                NotifyComplete(); // done!
            }
        }

        /// <summary>
        /// The parameter is ignored; the only caller passes null.
        /// </summary>
        private void DoTileUpdates(object unused)
        {
            IBackgroundTaskHelper updater = new TaskProgressTileUpdater();
            runningHelpers[0] = updater;
            runningHelperHandles[0].Reset();
            updater.Completed += updater_Completed;
            updater.Start();
        }

        /// <summary>
        /// Keeps the latest status the tile helper reported; Stop on that helper also raises this
        /// event, with TimedOut.
        /// </summary>
        void updater_Completed(object sender, TaskHelperEventArgs e)
        {
            updaterStatus = e.Status;
            runningHelperHandles[0].Set();
        }
    }

    /// <summary>
    /// Carries a helper's final status to Completed subscribers.
    /// </summary>
    public class TaskHelperEventArgs : EventArgs
    {
        public TaskHelperEventArgs(TaskHelperCompletionStatus status)
        {
            Status = status;
        }
        public TaskHelperCompletionStatus Status { get; private set; }
    }
}
