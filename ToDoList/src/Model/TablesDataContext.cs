using System.Data.Linq;

namespace ToDoList.Model
{
    /// <summary>
    /// The app's database in isolated storage: the tasks and the tags.
    /// </summary>
    public class TablesDataContext : DataContext
    {
        public TablesDataContext(string connectionString)
            : base(connectionString)
        {
        }

        public Table<Tasks> Task;
        public Table<Tags> Tags;
    }
}
