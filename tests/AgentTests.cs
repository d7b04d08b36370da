/*
 * Drives the scheduled agent on the phone emulator to check how it keeps the pinned reminder-count
 * tile in step with the task database. Each test pins the tile first through a menu item, whose
 * confirmation reads an "ok" answer. It then changes storage behind the app's back, runs the agent
 * and reads the tile text back from the "tiles" listing.
 */
using System.IO.IsolatedStorage;
using System.Linq;
using Microsoft.Phone.Emulator;
using Microsoft.Phone.Shell;
using ScheduledTaskAgent;
using ToDoList.Model;
using Xunit;

namespace ToDoList.Tests
{
    public class AgentTests
    {
        [Fact]
        public void OncePinnedTheAgentSetsTheTileCountToTheStoredTasks()
        {
            // Three answers: the first confirms pinning the tile and the next two confirm the two
            // deletes further down.
            Device phone = Phone.Start("ok\nok\nok\n");
            Assert.Contains("agent: no periodic task is registered", phone.Does("agent"));
            phone.Does("tap reminder count tile");

            // Written straight into the database, so only the agent can lift the tile count from
            // the 4 seeded tasks to 5.
            Phone.Store(new Tasks { Title = "fifth" });
            Assert.Contains("agent: NotifyComplete", phone.Does("agent"));
            Assert.Contains("TileID=2 Title: Task Manager, Count: 5,", phone.Does("tiles"));

            // Each pick of index 0 opens the first overdue task and each delete takes one "ok", so
            // 5 minus 2 leaves a count of 3 once the agent runs.
            phone.Does("pick OverdueList 0", "tap delete", "pick OverdueList 0", "tap delete", "agent");
            Assert.Contains("TileID=2 Title: Task Manager, Count: 3,", phone.Does("tiles"));
        }

        [Fact]
        public void WithTheLocationSettingOnTheAgentWaitsForTheUpdaterAndCompletes()
        {
            Device phone = Phone.Start("ok\n");
            phone.Does("tap reminder count tile");
            // Both switches on make the agent go through the tile updater, and the run must still
            // end with NotifyComplete and the new count.
            new SettingsWorkaround { UseLocation = true, UseTileUpdater = true }.Save();
            Phone.Store(new Tasks { Title = "fifth" });

            Assert.Contains("agent: NotifyComplete", phone.Does("agent"));
            Assert.Contains("Count: 5,", phone.Does("tiles"));
        }

        [Fact]
        public void WithNoSharedSettingsTheAgentCompletesHavingDoneNothing()
        {
            Device phone = Phone.Start("ok\n");
            phone.Does("tap reminder count tile");
            // Without the shared settings file the count stays at 4, the value set when the tile
            // was pinned, even though a fifth task is stored.
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                store.DeleteFile(SettingsWorkaround.SettingsPath);
            Phone.Store(new Tasks { Title = "fifth" });

            Assert.Contains("agent: NotifyComplete", phone.Does("agent"));
            Assert.Contains("Count: 4,", phone.Does("tiles"));
        }

        [Fact]
        public void WithNoTilePinnedTheUpdaterFailsAndTheRunStillCompletes()
        {
            Device phone = Phone.Start("ok\n");
            phone.Does("tap reminder count tile");
            // Deleting the last active tile leaves the updater nothing to update, so it reports
            // Failed while the agent run still completes.
            ShellTile.ActiveTiles.Last().Delete();

            var updater = new TaskProgressTileUpdater();
            updater.Start();

            Assert.Equal(TaskHelperCompletionStatus.Failed, updater.Status);
            Assert.Contains("agent: NotifyComplete", phone.Does("agent"));
        }
    }
}
