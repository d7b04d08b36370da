/*
 * Holds one task's fields as strings for data binding, and raises PropertyChanged with the
 * property's name when a setter receives a different value. Each setter uses string equality, so
 * assigning the same text, or null over null, raises nothing. Date and DateTime are separate
 * strings, and nothing here links them.
 */
using System.ComponentModel;

namespace ToDoList
{
    public class ItemViewModel : INotifyPropertyChanged
    {
        private string _Title;

        public string Title
        {
            get { return _Title; }
            set
            {
                // The check stops bindings from refreshing when nothing changed: setting Title to
                // "Buy milk" twice raises one event.
                if (value != _Title)
                {
                    _Title = value;
                    // The name must match the property exactly, or bound views will not refresh.
                    NotifyPropertyChanged("Title");
                }
            }
        }
        private string _Date;
        public string Date
        {
            get { return _Date; }
            set
            {
                if (value != _Date)
                {
                    _Date = value;
                    NotifyPropertyChanged("Date");
                }
            }
        }
        private string _DateTime;
        public string DateTime
        {
            get { return _DateTime; }
            set
            {
                if (value != _DateTime)
                {
                    _DateTime = value;
                    NotifyPropertyChanged("DateTime");
                }
            }
        }
        private string _Tag;
        public string Tag
        {
            get { return _Tag; }
            set
            {
                if (value != _Tag)
                {
                    _Tag = value;
                    NotifyPropertyChanged("Tag");
                }
            }
        }
        private string _Details;
        public string Details
        {
            get { return _Details; }
            set
            {
                if (value != _Details)
                {
                    _Details = value;
                    NotifyPropertyChanged("Details");
                }
            }
        }
        private string _lineImportant;
        public string LineImportant
        {
            get { return _lineImportant; }
            set
            {
                if (value != _lineImportant)
                {
                    _lineImportant = value;
                    NotifyPropertyChanged("LineImportant");
                }
            }
        }
        private string _id;
        public string Id
        {
            get { return _id; }
            set
            {
                if (value != _id)
                {
                    _id = value;
                    NotifyPropertyChanged("Id");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for one name, and does nothing when no handler is attached.
        /// </summary>
        private void NotifyPropertyChanged(string propertyName)
        {
            // The delegate is copied first, so a handler removed between the null check and the
            // call cannot leave a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
