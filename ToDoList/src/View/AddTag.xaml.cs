/*
 * A page that saves a new tag named by the text box and then goes to MainPage; Cancel goes there
 * without saving.
 */
using System;
using Microsoft.Phone.Controls;
using ToDoList.Model;

namespace ToDoList.View
{
    public partial class AddTag : PhoneApplicationPage
    {
        public AddTag()
        {
            InitializeComponent();
        }

        // Save Button
        void ButtonCreate_Click(object sender, EventArgs e)
        {
            using (TablesDataContext database = new TablesDataContext("Data Source = 'isostore:/TaskManager.sdf';"))
            {
                // The name is stored as typed, with no check for empty or repeated names; the
                // database gives the Id.
                database.Tags.InsertOnSubmit(new Tags { Name = textBoxTag.Text });
                database.SubmitChanges();
                // Navigate adds a new MainPage entry, so the back key returns to this page.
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
