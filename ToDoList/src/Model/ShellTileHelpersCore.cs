/*
 * Static helpers that find, pin and remove the phone's tiles by navigation URI. Each one matches
 * either the whole URI or any URI whose text contains a given id.
 */
using Microsoft.Phone.Shell;
using System;
using System.Linq;


namespace ToDoList.Model
{
    public class ShellTileHelpersCore
    {
        public static bool IsPinned(Uri uri)
        {
            // Uri equality compares the whole URI, so the same page with another query string
            // counts as a different tile.
            var tile = ShellTile.ActiveTiles.FirstOrDefault(x => x.NavigationUri == uri);
            return tile != null;
        }

        public static bool IsPinned(string uniqueId)
        {
            // This is a substring match: id "2" also matches URIs containing "12" or "TileID=2".
            var tile = ShellTile.ActiveTiles.FirstOrDefault(x => x.NavigationUri.ToString().Contains(uniqueId));
            return tile != null;
        }

        public static void Pin(Uri uri, ShellTileData initialData)
        {
            ShellTile.Create(uri, initialData);
        }

        public static void UnPin(string id)
        {
            // Only the first tile whose URI text contains the id is deleted; any other matching
            // tiles stay pinned.
            var shellTile = ShellTile.ActiveTiles.FirstOrDefault(x => x.NavigationUri.ToString().Contains(id));
            if (shellTile != null)
                shellTile.Delete();
        }

        public static void UnPin(Uri uri)
        {
            var shellTile = ShellTile.ActiveTiles.FirstOrDefault(x => x.NavigationUri == uri);
            if (shellTile != null)
                shellTile.Delete();
        }
    }
}
