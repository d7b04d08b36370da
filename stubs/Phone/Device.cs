// Stand-in for the phone itself: gestures typed in, the screen as text out. It shows the frame's
// page, carries out navigations and the dispatcher's queue after each gesture, presses the back
// key, runs the app's scheduled agent and lists the pinned tiles. README.md lists the gestures.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Navigation;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Controls.Primitives;
using Microsoft.Phone.Scheduler;
using Microsoft.Phone.Shell;

namespace Microsoft.Phone.Emulator
{
    public class Device
    {
        readonly NavigationService navigation;
        readonly Func<ScheduledTaskAgent> agent;
        readonly TextReader input;
        readonly TextWriter output;
        bool closed;

        internal static Device Current { get; private set; }

        /// <summary>
        /// A new phone: no tile but the app's own, no scheduled task. The navigation that the
        /// frame was given is carried out at once.
        /// </summary>
        public Device(PhoneApplicationFrame frame, Func<ScheduledTaskAgent> agent, TextReader input, TextWriter output)
        {
            Current = this;
            navigation = frame.Service;
            this.agent = agent;
            this.input = input;
            this.output = output;
            ShellTile.Tiles = new List<ShellTile> { new ShellTile(new Uri("/", UriKind.Relative)) };
            ScheduledActionService.Tasks.Clear();
            Settle();
        }

        /// <summary>
        /// Reads gestures until quit, the end of the input, or the app is closed.
        /// </summary>
        public void Run()
        {
            string line;
            while (!closed && (line = input.ReadLine()) != null && line.Trim() != "quit")
                Do(line);
        }

        public void Do(string gesture)
        {
            gesture = gesture.Trim();
            int space = gesture.IndexOf(' ');
            string command = space < 0 ? gesture : gesture.Substring(0, space);
            string rest = space < 0 ? "" : gesture.Substring(space + 1).Trim();
            string[] nameAndValue = rest.Split(new[] { ' ' }, 2);
            try
            {
                switch (command)
                {
                    case "show": Show(); break;
                    case "tap": Tap(rest); break;
                    case "type":
                    case "pick":
                    case "set": Enter(command, nameAndValue[0], nameAndValue.Length > 1 ? nameAndValue[1] : ""); break;
                    case "back": Back(); break;
                    case "agent": RunAgent(); break;
                    case "tiles": ListTiles(); break;
                    case "": break;
                    default: Print("unknown gesture: " + gesture); break;
                }
                Settle();
            }
            catch (Exception)
            {
                // As on the phone, an exception that the app does not handle ends it.
                Application.Current.RaiseUnhandledException();
                throw;
            }
        }

        internal void Print(string line)
        {
            output.WriteLine(line);
        }

        // The next input line: the answer to a message box or prompt.
        internal string Ask()
        {
            return input.ReadLine();
        }

        void Settle()
        {
            // Queued dispatcher work and pending navigations run only here, between gestures,
            // until neither is left; running queued work can queue more or start a navigation,
            // hence the loop. On a phone they run as the UI thread frees up, with no such pause.
            while (Deployment.Current.Dispatcher.RunQueue() || navigation.Pending != null)
                if (navigation.Pending != null)
                    navigation.CarryOut();
        }

        void Show()
        {
            PhoneApplicationPage page = navigation.Page;
            Print(page.Source.OriginalString);
            foreach (string line in Lines(page))
                Print(line);
            ApplicationBar bar = page.ApplicationBar;
            if (bar == null || !bar.IsVisible)
                return;
            Print("app bar: " + string.Join(" ", bar.Buttons.Cast<ApplicationBarMenuItem>().Select(item => "[" + item.Text + "]")));
            if (bar.MenuItems.Count > 0)
                Print("menu: " + string.Join(" ", bar.MenuItems.Cast<ApplicationBarMenuItem>().Select(item => "[" + item.Text + "]")));
        }

        /// <summary>
        /// A line for each visible element that shows something, with its x:Name.
        /// </summary>
        internal static IEnumerable<string> Lines(FrameworkElement root)
        {
            foreach (FrameworkElement element in Tree(root, true))
            {
                string text = element.Describe();
                if (text == null)
                    continue;
                var control = element as Control;
                if (control != null && !control.IsEnabled)
                    text += " (disabled)";
                yield return (element.Name == null ? "" : element.Name + ":" + (text.StartsWith("\n") ? "" : " ")) + text;
            }
        }

