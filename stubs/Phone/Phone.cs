// Stand-in for Microsoft.Phone (pivot, web browser, application bar, tiles, tasks, scheduler),
// the phone toolkit's controls, Coding4Fun's InputPrompt, the ad control and Silverlight's
// IsolatedStorageSettings, as the phone app uses them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Text.Json;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Navigation;
using Microsoft.Phone.Controls.Primitives;
using Microsoft.Phone.Emulator;

namespace Microsoft.Phone.Controls
{
    public class Pivot : Selector
    {
        public Pivot()
        {
            selectedIndex = 0;
        }

        // Only the selected item is on the screen.
        internal override IEnumerable<FrameworkElement> ShownChildren
        {
            get { return LogicalChildren.Skip(SelectedIndex).Take(1); }
        }

        internal override string Describe()
        {
            return string.Join(" | ", Items.OfType<PivotItem>().Select((item, index) => index == SelectedIndex ? "[" + item.Header + "]" : item.Header));
        }
    }

    public class PivotItem : ContentControl
    {
        public object Header { get; set; }
    }

    /// <summary>
    /// Starts off; a tap toggles it, then raises Click.
    /// </summary>
    public class ToggleSwitch : ContentControl
    {
        public ToggleSwitch()
        {
            IsChecked = false;
        }

        public bool? IsChecked { get; set; }
        public object Header { get; set; }
        public event EventHandler<RoutedEventArgs> Click;

        internal void Toggle()
        {
            IsChecked = IsChecked != true;
            if (Click != null)
                Click(this, new RoutedEventArgs());
        }

        internal override string Describe()
        {
            return Header + " (" + (IsChecked == true ? "on" : "off") + ")" + (Content == null ? "" : " " + Content);
        }
    }

    public class DatePicker : DateTimePickerBase
    {
        internal override string Describe()
        {
            return Value == null ? "" : Value.Value.ToString("yyyy-MM-dd");
        }
    }

    public class TimePicker : DateTimePickerBase
    {
        internal override string Describe()
        {
            return Value == null ? "" : Value.Value.ToString("HH:mm");
        }
    }

    /// <summary>
    /// Selects its first item when given items; the container of an item is a ListPickerItem.
    /// </summary>
    public class ListPicker : Selector
    {
        public ItemContainerGenerator ItemContainerGenerator
        {
            get { return new ItemContainerGenerator(item => new ListPickerItem { DataContext = item }); }
        }

        internal override void OnItemsSourceChanged()
        {
            selectedIndex = ItemList.Any() ? 0 : -1;
        }
    }

    public class ListPickerItem : ContentControl
    {
    }

    /// <summary>
    /// Fetches nothing: Navigate sets Source and raises LoadCompleted.
    /// </summary>
    public class WebBrowser : Control
    {
        internal Uri Source { get; private set; }
        public event EventHandler<NavigationEventArgs> LoadCompleted;

        public void Navigate(Uri uri)
        {
            Source = uri;
            if (LoadCompleted != null)
                LoadCompleted(this, new NavigationEventArgs());
        }

        internal override string Describe()
        {
            return Source == null ? null : "browser at " + Source;
        }
    }
}

namespace Microsoft.Phone.Controls.Primitives
{
    /// <summary>
    /// The Value of a date or time picker starts at the current time.
    /// </summary>
    public class DateTimePickerBase : Control
    {
        public DateTimePickerBase()
        {
            Value = DateTime.Now;
        }

        public DateTime? Value { get; set; }
    }
}

namespace Microsoft.Phone.Shell
{
    public class ApplicationBar
    {
        public ApplicationBar()
        {
            IsVisible = true;
            Buttons = new List<object>();
            MenuItems = new List<object>();
        }

        public bool IsVisible { get; set; }
        public IList Buttons { get; private set; }
        public IList MenuItems { get; private set; }
    }

    public class ApplicationBarMenuItem
    {
        public string Text { get; set; }
        public event EventHandler Click;

        internal void OnClick()
        {
            if (Click != null)
                Click(this, EventArgs.Empty);
        }
    }

    public class ApplicationBarIconButton : ApplicationBarMenuItem
    {
    }

    public class ShellTileData
    {
        public string Title { get; set; }
    }

    public class StandardTileData : ShellTileData
    {
        public Uri BackgroundImage { get; set; }
        public int? Count { get; set; }
        public string BackTitle { get; set; }
        public string BackContent { get; set; }
        public Uri BackBackgroundImage { get; set; }
    }

    /// <summary>
    /// The pinned tiles, the app's own first; they last as long as the Device.
    /// </summary>
    public class ShellTile
    {
        internal static List<ShellTile> Tiles;
        internal readonly StandardTileData Data = new StandardTileData();

