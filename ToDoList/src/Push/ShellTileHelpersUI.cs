/*
 * Pins and unpins the app's counts tile and per-task tiles, and draws the counts tile's back image
 * from current task totals. PinProjects first removes any tile at the fixed main-page URI. It then
 * renders a TileControl bound to a TileData of counts into a 173×173 bitmap and saves it as a JPEG
 * in isolated storage. Next it pins a tile whose back shows that image, schedules the periodic
 * agent if needed and saves UseTileUpdater as true. unPinAllProjects removes that tile and saves
 * the setting as false. Per-task tiles are matched by the details page URI carrying the task id.
 */
using Microsoft.Phone.Controls;
using Microsoft.Phone.Scheduler;
using Microsoft.Phone.Shell;
using System;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Media.Imaging;
using ToDoList.Model;
using ToDoList.View;
using TaskManager.Business;
using ScheduledTaskAgent;

namespace ToDoList.Push
{
    public class ShellTileHelpersUI
    {
        public static bool IsPinned(PhoneApplicationPage page)
        {
            return ShellTileHelpersCore.IsPinned(page.NavigationService.CurrentSource);
        }

        /// <summary>
        /// A task's tile is the one that opens its details page, matched by that exact URI, so
        /// id 2 matches neither "TileID=2" nor the tile of task 12.
        /// </summary>
        public static bool IsPinned(Tasks project)
        {
            MakePinnedProjectUri();
            return ShellTileHelpersCore.IsPinned(new Uri("/View/DetailsPage.xaml?selectedItem=" + project.Id, UriKind.Relative));
        }

        public void unPinAllProjects()
        {
            // Removes only the tile at the main-page URI; tiles pinned for single tasks stay.
            var uri = MakePinnedProjectUri();
            if (ShellTileHelpersCore.IsPinned(uri))
                ShellTileHelpersCore.UnPin(uri);
            new SettingsWorkaround { UseTileUpdater = false }.Save();
        }

        public void PinProjects()
        {
            var uri = MakePinnedProjectUri();
            // Deleting an existing tile first means no tile with this URI exists when the new one
            // is created below, so the new tile gets fresh counts.
            if (ShellTileHelpersCore.IsPinned(uri))
                ShellTileHelpersCore.UnPin(uri);

            TileControl tileControl = new TileControl();
            var data = new TileData()
            {
                Today = Partial.CountTodayTasks().ToString(),
                Important = Partial.CountAllImportantActiveTasks().ToString(),
                Overdue = Partial.CountOverdueTasks().ToString(),
                AllTask = Partial.CountAllActiveTasks().ToString()
            };

            tileControl.DataContext = data;
            // The control is never placed in the visual tree, so it must be measured and arranged
            // at tile size by hand before Render can draw it.
            tileControl.Measure(new Size(173, 173));
            tileControl.Arrange(new Rect(0, 0, 173, 173));

            var bitmap = new WriteableBitmap(173, 173);
            bitmap.Render(tileControl, null);
            // Invalidate pushes the rendered pixels into the bitmap's buffer before it is saved.
            bitmap.Invalidate();

            //Save bitmap to Isostore
            var storage = IsolatedStorageFile.GetUserStoreForApplication();
            // Files under /Shared/ShellContent can be used as tile images through the isostore:
            // scheme, as the back image below does.
            var fileName = "/Shared/ShellContent/tile.jpg";

            if (!storage.DirectoryExists("/Shared/ShellContent"))
            {
                storage.CreateDirectory("/Shared/ShellContent");
            }

            // FileMode.Create overwrites the previous image, so each pin replaces it.
            using (IsolatedStorageFileStream targetStream = storage.OpenFile(fileName, System.IO.FileMode.Create))
            {
                // Saves at the full 173-pixel size with JPEG quality 100.
                bitmap.SaveJpeg(targetStream, 173, 173, 0, 100);
            }
            storage.Dispose();



            // The front shows the packaged background image, a title and the active-task count;
            // the back shows only the rendered counts image, with empty title and text.
            StandardTileData tile = new StandardTileData()
            {
                BackgroundImage = ShellTileHelpersUI.MakePinnedProjectUriBackground(),
                Title = "Task Manager",
                Count = Partial.CountAllActiveTasks(),
                BackTitle = "",
                BackContent = "",
                BackBackgroundImage = new Uri("isostore:" + fileName, UriKind.Absolute)
            };

            ShellTileHelpersCore.Pin(uri, tile);

            // The scheduled agent keeps the tile's count while UseTileUpdater is set.
            if (ScheduledActionService.Find("TaskManagerTileUpdater") == null)
                ScheduledActionService.Add(new PeriodicTask("TaskManagerTileUpdater") { Description = "Keeps the task count on the live tile." });
            // The setting is saved only after the agent exists, so a failure while scheduling
            // leaves it unchanged.
            new SettingsWorkaround { UseTileUpdater = true }.Save();
        }



        public static void UnPinProject(Tasks p)
        {
            // Removes the tile whose URI equals this task's details URI exactly; nothing happens
            // if that task is not pinned.
            ShellTileHelpersCore.UnPin(new Uri("/View/DetailsPage.xaml?selectedItem=" + p.Id, UriKind.Relative));
        }

        public static Uri MakePinnedProjectUri()
        {
            // The fixed URI of the counts tile; PinProjects and unPinAllProjects find the tile by
            // it.
            return new Uri("/MainPage.xaml?TileID=2", UriKind.Relative);
        }

        public static Uri MakePinnedProjectUriBackground()
        {
            return new Uri("/Resource/Tile/Tile.png", UriKind.Relative);
        }
    }
}
