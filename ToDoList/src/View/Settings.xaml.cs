/*
 * Settings page with two switches, one for alerts and one for the live tile, stored in application
 * settings as the strings "True" and "False". The constructor sets each switch from its stored
 * value, and any missing or other value shows as off. Turning the tile switch on asks for
 * confirmation and then pins the counts tile; turning it off unpins it. A button opens the DropBox
 * page.
 */
using Microsoft.Phone.Controls;
using System;
using System.IO.IsolatedStorage;
using System.Windows;
using ToDoList.Push;
using TaskManager.Business;

namespace ToDoList.View
{
    public partial class Settings : PhoneApplicationPage
    {
        IsolatedStorageSettings settings = IsolatedStorageSettings.ApplicationSettings;
        public Settings()
        {
            InitializeComponent();
            // Values are compared through ToString, so a stored bool true also matches, because
            // its text is "True".
            if (settings.Contains("toggleAlert") && settings["toggleAlert"].ToString() == "True")
            {
                toggle.IsChecked = true;
            }
            else
            {
                toggle.IsChecked = false;
            }
            if (settings.Contains("togglePin") && settings["togglePin"].ToString() == "True")
            {
                togglePin.IsChecked = true;
            }
            else
            {
                togglePin.IsChecked = false;
            }
        }


        private void toggleAlertClick(object sender, RoutedEventArgs e)
        {
            // Click comes after the toggle, so a checked switch means on. The stored value must
            // stay the string "True", because the constructor matches that exact text.
            if (toggle.IsChecked.GetValueOrDefault() && toggle.IsChecked.HasValue)
            {
                toggle.Content = "On";
                settings["toggleAlert"] = "True";
            }
            else
            {
                toggle.Content = "Off";
                settings["toggleAlert"] = "False";
            }
        }

        private void togglePinClick(object sender, RoutedEventArgs e)
        {
            // A new helper is created on each click; it holds no state, since its pin methods work
            // on the fixed tile URI.
            ShellTileHelpersUI pinControl = new ShellTileHelpersUI();
            if (togglePin.IsChecked.GetValueOrDefault() && togglePin.IsChecked.HasValue)
            {
                togglePin.Content = "On";
                // If the user cancels, the switch goes back to off; no tile is pinned and
                // "togglePin" keeps its old value.
                if (MessageBox.Show("设置一个瓷砖来统计活动的提醒?", "设置瓷砖", MessageBoxButton.OKCancel) == MessageBoxResult.OK)
                {
                    // The tile is pinned before the setting is written, so an exception while
                    // pinning leaves "togglePin" unchanged.
                    pinControl.PinProjects();
                    settings["togglePin"] = "True";
                }
                else
                {
                    togglePin.IsChecked = false;
                    togglePin.Content = "Off";
                }
            }
            else
            {
                togglePin.Content = "Off";
                // Unpinning also saves UseTileUpdater as false; the scheduled agent itself is not
                // removed here.
                pinControl.unPinAllProjects();
                settings["togglePin"] = "False";
            }
        }

        private void button1_Click(object sender, RoutedEventArgs e)
        {
            NavigationService.Navigate(new Uri("/ToDoList;component/View/DropBox.xaml", UriKind.RelativeOrAbsolute));
        }
    }
}
