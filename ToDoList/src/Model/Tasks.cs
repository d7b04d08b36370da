using System.Data.Linq.Mapping;

namespace ToDoList.Model
{
    /// <summary>
    /// A task. Date is the due date as text and counts only while hasDate is true; LineImportant
    /// is "!" for an important task.
    /// </summary>
    [Table]
    public class Tasks
    {
        [Column(IsPrimaryKey = true, IsDbGenerated = true)]
        public int Id { get; set; }

        [Column]
        public string Title { get; set; }

        [Column]
        public string Details { get; set; }

        [Column]
        public string Tag { get; set; }

        [Column]
        public string Date { get; set; }

        [Column]
        public bool hasDate { get; set; }

        [Column]
        public string LineImportant { get; set; }
    }
}
