/*
 * Covers the main page pivots: what the first start seeds and where each task is listed,
 * refreshing, the back key, the application bar, the about pivot's website button and the ad close
 * button. The pivot indexes used here are 0 for the date lists, 1 for MainListBox, 2 for
 * OverDueListBox, 3 for tags and 4 for about.
 */
using System.Linq;
using Microsoft.Phone.Emulator;
using ToDoList.Model;
using Xunit;

namespace ToDoList.Tests
{
    public class MainPageTests
    {
        /// <summary>
        /// All four seeded tasks are overdue, so on a first start the Today and Later lists are
        /// empty.
        /// </summary>
        const string Overdue = "OverdueList:\n  0. 任务管理器很棒\n  1. 尝试使用提醒我\n  2. 这是一个强大的应用程序\n  3. 正在工作\n";

        [Fact]
        public void FirstStartSeedsTheSampleTasksAndTagsAndListsThem()
        {
            Device phone = Phone.Start();

            Assert.Contains(Overdue + "todaytxt: today\nTodayList: (no items)\nlaterTxt: later\nLaterList: (no items)", phone.Does("show"));
            Assert.Contains("MainListBox:\n  0. 尝试使用提醒我\naddBtnImage", phone.Does("pick TaskManager 1", "show"));
            // Pivot 2 lists the other three seeded tasks, those not on pivot 1.
            Assert.Contains("OverDueListBox:\n  0. 任务管理器很棒\n  1. 这是一个强大的应用程序\n  2. 正在工作\naddBtnImage", phone.Does("pick TaskManager 2", "show"));
            Assert.Contains("TagListBox:\n  0. 无\n  1. 个人\n  2. 工作\n  3. 待办\n  4. 学习\n  5. 家庭\n", phone.Does("pick TaskManager 3", "show"));
            Assert.True(App.ViewModel.IsDataLoaded);
            Assert.Equal(4, App.ViewModel.Items.Count);
        }

        [Fact]
        public void LaterStartsDoNotSeedAgain()
        {
            // The "ok" answers the delete confirmation and removes task 1.
            Phone.Start("ok\n").Does("pick OverdueList 0", "tap delete");

            // keepStore keeps the database, so a repeated seed would bring task 1 back; ids 2 to 4
            // alone show it is not repeated.
            Phone.Start(keepStore: true);

            Assert.Equal(new[] { 2, 3, 4 }, Phone.StoredTasks().Select(task => task.Id));
        }

        [Fact]
        public void RefreshAndTheBackKeyReloadTheLists()
        {
            Device phone = Phone.Start();
            phone.Does("pick TaskManager 1");
            // Written to the database directly, so the lists show it only after they reload.
            Phone.Store(new Tasks { Title = "stored elsewhere" });

            Assert.DoesNotContain("stored elsewhere", phone.Does("show"));
            Assert.Contains("stored elsewhere", phone.Does("tap refresh", "show"));

            Phone.Store(new Tasks { Title = "stored later" });
            // The back key on the main page closes the app, and the next show finds the newly
            // stored task in the reloaded lists.
            Assert.Contains("app closed", phone.Does("back"));
            Assert.Contains("stored later", phone.Does("show"));
        }

        [Fact]
        public void TheTagsAndAboutPivotsHideTheApplicationBar()
        {
            Device phone = Phone.Start();

            Assert.DoesNotContain("app bar:", phone.Does("pick TaskManager 3", "show"));
            Assert.DoesNotContain("app bar:", phone.Does("pick TaskManager 4", "show"));
            Assert.Contains("app bar: [add] [refresh] [search]", phone.Does("pick TaskManager 2", "show"));
        }

        [Fact]
        public void TheWebsiteButtonOpensTheSiteInTheBrowser()
        {
            Assert.Contains("browser: http://www.sample-developer.example", Phone.Start().Does("pick TaskManager 4", "tap websiteBtn"));
        }

        [Fact]
        public void TheAdCloseButtonHidesTheAdOnTheMainAndDetailsPages()
        {
            Device phone = Phone.Start();

            // The close image removes the ad from the main page, and the same image on the details
            // page removes it there too.
            Assert.DoesNotContain("addBtnImage", phone.Does("tap addBtnImage", "show"));
            Assert.DoesNotContain("addBtnImage", phone.Does("pick OverdueList 0", "tap addBtnImage", "show"));
            // 重要 in the output shows the phone is still on the details page of task 1.
            Assert.Contains("重要", phone.Does("show"));
        }
    }
}
