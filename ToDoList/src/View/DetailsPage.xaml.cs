/*
 * Shows one task, chosen by the selectedItem query value, and offers delete, edit, mark-important
 * and previous/next buttons. OnNavigatedTo loads the row, sets a display label and colour, binds
 * it and records its id in DetailId; the buttons then act on that id. A non-numeric id, or one
 * with no matching row, shows an error and returns to the main page. A missing id returns to the
 * main page without a message.
 */
using System;
using System.Linq;
using System.IO.IsolatedStorage;
using System.Windows;
using Microsoft.Phone.Controls;
using ToDoList.Model;
using System.Windows.Media;

namespace ToDoList
{
    public partial class DetailsPage : PhoneApplicationPage
    {
        /// <summary>
        /// Stays 0 if no task loads; the delete, important, newer and older buttons then do
        /// nothing.
        /// </summary>
        private int DetailId;
        private string selectedIndex = "";
        public DetailsPage()
        {
            InitializeComponent();

            // Ad ids are set here only when the markup left them null.
            if (adControl.ApplicationId == null)
            {
                adControl.ApplicationId = "YOUR_AD_APPLICATION_ID";
                adControl.AdUnitId = "YOUR_AD_UNIT_ID";
            }
        }

        protected override void OnNavigatedTo(System.Windows.Navigation.NavigationEventArgs e)
        {
            try
            {
                if (NavigationContext.QueryString.TryGetValue("selectedItem", out selectedIndex))
                {
                    int index = int.Parse(selectedIndex);
                    using (TablesDataContext database = new TablesDataContext("Data Source = 'isostore:/TaskManager.sdf';"))
                    {
                        // First throws when no task has this id, and the catch turns that into the
                        // error message.
                        var taskData = (from ee in database.Task where ee.Id == index select ee).First();

                        // The "!" mark is swapped for a display label before binding; nothing is
                        // submitted, so the stored mark stays "!".
                        if (taskData.LineImportant == "!")
                        {
                            var brush = new SolidColorBrush();
                            // Alpha 0x99 is 153 of 255, about 60% opaque, over a red colour.
                            brush.Color = Color.FromArgb(0x99, 0xFB, 0x00, 0x04);
                            taskData.LineImportant = "重要";
                            SideBar.Color = brush.Color;
                            SideBar1.Fill = brush;
                        }
                        else taskData.LineImportant = "普通";
                        // The object is bound after its context is disposed; bindings read fields
                        // that are already loaded.
                        DataContext = taskData;
                        DetailId = taskData.Id;
                    }
                }
                else NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
            }
            catch (Exception)
            {
                MessageBox.Show("发生一个错误，请重试!。");
                NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
            }
        }

        // Delete Button
        void ButtonDelete_Click(object sender, EventArgs e)
        {
            if (MessageBox.Show("你确定要删除吗?", "删除文件", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
            {
                if (DetailId != 0)// Check id if selected or Created
                {
                    using (TablesDataContext database = new TablesDataContext("Data Source = 'isostore:/TaskManager.sdf';"))
                    {
                        // The task is looked up again in a new context, because the displayed
                        // object belongs to a disposed one.
                        Tasks taskToDelete = database.Task.FirstOrDefault(c => c.Id == DetailId);
                        if (taskToDelete != null)
                        {
                            database.Task.DeleteOnSubmit(taskToDelete);
                            database.SubmitChanges();
                            NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
                        }
                        else
                            MessageBox.Show("发生一个错误，请重试!。");
                    }
                }
            }
        }

        // Edit Button
        void ButtonEdit_Click(object sender, EventArgs e)
        {
            // The edit page gets the id through application settings, not the query string; this
            // button does not check for 0.
            IsolatedStorageSettings.ApplicationSettings["taskId"] = DetailId.ToString();

            NavigationService.Navigate(new Uri("/View/Edit.xaml", UriKind.RelativeOrAbsolute));
        }


        // Mark as Important Button
        void ButtonImportant_Click(object sender, EventArgs e)
        {
            if (DetailId != 0)
            {
                using (TablesDataContext database = new TablesDataContext("Data Source = 'isostore:/TaskManager.sdf';"))
                {
                    var taskToMarkAsImportant = database.Task.FirstOrDefault(c => c.Id == DetailId);
                    if (taskToMarkAsImportant != null)
                    {
                        taskToMarkAsImportant.LineImportant = "!";
                        database.SubmitChanges();
                    }
                    else
                    {
                        MessageBox.Show("发生一个错误，请重试!。");
                    }
                }
                // The only navigation: the task is shown again, with its new mark.
                NavigationService.Navigate(new Uri("/View/DetailsPage.xaml?selectedItem=" + DetailId, UriKind.Relative));
            }
        }

        // Newer Button
        void ButtonNewer_Click(object sender, EventArgs e)
        {
            if (DetailId != 0)
            {
                // Newer means the id one lower, so task 7 goes to 6; if that id has no row, the
                // loaded page shows the error.
                NavigationService.Navigate(new Uri("/View/DetailsPage.xaml?selectedItem=" + (DetailId - 1), UriKind.Relative));
            }
        }

        // Older Button
        void ButtonOlder_Click(object sender, EventArgs e)
        {
            if (DetailId != 0)
            {
                // Older means the id one higher; gaps left by deleted tasks lead to the error on
                // the next page.
                NavigationService.Navigate(new Uri("/View/DetailsPage.xaml?selectedItem=" + (DetailId + 1), UriKind.Relative));
            }
        }

        private void adControlBtn_Click(object sender, RoutedEventArgs e)
        {
            // Hides the ad and its close image for this page instance only.
            adControl.Visibility = Visibility.Collapsed;
            addBtnImage.Visibility = Visibility.Collapsed;
        }
    }
}
