/*
 * Runs the app's main task page. Construction makes sure the local database file exists, seeding
 * sample tasks and tags on first run. It then binds lists that split tasks by importance marker
 * and by due day, and can pop up a summary of past-due tasks. Back press and refresh rerun the
 * same loading routine, so each list is rebuilt from a fresh query every time. Choosing a task in
 * any list, or finding exactly one by title search, opens the details page with the task Id in the
 * query string; other bar buttons navigate, pin a tile, or delete the selected tag.
 */
using Microsoft.Phone.Controls;
using System;
using System.Linq;
using System.Windows;
using Microsoft.Phone.Shell;
using ToDoList.Resources;
using ToDoList.Model;
using ToDoList.Push;
using System.Windows.Navigation;
using System.Data.Linq;
using System.Windows.Threading;
using Coding4Fun.Phone.Controls;
using Microsoft.Advertising.Mobile.UI;
using System.Windows.Controls;
using System.ComponentModel;
using System.IO.IsolatedStorage;

namespace ToDoList
{
    public partial class MainPage : PhoneApplicationPage
    {

        /// <summary>
        /// Read for the "toggleAlert" flag; the value is compared through ToString, so a stored
        /// bool true matches the text "True".
        /// </summary>
        IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;
        /// <summary>
        /// Long-lived context used by the constructor's alert query and by title search. loading()
        /// and tag deletion open their own short-lived contexts on the same file instead.
        /// </summary>
        public TablesDataContext context = new TablesDataContext("Data Source = 'isostore:/TaskManager.sdf';");
      
        public MainPage()
        {
            InitializeComponent();
            // Back presses are routed to OnBackKeyPress, which rebuilds the page instead of
            // leaving it stale.
            BackKeyPress += new EventHandler<CancelEventArgs>(OnBackKeyPress);
           
            // Must run before the query below, because loading() creates and seeds the database
            // when it is missing.
            loading();
            if(settings.Contains("toggleAlert") && settings["toggleAlert"].ToString()=="True")
            {
                string expiredTasks="";
                // ToList pulls every task into memory, so the later DateTime.Parse runs in .NET
                // rather than being sent to the database query.
                var expiredData = (from e in context.Task select e).ToList();
                var datedTasks = from a in expiredData
                                 where a.hasDate == true
                                 select a;
                foreach (var item in datedTasks)
                {
                    try
                    {
                        // The stored text includes a time, but the comparison is against today's
                        // midnight. A task at 11 PM yesterday counts as expired, while one at
                        // 03:14 AM today does not. Text that fails to parse throws and lands in
                        // the empty catch, so that task is skipped.
                        if (DateTime.Parse(item.Date) < DateTime.Now.Date)
                            expiredTasks += "标题: " + item.Title + "\n 标签: " + item.Tag + "\n 日期: "
                                                + DateTime.Parse(item.Date).Date.Day + "/" + DateTime.Parse(item.Date).Date.Month + "/" + DateTime.Parse(item.Date).Date.Year+" \n \n";
                    }
                    catch(Exception) //if task doesn't have a valid Date 
                    {
                    }
                } 

                // The box appears whenever the setting is on, and its text is whatever was
                // concatenated above, one block per expired task.
                MessageBox.Show(expiredTasks, "任务过期", MessageBoxButton.OK); 
            }
        }

