/*
 * Holds four task counts as strings, used as the data context when the tile image is drawn.
 */
using System.Data.Linq;
using System.Data.Linq.Mapping;

namespace ToDoList.Model
{
	public class TileData
	{
		public string Today {get;set;}
		public string Important {get;set;}
		public string Overdue {get;set;}
		public string AllTask {get;set;}
	}
}
