// Stand-in for Silverlight's controls, shapes, brushes and WriteableBitmap as the phone app uses
// them. Nothing is drawn: each control says in one line what it shows (Describe).
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Microsoft.Phone.Emulator;

namespace System.Windows.Controls
{
    public class Control : FrameworkElement
    {
        public Control()
        {
            IsEnabled = true;
        }

        public bool IsEnabled { get; set; }
        protected object DefaultStyleKey { get; set; }
    }

    public class ContentControl : Control
    {
        object content;

        public object Content
        {
            get { return content; }
            set
            {
                content = value;
                var element = value as FrameworkElement;
                if (element != null)
                    element.Parent = this;
            }
        }

        internal override IEnumerable<FrameworkElement> LogicalChildren
        {
            get { return Content is FrameworkElement ? new[] { (FrameworkElement)Content } : base.LogicalChildren; }
        }
    }

    public class UserControl : ContentControl
    {
    }

    public class ScrollViewer : ContentControl
    {
    }

    public class Panel : FrameworkElement
    {
        public Panel()
        {
            Children = new ChildCollection<UIElement>(this);
        }

        public Collection<UIElement> Children { get; private set; }

        internal override IEnumerable<FrameworkElement> LogicalChildren
        {
            get { return Children.OfType<FrameworkElement>(); }
        }
    }

    public class Grid : Panel
    {
    }

    public class StackPanel : Panel
    {
    }

    public class Canvas : Panel
    {
    }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; }

        internal override string Describe()
        {
            return Text;
        }
    }

    public class TextBox : Control
    {
        public string Text { get; set; }

        internal override string Describe()
        {
            return "[" + Text + "]";
        }
    }

    /// <summary>
    /// A text box that shows a hint while empty; the hint is not kept.
    /// </summary>
    public class WatermarkTextBox : TextBox
    {
    }

    public class Button : ContentControl
    {
        public event RoutedEventHandler Click;

        internal void OnClick()
        {
            if (Click != null)
                Click(this, new RoutedEventArgs());
        }

        internal override string Describe()
        {
            return "[" + Content + "]";
        }
    }

    public class RadioButton : ToggleButton
    {
        public string GroupName { get; set; }

        // Checking one unchecks the others of its group on the page.
        internal override void OnChecked()
        {
            FrameworkElement root = this;
            while (root.Parent != null)
                root = root.Parent;
            // Buttons with no GroupName all count as one group across the whole page here; in
            // Silverlight such buttons group only with those that share their parent.
            foreach (RadioButton other in Device.Tree(root, false).OfType<RadioButton>())
                if (other != this && other.GroupName == GroupName)
                    other.IsChecked = false;
        }

        internal override string Describe()
        {
            return (IsChecked == true ? "(o) " : "( ) ") + Content;
        }
    }

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

    public class SelectionChangedEventArgs : RoutedEventArgs
    {
    }

    public class ItemsControl : Control
    {
        IEnumerable itemsSource;

        public ItemsControl()
        {
            Items = new ChildCollection<object>(this);
        }

        public Collection<object> Items { get; private set; }
        public DataTemplate ItemTemplate { get; set; }

        public IEnumerable ItemsSource
        {
            get { return itemsSource; }
            set
            {
                itemsSource = value;
                OnItemsSourceChanged();
            }
        }

        internal IEnumerable<object> ItemList
        {
            get { return ItemsSource != null ? ItemsSource.Cast<object>() : Items; }
        }

        internal virtual void OnItemsSourceChanged()
        {
        }

        internal override IEnumerable<FrameworkElement> LogicalChildren
        {
            get { return Items.OfType<FrameworkElement>(); }
        }

        // An item shows through ItemTemplate, with the item as the template's DataContext.
        internal string ItemText(object item)
        {
            if (ItemTemplate == null)
                return item.ToString();
            FrameworkElement visual = ItemTemplate.LoadContent();
            visual.DataContext = item;
            return string.Join(" ", Device.Texts(visual));
        }
    }

    public class ListBox : Selector
    {
    }

    /// <summary>
    /// Gives the container of an item: here a new one whose DataContext is the item.
    /// </summary>
    public class ItemContainerGenerator
    {
        readonly Func<object, DependencyObject> container;

        internal ItemContainerGenerator(Func<object, DependencyObject> container)
        {
            this.container = container;
        }

        public DependencyObject ContainerFromItem(object item)
        {
            // Each call builds a new container, so two calls never give the same object;
            // Silverlight's returns the container it already made for the item, or null if there
            // is none.
            return item == null ? null : container(item);
        }
    }
}