        /*   
           This function loads everything that is on the DB.
       */
        private void loading()
        {
            // Binds the page to the shared view model; the lists below set their own ItemsSource
            // directly.
            DataContext = App.ViewModel;
            // Each call adds a Loaded handler, but MainPage_Loaded only loads the view model while
            // IsDataLoaded is false.
            this.Loaded += new RoutedEventHandler(MainPage_Loaded);
            /* Advertisements */
            if (adControl.ApplicationId == null)
            {
                adControl.ApplicationId = "00000000-0000-0000-0000-000000000000";
                adControl.AdUnitId = "00000";
            }

            // A fresh context per call, disposed at the end of the block, so each reload reads
            // what other pages committed.
            using (TablesDataContext context = new TablesDataContext("Data Source = 'isostore:/TaskManager.sdf';"))
            {
                /* Create database if isn't there */
                if (!context.DatabaseExists())
                {
                    // Seeding only happens on first run; after that the existence check skips this
                    // whole block.
                    context.CreateDatabase();

                    // Explicit Ids 1 to 4 are set by hand. Tasks 1, 3 and 4 carry the "!" marker,
                    // so they land in OverDueListBox rather than MainListBox.
                    context.Task.InsertOnSubmit(new Tasks
                    {
                        Id = 1,
                        Title = "任务管理器很棒",
                        Details = "提醒我是一个简单而有效的应用程序, 它允许你每天创建提醒. 这些提醒可每日,每月,月底以及每年重复. 你只需两个步骤就可以创建一个快速提醒. 最佳解决方案记住了所有突发问题. 此外, 实时瓷砖可以让你看到提醒的数量.",
                        Tag = "工作",
                        Date = "01/07/2013 03:14 PM",
                        hasDate = true,
                        LineImportant = "!"
                    });
                    // No LineImportant here, so the value stays unset and the task goes to
                    // MainListBox, because the filter tests != "!".
                    context.Task.InsertOnSubmit(new Tasks
                    {
                        Id = 2,
                        Title = "尝试使用提醒我",
                        Details = "提醒我是一个简单而有效的应用程序, 它允许你每天创建提醒.  这些提醒可每日,每月,月底以及每年重复. 你只需两个步骤就可以创建一个快速提醒. 最佳解决方案记住了所有突发问题. 此外, 实时瓷砖可以让你看到提醒的数量.",
                        Tag = "待办",
                        Date = "02/07/2012 02:14 PM",
                        hasDate = true
                    });
                    context.Task.InsertOnSubmit(new Tasks
                    {
                        Id = 3,
                        Title = "这是一个强大的应用程序",
                        Details = "提醒我是一个简单而有效的应用程序, 它允许你每天创建提醒. 这些提醒可每日,每月,月底以及每年重复. 你只需两个步骤就可以创建一个快速提醒. 最佳解决方案记住了所有突发问题. 此外, 实时瓷砖可以让你看到提醒的数量.",
                        Tag = "个人",
                        Date = "03/07/2012 02:14 AM",
                        LineImportant = "!",
                        hasDate = true
                    });
                    context.Task.InsertOnSubmit(new Tasks
                    {
                        Id = 4,
                        Title = "正在工作",
                        Details = "提醒我是一个简单而有效的应用程序, 它允许你每天创建提醒. 这些提醒可每日,每月,月底以及每年重复. 你只需两个步骤就可以创建一个快速提醒. 最佳解决方案记住了所有突发问题. 此外, 实时瓷砖可以让你看到提醒的数量.",
                        Tag = "家庭",
                        LineImportant = "!",
                        Date = "08/07/2014 03:14 PM",
                        hasDate = true
                    });
                    // Tag rows get Ids 1 to 6; the seed tasks above refer to tags by their Name
                    // text, not by Id.
                    context.Tags.InsertOnSubmit(new Tags { Id = 1, Name = "无" });
                    context.Tags.InsertOnSubmit(new Tags { Id = 2, Name = "个人" });
                    context.Tags.InsertOnSubmit(new Tags { Id = 3, Name = "工作" });
                    context.Tags.InsertOnSubmit(new Tags { Id = 4, Name = "待办" });
                    context.Tags.InsertOnSubmit(new Tags { Id = 5, Name = "学习" });
                    context.Tags.InsertOnSubmit(new Tags { Id = 6, Name = "家庭" });

                    // Nothing is written until this call, so all ten seed inserts commit together.
                    context.SubmitChanges();

                }

                /* Re-Connect with LINQtoSQL */
                var itemsInDb = (from e in context.Task select e).ToList();
                // Both lists are materialized so the filters below run in memory, where TryParse
                // can be used.
                var tagsItems = (from e in context.Tags select e).ToList();
                /* Empty ItemsControl (ListBox) */
                MainListBox.ItemsSource = null;
                // Each list is cleared before it is handed the new query results.
                OverDueListBox.ItemsSource = null;
                OverdueList.ItemsSource = null;
                TodayList.ItemsSource = null;
                LaterList.ItemsSource = null;


                /* Re-Loading ItemsControl (ListBox)  */
                MainListBox.ItemsSource =
                    from e in itemsInDb
                    where e.LineImportant != "!"
                    orderby e.Id
                    select e;
                // The two importance lists partition the tasks: a task is in exactly one,
                // depending on whether LineImportant equals "!".
                OverDueListBox.ItemsSource =
                    from e in itemsInDb
                    where e.LineImportant == "!"
                    orderby e.Id
                    select e;
                // A task whose date doesn't parse in the phone's culture is left out of the three
                // lists below, as it is left out of the alert; each task's parsed date is in date.
                DateTime date = new DateTime();
                /* Items overdue */
                OverdueList.ItemsSource =
                    (from e in itemsInDb
                    where e.hasDate == true && DateTime.TryParse(e.Date, out date)
                    where date.Date < DateTime.Now.Date
                    select e).ToList();
                /* Items due today */
                TodayList.ItemsSource =
                    (from e in itemsInDb
                    where e.hasDate == true && DateTime.TryParse(e.Date, out date)
                    where date.Date >= DateTime.Now.Date
                    where date.Date < DateTime.Now.Date.AddDays(1)
                    select e).ToList();
                /* Items due later */
                LaterList.ItemsSource =
                    (from e in itemsInDb
                    where e.hasDate == true && DateTime.TryParse(e.Date, out date)
                    where date.Date >= DateTime.Now.Date.AddDays(1)
                    select e).ToList();
                // The tag list is bound from the same context as the tasks, so both reflect the
                // same moment.
                TagListBox.ItemsSource = tagsItems;
                

            }
        }

