// Stand-in for Silverlight's System.Windows as the phone app uses it: elements with names,
// DataContext and one-way bindings, the application, the dispatcher and the message box. It
// draws nothing: the Device prints what a page shows.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Markup;
using System.Windows.Threading;
using Microsoft.Phone.Emulator;

namespace System.Windows
{
    public enum Visibility
    {
        Visible,
        Collapsed
    }

    public struct Size
    {
        public Size(double width, double height)
        {
        }
    }

    public struct Rect
    {
        public Rect(double x, double y, double width, double height)
        {
        }
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class RoutedEventArgs : EventArgs
    {
    }

    public class DependencyObject
    {
        readonly Dictionary<DependencyProperty, object> values = new Dictionary<DependencyProperty, object>();

        public object GetValue(DependencyProperty property)
        {
            object value;
            values.TryGetValue(property, out value);
            return value;
        }

        public void SetValue(DependencyProperty property, object value)
        {
            values[property] = value;
        }
    }

    public class DependencyProperty
    {
        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, object typeMetadata)
        {
            return new DependencyProperty();
        }
    }

    public class UIElement : DependencyObject
    {
        public Visibility Visibility { get; set; }

        // Layout is not computed: nothing is drawn.
        public void Measure(Size availableSize)
        {
        }

        public void Arrange(Rect finalRect)
        {
        }
    }

    public class FrameworkElement : UIElement
    {
        internal Dictionary<string, object> NameScope;
        internal readonly List<KeyValuePair<PropertyInfo, string>> Bindings = new List<KeyValuePair<PropertyInfo, string>>();
        object dataContext;

        public string Name { get; set; }
        internal FrameworkElement Parent { get; set; }
        public event RoutedEventHandler Loaded;

        /// <summary>
        /// Inherited from the parent unless set here; setting it refreshes the bindings below.
        /// </summary>
        public object DataContext
        {
            get { return dataContext ?? (Parent == null ? null : Parent.DataContext); }
            set
            {
                dataContext = value;
                UpdateBindings();
            }
        }

        public object FindName(string name)
        {
            object found = null;
            if (NameScope != null)
                NameScope.TryGetValue(name, out found);
            return found;
        }

        internal void UpdateBindings()
        {
            object source = DataContext;
            foreach (var binding in Bindings)
            {
                PropertyInfo path = source == null ? null : source.GetType().GetProperty(binding.Value);
                object value = path == null ? null : path.GetValue(source);
                if (value != null && binding.Key.PropertyType == typeof(string))
                    value = value.ToString();
                binding.Key.SetValue(this, value);
            }
            foreach (FrameworkElement child in LogicalChildren)
                child.UpdateBindings();
        }

        internal void RaiseLoaded()
        {
            if (Loaded != null)
                Loaded(this, new RoutedEventArgs());
        }

        internal virtual IEnumerable<FrameworkElement> LogicalChildren
        {
            get { return Enumerable.Empty<FrameworkElement>(); }
        }

        // The elements below this one that are on the screen when it is.
        internal virtual IEnumerable<FrameworkElement> ShownChildren
        {
            get { return LogicalChildren; }
        }

        // What the screen shows of the element; null when it shows no text.
        internal virtual string Describe()
        {
            return null;
        }
    }

    /// <summary>
    /// A collection that makes its owner the Parent of each element added to it.
    /// </summary>
    internal class ChildCollection<T> : Collection<T>
    {
        readonly FrameworkElement owner;

        internal ChildCollection(FrameworkElement owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, T item)
        {
            var element = item as FrameworkElement;
            if (element != null)
                element.Parent = owner;
            base.InsertItem(index, item);
        }
    }

    /// <summary>
    /// Keeps its markup; each LoadContent builds a new copy of it.
    /// </summary>
    public class DataTemplate
    {
        internal Func<FrameworkElement> LoadContent;
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
    }

    public class Application
    {
        public Application()
        {
            Current = this;
        }

        public static Application Current { get; private set; }

        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        public static void LoadComponent(object component, Uri resourceLocator)
        {
            XamlReader.Load(component, resourceLocator);
        }

        internal void RaiseUnhandledException()
        {
            if (UnhandledException != null)
                UnhandledException(this, new ApplicationUnhandledExceptionEventArgs());
        }
    }

    public class Deployment
    {
        static readonly Deployment current = new Deployment();
        readonly Dispatcher dispatcher = new Dispatcher();

        public static Deployment Current
        {
            get { return current; }
        }

        public Dispatcher Dispatcher
        {
            get { return dispatcher; }
        }
    }

    public enum MessageBoxButton
    {
        OK,
        OKCancel
    }

    public enum MessageBoxResult
    {
        None,
        OK,
        Cancel
    }

    /// <summary>
    /// Prints its caption and text; with OKCancel the next input line answers: ok, or anything
    /// else for cancel.
    /// </summary>
    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText)
        {
            return Show(messageBoxText, "", MessageBoxButton.OK);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            Device.Current.Print("message: " + (caption == "" ? "" : caption + ": ") + messageBoxText);
            if (button == MessageBoxButton.OK)
                return MessageBoxResult.OK;
            Device.Current.Print("ok or cancel?");
            return Device.Current.Ask() == "ok" ? MessageBoxResult.OK : MessageBoxResult.Cancel;
        }
    }
}

namespace System.Windows.Threading
{
    /// <summary>
    /// Queues what BeginInvoke is given; the Device runs the queue after each gesture.
    /// </summary>
    public class Dispatcher
    {
        readonly Queue<Action> queue = new Queue<Action>();

        public void BeginInvoke(Action action)
        {
            queue.Enqueue(action);
        }

        internal bool RunQueue()
        {
            bool ran = queue.Count > 0;
            while (queue.Count > 0)
                queue.Dequeue()();
            return ran;
        }
    }
}

namespace System.Windows.Resources
{
    /// <summary>
    /// A resource of the app's package, as XamlReader finds it.
    /// </summary>
    public class StreamResourceInfo
    {
        internal StreamResourceInfo(Stream stream)
        {
            Stream = stream;
        }

        public Stream Stream { get; private set; }
    }
}
