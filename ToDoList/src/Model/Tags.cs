using System.Data.Linq.Mapping;

namespace ToDoList.Model
{
    /// <summary>
    /// A tag; a task keeps its tag's Name.
    /// </summary>
    [Table]
    public class Tags
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        [Column]
        public string Name { get; set; }
    }
}
