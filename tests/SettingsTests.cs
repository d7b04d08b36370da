/*
 * Checks the settings page switches: the overdue alert, which a newly created main page reads, and
 * the live tile pin, together with the menu item that pins the reminder-count tile. Each switch is
 * also checked in IsolatedStorageSettings under its own key.
 */
using System.IO.IsolatedStorage;
using Microsoft.Phone.Emulator;
using Xunit;

namespace ToDoList.Tests
{
    public class SettingsTests
    {
        /// <summary>
        /// Each tile checked here has id 2 and the title Task Manager, and the tests append the
        /// count they expect.
        /// </summary>
        const string Tile = "/MainPage.xaml?TileID=2 Title: Task Manager, Count: ";

        [Fact]
        public void TheAlertSwitchIsStoredAndANewMainPageThenShowsTheOverdueTasks()
        {
            Device phone = Phone.Start();

            Assert.Contains("toggle: Alert (on) On", phone.Does("tap settings", "tap toggle", "show"));
            Assert.Equal("True", IsolatedStorageSettings.ApplicationSettings["toggleAlert"].ToString());
            // Adding and cancelling a task builds a new main page, which reads the stored switch
            // and lists each overdue task with its title, tag and date in one message.
            string alert = phone.Does("back", "tap add", "tap cancel");
            Assert.Contains("message: 任务过期: 标题: 任务管理器很棒\n 标签: 工作\n 日期: 7/1/2013 \n", alert);
            Assert.Contains("标题: 正在工作\n 标签: 家庭\n 日期: 7/8/2014", alert);

            phone.Does("tap settings", "tap toggle");
            Assert.Equal("False", IsolatedStorageSettings.ApplicationSettings["toggleAlert"].ToString());
            Assert.DoesNotContain("message:", phone.Does("back", "tap add", "tap cancel"));
        }

        [Fact]
        public void TheLiveTileSwitchPinsTheCountTileAfterOkAndUnpinsIt()
        {
            // The first answer cancels the first pin and the second confirms the next one.
            Device phone = Phone.Start("cancel\nok\n");
            // The added task has its due date switched on with the picker untouched, and the tile
            // text below counts it under Today.
            phone.Does("tap add", "type textBoxUserInput Today's", "tap toggle", "tap save", "tap settings");

            phone.Does("tap togglePin");
            Assert.DoesNotContain("TileID", phone.Does("tiles"));
            phone.Does("tap togglePin");
            // The back of the tile shows Today 1, Important 3, Overdue 4 and All 5: the four
            // seeded tasks plus the one added above.
            Assert.Contains(Tile + "5, BackBackgroundImage: isostore:/Shared/ShellContent/tile.jpg (Today 1 Important 3 Overdue 4 All 5)", phone.Does("tiles"));
            Assert.Equal("True", IsolatedStorageSettings.ApplicationSettings["togglePin"].ToString());

            phone.Does("tap togglePin");
            Assert.DoesNotContain("TileID", phone.Does("tiles"));
            Assert.Equal("False", IsolatedStorageSettings.ApplicationSettings["togglePin"].ToString());
        }

        [Fact]
        public void TheReminderCountMenuItemAsksThenPins()
        {
            // Answers: cancel the first request, then confirm the two that follow.
            Device phone = Phone.Start("cancel\nok\nok\n");

            Assert.Contains("message: 设置瓷砖: 设置一个瓷砖来统计活动的提醒?", phone.Does("tap reminder count tile"));
            Assert.DoesNotContain("TileID", phone.Does("tiles"));
            Assert.Contains(Tile + "4,", phone.Does("tap reminder count tile", "tiles"));
            // Asking again once the tile is pinned still shows a count of 4.
            Assert.Contains(Tile + "4,", phone.Does("tap reminder count tile", "tiles"));
        }
    }
}