        internal static IEnumerable<string> Texts(FrameworkElement root)
        {
            return Tree(root, true).Select(element => element.Describe()).Where(text => text != null);
        }

        // The element and those below it; with shown, only what is on the screen.
        internal static IEnumerable<FrameworkElement> Tree(FrameworkElement element, bool shown)
        {
            if (shown && element.Visibility == Visibility.Collapsed)
                return Enumerable.Empty<FrameworkElement>();
            var below = shown ? element.ShownChildren : element.LogicalChildren;
            return new[] { element }.Concat(below.SelectMany(child => Tree(child, shown)));
        }

        static string Label(FrameworkElement element)
        {
            var toggle = element as ToggleSwitch;
            return (toggle != null ? toggle.Header : ((ContentControl)element).Content) as string;
        }

        void Tap(string target)
        {
            PhoneApplicationPage page = navigation.Page;
            object found = Tree(page, true)
                .Where(element => element is Button || element is RadioButton || element is ToggleSwitch)
                .FirstOrDefault(element => element.Name == target || Label(element) == target);
            ApplicationBar bar = page.ApplicationBar;
            if (found == null && bar != null && bar.IsVisible)
                found = bar.Buttons.Cast<ApplicationBarMenuItem>().Concat(bar.MenuItems.Cast<ApplicationBarMenuItem>())
                    .FirstOrDefault(item => item.Text == target || page.FindName(target) == item);
            var control = found as Control;
            if (found == null)
                Print("nothing to tap named " + target);
            else if (control != null && !control.IsEnabled)
                Print(target + " is disabled");
            else if (found is Button)
                ((Button)found).OnClick();
            else if (found is ToggleSwitch)
                ((ToggleSwitch)found).Toggle();
            else if (found is RadioButton)
                ((RadioButton)found).IsChecked = true;
            else
                ((ApplicationBarMenuItem)found).OnClick();
        }

        void Enter(string command, string name, string value)
        {
            var control = Tree(navigation.Page, true).FirstOrDefault(element => element.Name == name) as Control;
            int index;
            DateTime time;
            if (control == null)
                Print("nothing named " + name);
            else if (!control.IsEnabled)
                Print(name + " is disabled");
            else if (command == "type" && control is TextBox)
                ((TextBox)control).Text = value;
            else if (command == "pick" && control is Selector && int.TryParse(value, out index) && index >= 0 && index < ((Selector)control).ItemList.Count())
                ((Selector)control).SelectedIndex = index;
            else if (command == "set" && control is DateTimePickerBase && DateTime.TryParse(value, out time))
                ((DateTimePickerBase)control).Value = time;
            else
                Print("cannot " + command + " " + name + " " + value);
        }

        void Back()
        {
            if (navigation.Page.BackKeyCancelled())
                return;
            if (navigation.CanGoBack)
                navigation.GoBack();
            else
            {
                closed = true;
                Print("app closed");
            }
        }

        void RunAgent()
        {
            ScheduledTask task = ScheduledActionService.Tasks.OfType<PeriodicTask>().FirstOrDefault();
            if (task == null)
            {
                Print("agent: no periodic task is registered");
                return;
            }
            // The agent runs only when this gesture asks, once per call; on a phone the system
            // runs a periodic task on its own schedule, roughly every thirty minutes.
            string ended = agent().Invoke(task);
            Print("agent: " + (ended ?? "ended with neither NotifyComplete nor Abort"));
        }

        void ListTiles()
        {
            foreach (ShellTile tile in ShellTile.ActiveTiles)
            {
                StandardTileData data = tile.Data;
                Print(tile.NavigationUri + " Title: " + data.Title + ", Count: " + data.Count + ", BackBackgroundImage: " + data.BackBackgroundImage + Image(data.BackBackgroundImage));
            }
        }

        // The text that an isolated storage image holds (see WriteableBitmap).
        static string Image(Uri uri)
        {
            if (uri == null || !uri.OriginalString.StartsWith("isostore:"))
                return "";
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            using (var reader = new StreamReader(store.OpenFile(uri.OriginalString.Substring("isostore:".Length), FileMode.Open)))
                return " (" + reader.ReadToEnd().Replace("\n", " ") + ")";
        }
    }
}
