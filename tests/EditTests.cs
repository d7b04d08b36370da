/*
 * Exercises the edit page: filling it from a stored task, saving or cancelling changes, and its
 * behaviour when the task's tag was deleted or the culture reads dates day first. Results are
 * checked on screen and by reading the task back from the database with Stored.
 */
using System;
using System.Globalization;
using System.Linq;
using Microsoft.Phone.Emulator;
using ToDoList.Model;
using Xunit;

namespace ToDoList.Tests
{
    public class EditTests
    {
        /// <summary>
        /// Reads the task straight from the database file; Single throws when the id is missing,
        /// which fails the test.
        /// </summary>
        static Tasks Stored(int id)
        {
            return Phone.StoredTasks().Single(task => task.Id == id);
        }

        [Fact]
        public void EditFillsThePageFromTheTaskAndSavesTitleNotesDateAndPriority()
        {
            Device phone = Phone.Start();

            string screen = phone.Does("pick OverdueList 1", "tap edit", "show");
            Assert.Contains("textBoxUserInput: [尝试使用提醒我]\ntoggle: Due date (on) On\n", screen);
            // The tag picker marks its selection with ">", and index 3 is 待办 in the seeded tag
            // order.
            Assert.Contains("> 3. 待办\n", screen);

            screen = phone.Does("type textBoxUserInput Renamed", "type txtArea New notes", "set datePicker 2027-03-05", "set dateTime 14:37", "tap Important", "tap save");
            Assert.Contains("message: 任务已添加\npage: /ToDoList;component/MainPage.xaml", screen);
            Tasks edited = Stored(2);
            // The saved date has the form "03/05/2027 2:37 PM" with an unpadded hour, and the tag
            // stays as it was.
            Assert.Equal(new object[] { "Renamed", "New notes", "03/05/2027 2:37 PM", true, "!", "待办" },
                new object[] { edited.Title, edited.Details, edited.Date, edited.hasDate, edited.LineImportant, edited.Tag });
            Assert.Contains("LaterList:\n  0. Renamed\n", phone.Does("show"));
        }

        [Fact]
        public void ChoosingNormalClearsTheImportantMark()
        {
            Phone.Start().Does("pick OverdueList 0", "tap edit", "tap Normal", "tap save");

            Assert.Null(Stored(1).LineImportant);
        }

        [Fact]
        public void InADayFirstCultureEditedDatesAreReadBackAndUnreadableOnesAreLeftOutOfTheLists()
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            // en-GB reads dates day first, so the month-first "12/20/2030 6:30 PM" stored below
            // cannot be read back.
            CultureInfo.CurrentCulture = new CultureInfo("en-GB");
            try
            {
                Device phone = Phone.Start();
                Phone.Store(new Tasks { Title = "US date", hasDate = true, Date = "12/20/2030 6:30 PM" });
                // After a refresh the task with the unreadable date still appears in pivot 1's
                // list.
                Assert.Contains("MainListBox:\n  0. 尝试使用提醒我\n  1. US date\n", phone.Does("tap refresh", "pick TaskManager 1", "show"));

                phone.Does("pick TaskManager 0", "pick OverdueList 1", "tap edit", "set datePicker 2030-03-20", "tap save");
                // The edited task gets March 20 2030 in a form en-GB reads back, so it lands in
                // LaterList, while the unreadable December date stays out of it.
                Assert.Contains("LaterList:\n  0. 尝试使用提醒我\naddBtnImage", phone.Does("show"));
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void SwitchingTheDueDateOffStoresNoDate()
        {
            Phone.Start().Does("pick OverdueList 2", "tap edit", "tap toggle", "tap save");

            Assert.False(Stored(3).hasDate);
        }

        [Fact]
        public void EditKeepsTheTasksTagAfterAnotherTagIsDeleted()
        {
            Device phone = Phone.Start();
            // Deletes the tag at index 1, 个人, then returns to the first pivot.
            phone.Does("pick TaskManager 3", "pick TagListBox 1", "tap delete", "pick TaskManager 0");

            // Task 1's tag 工作 moves from index 2 to index 1 once 个人 is gone, and the picker still
            // selects it.
            Assert.Contains("> 1. 工作\n", phone.Does("pick OverdueList 0", "tap edit", "show"));
            phone.Does("tap save");

            Assert.Equal("工作", Stored(1).Tag);
        }

        [Fact]
        public void EditReturnsToTheMainPageWhenTheTasksTagWasDeleted()
        {
            Device phone = Phone.Start();
            phone.Does("pick TaskManager 3", "pick TagListBox 1", "tap delete", "pick TaskManager 0");

            // Task 3 carries the deleted tag 个人, so opening its edit page sends the phone straight
            // back to the main page and leaves the stored tag alone.
            string screen = phone.Does("pick OverdueList 2", "tap edit");
            Assert.EndsWith("page: /View/Edit.xaml\npage: /MainPage.xaml\n", screen);
            Assert.Equal("个人", Stored(3).Tag);
        }

        [Fact]
        public void CancellingAnEditStoresNothing()
        {
            Phone.Start().Does("pick OverdueList 0", "tap edit", "type textBoxUserInput Changed", "tap toggle", "tap cancel");

            Tasks task = Stored(1);
            // The stored task keeps its seeded title, due-date flag and date despite the typed
            // title and the switched toggle.
            Assert.Equal(new object[] { "任务管理器很棒", true, "01/07/2013 03:14 PM" }, new object[] { task.Title, task.hasDate, task.Date });
        }
    }
}