        // Handle the back button: clear the back stack and reload
        private void OnBackKeyPress(object sender, CancelEventArgs e)
        {
            // Clear all the back
            while (NavigationService.CanGoBack)
            {
                // Empties the navigation journal. Afterwards the page is rebuilt; e.Cancel is
                // never set, so the default back action still follows.
                NavigationService.RemoveBackEntry();
            }
            // Rebuild the page with the new info
            loading();

        }

        /*
         * ListBox events
         * 
         */
        /*  Changing the main list */
        private void MainListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // If selected index is -1 (no selection)
            if (MainListBox.SelectedIndex == -1)
                return;
            // Get the selected item
            Tasks _tasks = (Tasks)MainListBox.SelectedItem;
            // Resetting SelectedIndex at the end of this handler raises SelectionChanged again
            // with -1, which the first check returns on. The reset lets the same task be tapped
            // again.
            if (_tasks == null)
                return;

            // Navigate to the new page
            NavigationService.Navigate(new Uri("/View/DetailsPage.xaml?selectedItem=" + _tasks.Id, UriKind.Relative));

            // Reset selected index to -1 (no selection)
            MainListBox.SelectedIndex = -1;
        }
        /* Changing slides due later events */
        private void LaterList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // If selected index is -1 (no selection)
            if (LaterList.SelectedIndex == -1)
                return;
            // Get the selected item
            Tasks _tasks = (Tasks)LaterList.SelectedItem;
            // Same flow as MainListBox, for tasks due from tomorrow on; the Id in the query string
            // picks the task on the details page.
            if (_tasks == null)
                return;

            // Navigate to the new page
            NavigationService.Navigate(new Uri("/View/DetailsPage.xaml?selectedItem=" + _tasks.Id, UriKind.Relative));

