using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using Microsoft.Phone.Emulator;
using ToDoList.Model;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ToDoList.Tests
{
    /// <summary>
    /// Starts the app as the example does, on a new phone whose isolated store is emptied first
    /// unless kept; the answers are the input lines that message boxes and prompts read.
    /// </summary>
    static class Phone
    {
        public static readonly StringWriter Screen = new StringWriter();

        public static Device Start(string answers = "", bool keepStore = false)
        {
            if (!keepStore)
                using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                    store.Remove();
            Screen.GetStringBuilder().Clear();
            var app = new App();
            app.RootFrame.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
            return new Device(app.RootFrame, () => new ScheduledTaskAgent.ScheduledAgent(), new StringReader(answers), Screen);
        }

        // Runs the gestures and returns what they printed.
        public static string Does(this Device phone, params string[] gestures)
        {
            Screen.GetStringBuilder().Clear();
            foreach (string gesture in gestures)
                phone.Do(gesture);
            return Screen.ToString();
        }

        public static List<Tasks> StoredTasks()
        {
            using (var database = new TablesDataContext("Data Source = 'isostore:/TaskManager.sdf';"))
                return database.Task.ToList();
        }

        public static List<string> StoredTags()
        {
            using (var database = new TablesDataContext("Data Source = 'isostore:/TaskManager.sdf';"))
                return database.Tags.Select(tag => tag.Name).ToList();
        }

        public static void Store(Tasks task)
        {
            using (var database = new TablesDataContext("Data Source = 'isostore:/TaskManager.sdf';"))
            {
                database.Task.InsertOnSubmit(task);
                database.SubmitChanges();
            }
        }
    }
}