        public static IEnumerable<ShellTile> ActiveTiles
        {
            get { return Tiles; }
        }

        public Uri NavigationUri { get; private set; }

        internal ShellTile(Uri navigationUri)
        {
            NavigationUri = navigationUri;
        }

        public static void Create(Uri navigationUri, ShellTileData initialData)
        {
            if (Tiles.Any(tile => tile.NavigationUri == navigationUri))
                throw new InvalidOperationException("Tiles can only be created once for each unique URI.");
            var created = new ShellTile(navigationUri);
            created.Update(initialData);
            Tiles.Add(created);
        }

        // What the data leaves null stays as it was.
        public void Update(ShellTileData data)
        {
            foreach (var property in data.GetType().GetProperties())
                if (property.GetValue(data) != null)
                    property.SetValue(Data, property.GetValue(data));
        }

        public void Delete()
        {
            Tiles.Remove(this);
        }
    }
}

namespace Microsoft.Phone.Tasks
{
    public class WebBrowserTask
    {
        public string URL { get; set; }

        public void Show()
        {
            Device.Current.Print("browser: " + URL);
        }
    }
}

namespace Microsoft.Phone.Scheduler
{
    public abstract class ScheduledTask
    {
        protected ScheduledTask(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
        public string Description { get; set; }
    }

    public class PeriodicTask : ScheduledTask
    {
        public PeriodicTask(string name)
            : base(name)
        {
        }
    }

    /// <summary>
    /// Keeps the tasks that the app adds, as long as the Device.
    /// </summary>
    public static class ScheduledActionService
    {
        internal static readonly List<ScheduledTask> Tasks = new List<ScheduledTask>();

        public static void Add(ScheduledTask action)
        {
            if (Find(action.Name) != null)
                throw new InvalidOperationException("A task named " + action.Name + " exists already.");
            Tasks.Add(action);
        }

        public static ScheduledTask Find(string name)
        {
            return Tasks.FirstOrDefault(task => task.Name == name);
        }
    }

    public class ScheduledTaskAgent
    {
        string ended;

        protected virtual void OnInvoke(ScheduledTask task)
        {
        }

        protected void NotifyComplete()
        {
            ended = "NotifyComplete";
        }

        protected void Abort()
        {
            ended = "Abort";
        }

        // How the run ended: NotifyComplete, Abort, or null when it called neither.
        internal string Invoke(ScheduledTask task)
        {
            OnInvoke(task);
            return ended;
        }
    }
}

namespace Microsoft.Advertising.Mobile.UI
{
    /// <summary>
    /// Shows nothing and fetches nothing.
    /// </summary>
    public class AdControl : Control
    {
        public string ApplicationId { get; set; }
        public string AdUnitId { get; set; }
    }
}

namespace Coding4Fun.Phone.Controls
{
    // How a pop-up ended; the app reads only the Result.
    public enum PopUpResult
    {
    }

    public class PopUpEventArgs<T, TPopUpResult> : EventArgs
    {
        public T Result { get; internal set; }
    }

    /// <summary>
    /// Prints its title and reads the next input line as the text entered; an empty line
    /// dismisses it, with a null Result.
    /// </summary>
    public class InputPrompt
    {
        public string Title { get; set; }
        public event EventHandler<PopUpEventArgs<string, PopUpResult>> Completed;

        public void Show()
        {
            Device.Current.Print("prompt: " + Title);
            string text = Device.Current.Ask();
            if (Completed != null)
                Completed(this, new PopUpEventArgs<string, PopUpResult> { Result = string.IsNullOrEmpty(text) ? null : text });
        }
    }
}

namespace System.IO.IsolatedStorage
{
    /// <summary>
    /// The app's settings: a dictionary kept in one file of the app's isolated store, read on
    /// each ApplicationSettings and written on each change, so settings outlive the process.
    /// </summary>
    public sealed class IsolatedStorageSettings
    {
        const string FileName = "__ApplicationSettings";
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        IsolatedStorageSettings()
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                if (store.FileExists(FileName))
                    using (Stream stream = store.OpenFile(FileName, FileMode.Open))
                        values = JsonSerializer.Deserialize<Dictionary<string, object>>(stream);
        }

        public static IsolatedStorageSettings ApplicationSettings
        {
            get { return new IsolatedStorageSettings(); }
        }

        public bool Contains(string key)
        {
            return values.ContainsKey(key);
        }

        public object this[string key]
        {
            get { return values[key]; }
            set
            {
                values[key] = value;
                using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                using (Stream stream = store.OpenFile(FileName, FileMode.Create))
                    JsonSerializer.Serialize(stream, values);
            }
        }
    }
}