namespace System.Windows.Controls.Primitives
{
    public class ToggleButton : ContentControl
    {
        bool? isChecked;

        public bool? IsChecked
        {
            get { return isChecked; }
            set
            {
                isChecked = value;
                if (value == true)
                    OnChecked();
            }
        }

        internal virtual void OnChecked()
        {
        }
    }

    /// <summary>
    /// Selects one item by index, raising SelectionChanged on each change.
    /// </summary>
    public class Selector : ItemsControl
    {
        internal int selectedIndex = -1;

        public event SelectionChangedEventHandler SelectionChanged;

        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                if (value == selectedIndex)
                    return;
                selectedIndex = value;
                if (SelectionChanged != null)
                    SelectionChanged(this, new SelectionChangedEventArgs());
            }
        }

        public object SelectedItem
        {
            get { return selectedIndex < 0 ? null : ItemList.ElementAtOrDefault(selectedIndex); }
        }

        internal override void OnItemsSourceChanged()
        {
            selectedIndex = -1;
        }

        internal override string Describe()
        {
            var text = new StringBuilder();
            int index = 0;
            foreach (object item in ItemList)
            {
                text.Append("\n  " + (index == selectedIndex ? "> " : "") + index + ". " + ItemText(item));
                index++;
            }
            return index == 0 ? "(no items)" : text.ToString();
        }
    }
}

namespace System.Windows.Shapes
{
    public class Rectangle : FrameworkElement
    {
        public Brush Fill { get; set; }
    }
}

namespace System.Windows.Media
{
    // Nothing is drawn, so no colour is kept.
    public struct Color
    {
        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            // The four arguments are ignored and every call gives the default value, where
            // Silverlight returns a colour with those channels.
            return new Color();
        }
    }

    public abstract class Brush : DependencyObject
    {
    }

    public class SolidColorBrush : Brush
    {
        public Color Color { get; set; }
    }

    public abstract class ImageSource : DependencyObject
    {
    }
}

namespace System.Windows.Media.Imaging
{
    /// <summary>
    /// No renderer: Render keeps the element's text as the Device's show prints it, and SaveJpeg
    /// writes that text in place of the pixels.
    /// </summary>
    public class WriteableBitmap : ImageSource
    {
        string text = "";

        /// <summary>
        /// The size is ignored; Silverlight's constructor makes a bitmap of that many pixels.
        /// </summary>
        public WriteableBitmap(int pixelWidth, int pixelHeight)
        {
        }

        public void Render(UIElement element, object transform)
        {
            // The transform is ignored, where Silverlight applies it while drawing the element.
            text = string.Join("\n", Device.Lines((FrameworkElement)element));
        }

        /// <summary>
        /// Empty here, since Render already keeps the text; in Silverlight, rendered content
        /// appears in the bitmap only after Invalidate.
        /// </summary>
        public void Invalidate()
        {
        }

        public void SaveJpeg(Stream targetStream, int targetWidth, int targetHeight, int orientation, int quality)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            targetStream.Write(bytes, 0, bytes.Length);
            // A reader stops at the image's end, as a JPEG decoder stops at its end marker.
            targetStream.SetLength(targetStream.Position);
        }
    }
}
