/*
 * Walks tasks from creation to deletion: adding with and without a due date, the lists each one
 * lands in, the details page with its newer and older steps, marking as important, deleting after
 * a confirmation and searching by title. The answers given to Phone.Start feed the confirmations
 * and the search prompt in order.
 */
using System;
using System.Linq;
using Microsoft.Phone.Emulator;
using ToDoList.Model;
using Xunit;

namespace ToDoList.Tests
{
    public class TaskTests
    {
        [Fact]
        public void AddingATaskDueTodayStoresItAndListsItUnderTodayAndImportant()
        {
            Device phone = Phone.Start();
            // The toggle switches the due date on, and listPicker index 2 picks the tag 工作.
            phone.Does("tap add", "type textBoxUserInput Buy milk", "tap toggle", "set datePicker " + DateTime.Now.ToString("yyyy-MM-dd"),
                "set dateTime 18:30", "tap Important", "pick listPicker 2", "type txtArea two litres", "tap save");

            Tasks added = Phone.StoredTasks().Last();
            // The four seeded tasks take ids 1 to 4, so the new one gets 5, and its date parses to
            // today at 18:30.
            Assert.Equal(new object[] { 5, "Buy milk", "two litres", "工作", "!", true, DateTime.Now.Date.AddHours(18.5) },
                new object[] { added.Id, added.Title, added.Details, added.Tag, added.LineImportant, added.hasDate, DateTime.Parse(added.Date) });
            Assert.Contains("TodayList:\n  0. Buy milk\n", phone.Does("show"));
            // Three seeded important tasks come first on pivot 2, so the new one is at index 3.
            Assert.Contains("  3. Buy milk\n", phone.Does("pick TaskManager 2", "show"));
        }

        [Fact]
        public void ATaskDueTomorrowIsListedUnderLaterNotToday()
        {
            Device phone = Phone.Start();
            // A date one day ahead puts the task in LaterList and leaves TodayList empty.
            phone.Does("tap add", "type textBoxUserInput Tomorrow", "tap toggle", "set datePicker " + DateTime.Now.AddDays(1).ToString("yyyy-MM-dd"), "tap save");

            Assert.Contains("TodayList: (no items)\nlaterTxt: later\nLaterList:\n  0. Tomorrow\n", phone.Does("show"));
        }

        [Fact]
        public void ATaskWithTheDueDateSwitchedOffHasNoDateAndIsListedOnlyUnderAllTasks()
        {
            Device phone = Phone.Start();

            // The due-date switch starts off, so the picker refuses the date, and two taps leave
            // it off again.
            Assert.Contains("datePicker is disabled", phone.Does("tap add", "type textBoxUserInput Someday", "set datePicker 2030-01-01"));
            phone.Does("tap toggle", "tap toggle", "tap save");

            Tasks added = Phone.StoredTasks().Last();
            Assert.False(added.hasDate);
            Assert.Null(added.Date);
            Assert.Null(added.LineImportant);
            // With no tag picked the task gets the first tag, 无.
            Assert.Equal("无", added.Tag);
            Assert.DoesNotContain("Someday", phone.Does("show"));
            Assert.Contains("  1. Someday\n", phone.Does("pick TaskManager 1", "show"));
        }

        [Fact]
        public void CancellingANewTaskStoresNothing()
        {
            Phone.Start().Does("tap add", "type textBoxUserInput Never", "tap cancel");

            Assert.Equal(4, Phone.StoredTasks().Count);
        }

        [Fact]
        public void ChoosingATaskInAListOpensItsDetails()
        {
            Device phone = Phone.Start();

            Assert.Contains("这是一个强大的应用程序\n03/07/2012 02:14 AM\n重要\n个人\n", phone.Does("pick OverdueList 2", "show"));
            // The second item of the RemindMeTo pivot holds the notes.
            Assert.Contains("提醒我是一个简单", phone.Does("pick RemindMeTo 1", "show"));
            Assert.Contains("尝试使用提醒我\n02/07/2012 02:14 PM\n普通\n待办\n", phone.Does("back", "pick TaskManager 1", "pick MainListBox 0", "show"));
        }

        [Fact]
        public void NewerAndOlderStepByIdAndAMissingIdGivesTheErrorThenTheMainPage()
        {
            Device phone = Phone.Start();
            phone.Does("pick OverdueList 0");

            // Older steps from id 1 to 2 and newer back to 1; another newer asks for id 0, which
            // no task has, so the page shows its error and returns to the main page.
            Assert.Contains("page: /View/DetailsPage.xaml?selectedItem=2", phone.Does("tap older"));
            Assert.Contains("page: /View/DetailsPage.xaml?selectedItem=1", phone.Does("tap newer"));
            Assert.Equal("page: /View/DetailsPage.xaml?selectedItem=0\nmessage: 发生一个错误，请重试!。\npage: /MainPage.xaml\n", phone.Does("tap newer"));
        }

        [Fact]
        public void MarkingAsImportantStoresTheMarkAndShowsTheTaskAgain()
        {
            Device phone = Phone.Start();

            // Marking reopens the details page of the same task, now showing 重要.
            string screen = phone.Does("pick OverdueList 1", "tap mark as important", "show");

            Assert.Equal("!", Phone.StoredTasks().Single(task => task.Id == 2).LineImportant);
            Assert.Contains("/View/DetailsPage.xaml?selectedItem=2\nRemindMeTo: [details] | notes\n尝试使用提醒我\n02/07/2012 02:14 PM\n重要\n", screen);
        }

        [Fact]
        public void DeleteAsksFirstAndDeletesOnlyOnOk()
        {
            // The first delete is cancelled and leaves all four tasks; the second is confirmed.
            Device phone = Phone.Start("cancel\nok\n");
            phone.Does("pick OverdueList 1");

            Assert.Contains("message: 删除文件: 你确定要删除吗?", phone.Does("tap delete"));
            Assert.Equal(4, Phone.StoredTasks().Count);
            Assert.Contains("page: /MainPage.xaml", phone.Does("tap delete"));
            Assert.DoesNotContain(Phone.StoredTasks(), task => task.Id == 2);
        }

        [Fact]
        public void SearchOpensTheOneMatchAndOtherwiseSaysWhy()
        {
            // Answers in order: "用" is in two titles, "zzz" is in none, an empty line makes the
            // search print only its prompt, and "应用" matches only task 3.
            Device phone = Phone.Start("用\nzzz\n\n应用\n");

            Assert.Contains("More than one Tasks was found.", phone.Does("tap search"));
            Assert.Contains("No Tasks where found.", phone.Does("tap search"));
            Assert.Equal("prompt: 通过标题搜索一个特定的任务\n", phone.Does("tap search"));
            Assert.Contains("page: /View/DetailsPage.xaml?selectedItem=3", phone.Does("tap search"));
        }
    }
}
