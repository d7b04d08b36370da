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

        /* Due today, as TodayList; a date that doesn't parse counts nowhere, as in the lists */
        public static int CountTodayTasks()
        {
            DateTime date = new DateTime();
            return (from e in AllTasks()
                    where e.hasDate == true && DateTime.TryParse(e.Date, out date)
                    where date.Date >= DateTime.Now.Date
                    where date.Date < DateTime.Now.Date.AddDays(1)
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
            DateTime date = new DateTime();
            return (from e in AllTasks()
                    where e.hasDate == true && DateTime.TryParse(e.Date, out date)
                    where date.Date < DateTime.Now.Date
                    select e).Count();
        }

        /* All stored tasks */
        public static int CountAllActiveTasks()
        {
            return AllTasks().Count;
        }
    }
}