            // Reset selected index to -1 (no selection)
            LaterList.SelectedIndex = -1;
        }
        /* Due by today events */
        private void TodayList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // If selected index is -1 (no selection)
            if (TodayList.SelectedIndex == -1)
                return;
            // Get the selected item
            Tasks _tasks = (Tasks)TodayList.SelectedItem;
            // Same flow, for tasks whose date falls on today.
            if (_tasks == null)
                return;

            // Navigate to the new page
            NavigationService.Navigate(new Uri("/View/DetailsPage.xaml?selectedItem=" + _tasks.Id, UriKind.Relative));

            // Reset selected index to -1 (no selection)
            TodayList.SelectedIndex = -1;
        }
        /* Overdue events */
        private void OverdueList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // If selected index is -1 (no selection)
            if (OverdueList.SelectedIndex == -1)
                return;
            // Get the selected item
            Tasks _tasks = (Tasks)OverdueList.SelectedItem;
            // Same flow, for dated tasks before today.
            if (_tasks == null)
                return;

            // Navigate to the new page
            NavigationService.Navigate(new Uri("/View/DetailsPage.xaml?selectedItem=" + _tasks.Id, UriKind.Relative));

            // Reset selected index to -1 (no selection)
            OverdueList.SelectedIndex = -1;
        }

        /* Overdue on all tasks event */
        private void OverDueListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // If selected index is -1 (no selection)
            if (OverDueListBox.SelectedIndex == -1)
                return;
            // Get the selected item
            Tasks _tasks = (Tasks)OverDueListBox.SelectedItem;
            // Same flow, for tasks carrying the "!" marker.
            if (_tasks == null)
                return;

            // Navigate to the new page
            NavigationService.Navigate(new Uri("/View/DetailsPage.xaml?selectedItem=" + _tasks.Id, UriKind.Relative));

            // Reset selected index to -1 (no selection)
            OverDueListBox.SelectedIndex = -1;
        }



        /* Pivot control  events */
        private void Pivot_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The sender is the pivot itself, so SelectedIndex is the page now shown.
            Pivot pivot = (Pivot)sender;
            // Pages 0, 1 and 2 show the application bar; any later page hides it.
            switch (pivot.SelectedIndex)
            {
                case 0:
                    ApplicationBar.IsVisible = true;
                    break;
                case 1:
                    ApplicationBar.IsVisible = true;
                    break;
                case 2:
                    ApplicationBar.IsVisible = true;
                    break;
                default:
                    ApplicationBar.IsVisible = false;
                    break;
            }

        }

        /// <summary>
        /// Replaces every bar menu item with the two tag items. Clearing first means repeated calls
        /// never duplicate entries.
        /// </summary>
        public void ApplicationBarTagGeneration()
        {
            ApplicationBar.MenuItems.Clear();

            // Add tag menu item
            ApplicationBarMenuItem addTagMenu = new ApplicationBarMenuItem();
            addTagMenu.Text = "Add Tag";
            addTagMenu.Click += new EventHandler(ButtonAddT_Click);

            // Delete tag menu item
            ApplicationBarMenuItem deleteTagMenu = new ApplicationBarMenuItem();
            deleteTagMenu.Text = "Delete Tag";
            deleteTagMenu.Click += new EventHandler(ButtonDeleteT_Click);


            // Add buttons to the pages
            ApplicationBar.MenuItems.Add(addTagMenu);
            ApplicationBar.MenuItems.Add(deleteTagMenu);

            // Forces the bar visible even if the pivot handler hid it.
            ApplicationBar.IsVisible = true;
        }
        

        /* Load the view model data once the page is loaded */
        private void MainPage_Loaded(object sender, RoutedEventArgs e)
        {

            // The flag guard keeps repeated Loaded events from reloading the shared view model.
            if (!App.ViewModel.IsDataLoaded)
            {
                App.ViewModel.LoadData();
            }

        }
        /* About events */
        private void websiteBtn_Click(object sender, RoutedEventArgs e)
        {
            // Opens the external browser on a fixed address; the page itself stays in the back
            // stack.
            Microsoft.Phone.Tasks.WebBrowserTask wbt = new Microsoft.Phone.Tasks.WebBrowserTask();
            wbt.URL = "http://www.sample-developer.example";
            wbt.Show();
        }
        /* Application bar event */
        #region ApplicationBar events


        // Dropbox application bar event
        private void ButtonDropBox_Click(object sender, EventArgs e)
        {
            // Navigation targets use the component path of this assembly's pages.
            NavigationService.Navigate(new System.Uri("/ToDoList;component/View/DropBox.xaml", System.UriKind.RelativeOrAbsolute));
        }
        // New task application bar
        private void ButtonAdd_Click(object sender, EventArgs e)
        {
            NavigationService.Navigate(new System.Uri("/ToDoList;component/View/AddToDo.xaml", System.UriKind.RelativeOrAbsolute));
        }
        // Add Tags  application bar
        private void ButtonAddT_Click(object sender, EventArgs e)
        {
            NavigationService.Navigate(new System.Uri("/ToDoList;component/View/AddTag.xaml", System.UriKind.RelativeOrAbsolute));
        }
        // Settings application bar event
        private void ButtonSettings_Click(object sender, EventArgs e)
        {
            NavigationService.Navigate(new System.Uri("/ToDoList;component/View/Settings.xaml", System.UriKind.RelativeOrAbsolute));
        }

        /// Refresh application bar
        private void ButtonRefresh_Click(object sender, EventArgs e)
        {
            // Reruns the full database read and rebinding, the same as a back press but without
            // clearing the back stack.
            loading();
        }

        // Search application bar event
        private void ButtonSearch_Click(object sender, EventArgs e)
        {
            // The result arrives asynchronously in inputSearch_Completed, not on return from Show.
            InputPrompt inputSearch = new InputPrompt();
            inputSearch.Completed += new EventHandler<PopUpEventArgs<string, Coding4Fun.Phone.Controls.PopUpResult>>(inputSearch_Completed);
            inputSearch.Title = "通过标题搜索一个特定的任务";

            inputSearch.Show();

        }
        // Event after the input prompt is fullfilled.
        void inputSearch_Completed(object sender, PopUpEventArgs<string, Coding4Fun.Phone.Controls.PopUpResult> e)
        {
            // A null result skips the search entirely.
            if (e.Result != null)
            {
                // Getting the data based on the result
                var itemQuery = (from ee in context.Task
                                 where ((ee.Title).Contains(e.Result))
                                 select ee).ToList();

                // Contains on Title becomes a substring match, so the search must narrow to
                // exactly one task. No match shows this message; two or more show the next one.
                if ((itemQuery.Count == 0))
                {
                    MessageBox.Show("No Tasks where found. Please try again.");
                    return;
                }

                if ((itemQuery.Count > 1))
                {
                    MessageBox.Show("More than one Tasks was found. Please try again.");
                    return;
                }
                // Count is exactly 1 at this point, so First always returns the single match.
                NavigationService.Navigate(new Uri("/View/DetailsPage.xaml?selectedItem=" + itemQuery.First().Id, UriKind.Relative));

            }
        }
        // Reminder Count application bar
        private void ButtonReminderCount_Click(object sender, EventArgs e)
        {
            // Pinning happens only after OK; Cancel leaves tiles untouched.
            if (MessageBox.Show("设置一个瓷砖来统计活动的提醒?", "设置瓷砖", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                // Tile creation is handed to ShellTileHelpersUI.PinProjects.
                ShellTileHelpersUI shell = new ShellTileHelpersUI();
                shell.PinProjects();
            }
        }




        #endregion

        /* Tags events  */
        // Delete a tag
        private void ButtonDeleteT_Click(object sender, EventArgs e)
        {
            // Acts on the tag currently selected in TagListBox; with no selection nothing happens.
            Tags _tags = (Tags)TagListBox.SelectedItem;
            if (_tags != null)
            {
                // A separate context whose lookup, delete and re-read all happen before it is
                // disposed.
                using (TablesDataContext context = new TablesDataContext("Data Source = 'isostore:/TaskManager.sdf';"))
                {
                     // Delete the tag in LINQtoSQL
                    var query = context.Tags.Where(c => c.Id == _tags.Id).FirstOrDefault<Tags>();
                    // The deletion is queued here and written by SubmitChanges on the next line.
                    context.Tags.DeleteOnSubmit(query);
                    context.SubmitChanges();
                    // Re-reading after the submit means the deleted tag is gone from the rebound
                    // list.
                    var tagsItems = (from ax in context.Tags select ax).ToList();
                    // Cleared first, then given the fresh list of remaining tags.
                    TagListBox.ItemsSource = null;
                    TagListBox.ItemsSource = tagsItems;
                }
            }
        }



        /// <summary>
        /// Collapsing removes both the ad and its close image from layout, so the space they took
        /// is freed.
        /// </summary>
        private void adControlBtn_Click(object sender, RoutedEventArgs e)
        {
            adControl.Visibility = Visibility.Collapsed;
            addBtnImage.Visibility = Visibility.Collapsed;
        }

    }
 
}
