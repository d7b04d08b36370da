// Stand-in for the phone's page navigation: the frame, its pages and back stack. As on the phone,
// Navigate is carried out after the running handler returns (the Device does it), and a later
// call before then replaces an earlier one.
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Markup;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Emulator;
using Microsoft.Phone.Shell;

namespace System.Windows.Navigation
{
    /// <summary>
    /// Empty in this stub, unlike Silverlight's NavigationEventArgs, which carries the Uri and
    /// Content of the navigation.
    /// </summary>
    public class NavigationEventArgs : EventArgs
    {
    }

    public sealed class NavigationContext
    {
        internal NavigationContext(string query)
        {
            QueryString = query.Split(new[] { '&' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(pair => pair.Split(new[] { '=' }, 2))
                .ToDictionary(pair => Uri.UnescapeDataString(pair[0]), pair => pair.Length > 1 ? Uri.UnescapeDataString(pair[1]) : "");
        }

        public IDictionary<string, string> QueryString { get; private set; }
    }

    public sealed class NavigationService
    {
        readonly Stack<PhoneApplicationPage> backStack = new Stack<PhoneApplicationPage>();
        internal Uri Pending;
        internal PhoneApplicationPage Page;

        public Uri CurrentSource
        {
            get { return Page == null ? null : Page.Source; }
        }

        public bool CanGoBack
        {
            get { return backStack.Count > 0; }
        }

        /// <summary>
        /// Returns nothing in this stub, unlike the phone's RemoveBackEntry, which returns the
        /// JournalEntry it removed.
        /// </summary>
        public void RemoveBackEntry()
        {
            backStack.Pop();
        }

        public bool Navigate(Uri source)
        {
            Pending = source;
            return true;
        }

        /// <summary>
        /// Creates the page that the XAML's x:Class names; NavigationService and NavigationContext
        /// are set after its constructor, as on the phone. When that fails, the old page stays.
        /// </summary>
        internal void CarryOut()
        {
            Uri uri = Pending;
            Pending = null;
            PhoneApplicationPage page;
            try
            {
                page = (PhoneApplicationPage)Activator.CreateInstance(XamlReader.ClassOf(uri));
            }
            catch (Exception e)
            {
                // A page that cannot be built is only printed here, where the phone's
                // NavigationService raises its NavigationFailed event.
                Device.Current.Print("navigation failed: " + (e.InnerException ?? e).Message);
                return;
            }
            string[] parts = uri.OriginalString.Split(new[] { '?' }, 2);
            page.NavigationService = this;
            page.NavigationContext = new NavigationContext(parts.Length > 1 ? parts[1] : "");
            page.Source = uri;
            if (Page != null)
                backStack.Push(Page);
            Show(page);
        }

        internal void GoBack()
        {
            Show(backStack.Pop());
        }

        void Show(PhoneApplicationPage page)
        {
            Page = page;
            Device.Current.Print("page: " + page.Source.OriginalString);
            page.NavigatedTo();
            page.RaiseLoaded();
        }
    }
}

namespace Microsoft.Phone.Controls
{
    using System;
    using System.Windows.Navigation;

    public class PhoneApplicationFrame
    {
        internal readonly NavigationService Service = new NavigationService();

        public bool Navigate(Uri source)
        {
            return Service.Navigate(source);
        }
    }

    public class PhoneApplicationPage : UserControl
    {
        internal Uri Source;

        public NavigationService NavigationService { get; internal set; }
        public NavigationContext NavigationContext { get; internal set; }
        public ApplicationBar ApplicationBar { get; set; }
        public event EventHandler<CancelEventArgs> BackKeyPress;

        protected virtual void OnNavigatedTo(NavigationEventArgs e)
        {
        }

        internal void NavigatedTo()
        {
            OnNavigatedTo(new NavigationEventArgs());
        }

        internal bool BackKeyCancelled()
        {
            var args = new CancelEventArgs();
            if (BackKeyPress != null)
                BackKeyPress(this, args);
            return args.Cancel;
        }
    }
}
