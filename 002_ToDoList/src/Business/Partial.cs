using System;
using System.Collections.Generic;
using System.Linq;
using ToDoList.Model;

namespace TaskManager.Business
{
    /// <summary>
    /// Task counts for the live tile, by the rules of MainPage's lists.
    /// </summary>
    public static class Partial
    {
        static List<Tasks> AllTasks()
        {
            using (TablesDataContext context = new TablesDataContext("Data Source = 'isostore:/TaskManager.sdf';"))
            {
                return (from e in context.Task select e).ToList();
            }
        }

        /* Due today or tomorrow, as TodayList */
        public static int CountTodayTasks()
        {
            return (from e in AllTasks()
                    where e.hasDate == true
                    where DateTime.Parse(e.Date).Date >= DateTime.Now.Date
                    where DateTime.Parse(e.Date).Date <= DateTime.Now.Date.AddDays(1)
                    select e).Count();
        }

        /* Marked "!", as OverDueListBox */
        public static int CountAllImportantActiveTasks()
        {
            return (from e in AllTasks() where e.LineImportant == "!" select e).Count();
        }

        /* Due before today, as OverdueList */
        public static int CountOverdueTasks()
        {
            return (from e in AllTasks()
                    where e.hasDate == true
                    where DateTime.Parse(e.Date).Date < DateTime.Now.Date
                    select e).Count();
        }

        /* All stored tasks */
        public static int CountAllActiveTasks()
        {
            return AllTasks().Count;
        }
    }
}
