/*
 * Edits one stored task. The constructor loads the tag list and the task whose Id is in the
 * "taskId" setting into the form, and the save button writes the form back to that task. The two
 * share DetailId, which the constructor sets and the save handler uses to find the row again. Each
 * database access opens its own context on the same file and disposes it afterwards. The date
 * toggle enables or disables both the date and time pickers, both at load and on click.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;
using System.IO.IsolatedStorage;
using System.Data.Linq;
using System.Data.Linq.Mapping;
using ToDoList.Model;

namespace ToDoList.View
{
    public partial class Edit : PhoneApplicationPage
    {
        /// <summary>
        /// Parsed from the setting and used only to find the task to load.
        /// </summary>
        private int index;
        /// <summary>
        /// Stays 0 when loading fails, and the save handler looks the task up by it.
        /// </summary>
        int DetailId;
        /// <summary>
        /// Loads the tag list for the picker, then the task named by the "taskId" setting; any
        /// failure, including a missing setting key or no matching task, sends the user back to the
        /// main page once this page is shown, since NavigationService is not set while it is built.
        /// </summary>
        public Edit()
        {
            InitializeComponent();
            // Declared outside the using block, so FindIndex below searches the same list the
            // picker shows.
            List<Tags> TagList=new List<Tags>();
            using (TablesDataContext context= new TablesDataContext("Data Source = 'isostore:/TaskManager.sdf';"))
            {
                TagList = context.Tags.ToList();
                listPicker.ItemsSource = TagList;
            }
            try
            {
                IsolatedStorageSettings userSettings = IsolatedStorageSettings.ApplicationSettings;
                // A value that does not parse as an integer goes to the else branch, not the
                // catch.
                if (int.TryParse(userSettings["taskId"].ToString(), out index))
                {
                    using (var context = new TablesDataContext("Data Source = 'isostore:/TaskManager.sdf';"))
                    {
                        var TaskToList = context.Task.First(ee => ee.Id == index);
                        // The task is bound as DataContext, so the form's bound fields show its
                        // values.
                        this.DataContext = TaskToList;
                        DetailId = TaskToList.Id;
                        // hasDate sets the toggle, which in turn decides whether the pickers
                        // accept input.
                        toggle.IsChecked = TaskToList.hasDate;
                        if (toggle.IsChecked != null && (bool)toggle.IsChecked)
                        {
                            datePicker.IsEnabled = true;
                            dateTime.IsEnabled = true;
                            toggle.Content = "On";
                        }
                        else
                        {
                            datePicker.IsEnabled = false;
                            dateTime.IsEnabled = false;
                            toggle.Content = "Off";
                        }
                        // Only the exact text "!" counts as important, and any other value leaves
                        // the box as it is.
                        if (TaskToList.LineImportant == "!")
                        {
                            isImportant.IsChecked = true;
                        }
                        // Matched by name, since the task stores its tag's name rather than its
                        // Id.
                        var onetag = context.Tags.First(e => e.Name == TaskToList.Tag);
                        // Selects the picker's item whose Id is the tag's.
                        listPicker.SelectedIndex = TagList.FindIndex(t => t.Id == onetag.Id);
                    }
                }
                else
                {
                    Deployment.Current.Dispatcher.BeginInvoke(() => NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative)));
                }
            }
            catch (Exception)
            {
                Deployment.Current.Dispatcher.BeginInvoke(() => NavigationService.Navigate(new Uri("/MainPage.xaml", UriKind.Relative)));
            }
        }

        /// <summary>
        /// Follows the same rule as the constructor, where a null IsChecked counts as off.
        /// </summary>
        private void toggleClick(object sender, RoutedEventArgs e)
        {
            if (toggle.IsChecked != null && (bool)toggle.IsChecked)
            {
                datePicker.IsEnabled = true;
                dateTime.IsEnabled = true;
                toggle.Content = "On";
            }
            else
            {
                datePicker.IsEnabled = false;
                dateTime.IsEnabled = false;
                toggle.Content = "Off";
            }
        }

        /// <summary>
        /// Loads the task again by DetailId in a new context, copies the form onto it and submits;
        /// if no task has that Id, First throws and nothing is saved.
        /// </summary>
        private void ButtoneEdit_Click(object sender, EventArgs e)
        {
            using (var context = new TablesDataContext("Data Source = 'isostore:/TaskManager.sdf';"))
            {
                Tasks TaskToList = context.Task.First(ee => ee.Id == DetailId);
                // A null IsChecked takes the else branch here, so a date is stored in that case.
                if (toggle.IsChecked != null && !(bool)toggle.IsChecked)
                {
                    TaskToList.hasDate = false;
                }
                else
                {
                    TaskToList.hasDate = true;
                    // An empty picker leaves the default DateTime, so a missing time becomes 0:00
                    // and a missing date becomes 1/1/0001.
                    DateTime Time = new DateTime();
                    if (dateTime.Value != null) Time = (DateTime)dateTime.Value;
                    DateTime Date = new DateTime();
                    if (datePicker.Value != null) Date = ((DateTime)datePicker.Value).Date;
                    // Joins the picked day with the picked hour and minute and drops the seconds:
                    // 5 March 2013 and 14:37:52 give 14:37:00 on that day.
                    DateTime dueDate = new DateTime(Date.Year, Date.Month, Date.Day, Time.Hour, Time.Minute, 0);
                    // Stored as text in the culture's short date and a 12-hour time, as AddToDo
                    // stores it, so that DateTime.Parse reads it back: e.g. "3/5/2013 2:37 PM" in
                    // en-US, "05/03/2013 2:37 pm" in en-GB.
                    TaskToList.Date = dueDate.ToString("d") + " " + dueDate.ToString("h:mm tt");
                }

                TaskToList.Title = textBoxUserInput.Text;
                TaskToList.Details = txtArea.Text;
                // The tag is read from the selected item's container, and if no container exists
                // the task keeps its old tag.
                ListPickerItem itm = (this.listPicker.ItemContainerGenerator.ContainerFromItem(this.listPicker.SelectedItem) as ListPickerItem);
                if (itm != null)
                {
                    Tags tag = itm.DataContext as Tags;
                    TaskToList.Tag = tag.Name;
                }

                // Important sets the mark; Normal clears it, as AddToDo leaves it unset.
                if (isImportant.IsChecked != null && (bool)isImportant.IsChecked)
                {
                    TaskToList.LineImportant = "!";
                }
                else TaskToList.LineImportant = null;
                // Writes the tracked changes, and the page navigates only after this returns.
                context.SubmitChanges();
                MessageBox.Show("任务已添加");
                NavigationService.Navigate(new Uri("/ToDoList;component/MainPage.xaml", UriKind.Relative));
            }
        }

        private void ButtonCancel_Click(object sender, EventArgs e)
        {
            // Leaves without saving, so any changes made in the form are lost.
            NavigationService.Navigate(new Uri("/ToDoList;component/MainPage.xaml", UriKind.RelativeOrAbsolute));
        }
    }
}
