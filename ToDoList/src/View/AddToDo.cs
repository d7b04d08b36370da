/*
 * Page for creating a task. The constructor fills the tag picker from the database, and a toggle
 * enables or disables the date and time pickers. The create button builds a Tasks row from the
 * form, inserts it and returns to the main page. Each database use opens its own context on the
 * isolated-storage file and disposes it when done.
 */
using System;
using System.Linq;
using System.Windows;
using Microsoft.Phone.Controls;
using ToDoList.Model;
using System.Collections.Generic;

namespace ToDoList
{
    public partial class AddToDo : PhoneApplicationPage
    {
        public AddToDo()
        {
            InitializeComponent();
            using (TablesDataContext database = new TablesDataContext("Data Source = 'isostore:/TaskManager.sdf';"))
            {
                // ToList runs the query while the context is open, so the picker holds loaded
                // objects after the context is disposed.
                listPicker.ItemsSource = (from ee in database.Tags select ee).ToList();

            }
        }

        private void toggleClick(object sender, RoutedEventArgs e)
        {
            // A null IsChecked gives false from GetValueOrDefault, so only a definite true enables
            // the pickers.
            if (toggle.IsChecked.GetValueOrDefault() && toggle.IsChecked.HasValue)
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
        

        // Save Button
        void ButtonCreate_Click(object sender, EventArgs e)
        {
            using (TablesDataContext database = new TablesDataContext("Data Source = 'isostore:/TaskManager.sdf';"))
            {

                Tasks taskToSave = new Tasks();

                // Only a definite false skips the date; a null IsChecked falls into the else
                // branch and reads the pickers.
                if (!toggle.IsChecked.GetValueOrDefault() && toggle.IsChecked.HasValue)
                {
                    taskToSave.hasDate = false;
                }
                else
                {
                    taskToSave.hasDate = true;
                    // These casts throw if a picker holds no value.
                    DateTime time = (DateTime)dateTime.Value;
                    DateTime date = ((DateTime)datePicker.Value).Date;
                    // Keeps the text before the first space of the date's string, then appends the
                    // time in 12-hour form, so 14:05 becomes "2:05 PM".
                    taskToSave.Date = date.ToString().Split(' ')[0] + " " + time.ToString("h:mm tt");

                }


                taskToSave.Title = textBoxUserInput.Text;
                taskToSave.Details = txtArea.Text;

                //listPicker
                var lpi = listPicker.ItemContainerGenerator.ContainerFromItem(listPicker.SelectedItem) as ListPickerItem;
                // With no container for the selected item, Tag stays unset.
                if (lpi != null)
                {
                    var li = lpi.DataContext as Tags;
                    taskToSave.Tag = li.Name;
                }

                if (isImportant.IsChecked.GetValueOrDefault() && isImportant.IsChecked.HasValue)
                {
                    // Importance is stored as the "!" mark that the details page checks; otherwise
                    // LineImportant stays unset.
                    taskToSave.LineImportant = "!";
                }

                 
                // Submit Change to Database
                database.Task.InsertOnSubmit(taskToSave);
                database.SubmitChanges();
                // Navigation comes after the submit, so a failing submit throws before the page is
                // left.
                NavigationService.Navigate(new Uri("/ToDoList;component/MainPage.xaml", UriKind.RelativeOrAbsolute));
            }
        }

        // Cancel Button
        void ButtonCancel_Click(object sender, EventArgs e)
        {
            NavigationService.Navigate(new Uri("/ToDoList;component/MainPage.xaml", UriKind.RelativeOrAbsolute));

        }
    }
}
