/*
 * Turns each stored task into an ItemViewModel row in Items, with its numeric Id as text, for
 * MainPage to show. The constructor leaves Items empty; LoadData opens the database, appends one
 * row per task and only then sets IsDataLoaded.
 */
using System.Collections.ObjectModel;
using ToDoList.Model;

namespace ToDoList
{
    /// <summary>
    /// The stored tasks as ItemViewModel rows; MainPage takes it as its DataContext.
    /// </summary>
    public class MainViewModel
    {
        public MainViewModel()
        {
            this.Items = new ObservableCollection<ItemViewModel>();
        }

        public ObservableCollection<ItemViewModel> Items { get; private set; }

        public bool IsDataLoaded { get; private set; }

        /// <summary>
        /// Items is not cleared first, so a second call adds every task again.
        /// </summary>
        public void LoadData()
        {
            using (TablesDataContext context = new TablesDataContext("Data Source = 'isostore:/TaskManager.sdf';"))
            {
                foreach (Tasks task in context.Task)
                {
                    this.Items.Add(new ItemViewModel
                    {
                        Id = task.Id.ToString(),
                        Title = task.Title,
                        Details = task.Details,
                        Tag = task.Tag,
                        Date = task.Date,
                        LineImportant = task.LineImportant
                    });
                }
            }
            this.IsDataLoaded = true;
        }
    }
}
