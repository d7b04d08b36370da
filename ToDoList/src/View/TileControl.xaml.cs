/*
 * A user control that PinProjects binds to TileData and renders into the tile's back image.
 */
using System.Windows.Controls;
using ToDoList.Model;

namespace ToDoList.View
{
    public partial class TileControl : UserControl
    {
        public TileControl()
        {
            InitializeComponent();
        }
    }
}
