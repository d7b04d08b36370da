/*
 * Sets the count on the active tile whose navigation URI contains TileID=2 to the number of rows
 * in the Task table of the local database. It reports the outcome through Completed. Start does
 * the whole job synchronously, so Completed fires before Start returns. Stop raises Completed
 * again with TimedOut.
 */
using System;
using System.Windows;
using System.Windows.Resources;
using System.IO.IsolatedStorage;
using System.Xml.Serialization;
using Microsoft.Phone.Shell;
using System.Linq;
using ToDoList.Model;

namespace ScheduledTaskAgent
{
    // full list of possible status results
    public enum TaskHelperCompletionStatus
    {
        Started,
        Completed,
        Failed,
        TimedOut,
        Blocked,
    }

    public class TaskProgressTileUpdater : IBackgroundTaskHelper
    {
        public void Start()
        {
            DoWork();
        }

        public void DoWork()
        {
            try
            {
                TablesDataContext dc;
                // The database is read once and disposed before the tile is touched; after that,
                // only the loaded list's count is used.
                dc = new TablesDataContext("Data Source = 'isostore:/TaskManager.sdf';");
                var tasks = dc.Task.ToList();
                dc.Dispose();

                // If no tile matches, FlipTile is null, so Update throws and the catch reports
                // Failed.
                ShellTile FlipTile = ShellTile.ActiveTiles.FirstOrDefault(x => x.NavigationUri.ToString().Contains("TileID=2"));
                ShellTileData Data = new StandardTileData()
                {
                    Count = tasks.Count(),
                };

                FlipTile.Update(Data);
                Status = TaskHelperCompletionStatus.Completed;
            }
            catch (Exception) 
            {
                Status = TaskHelperCompletionStatus.Failed;
            }
            NotifyComplete();
        }

        private void NotifyComplete()
        {
            if (Completed != null)
                Completed(this, new TaskHelperEventArgs(Status));
        }

        public int ProgressCompleted { get; private set; }

        public TaskHelperCompletionStatus Status { get; private set; }
        /// <summary>
        /// Raises Completed even when DoWork has already done so, so a subscriber's last status is
        /// TimedOut.
        /// </summary>
        public void Stop()
        {
            Status = TaskHelperCompletionStatus.TimedOut;
            NotifyComplete();
        }

        public event EventHandler<TaskHelperEventArgs> Completed;
    }
}
