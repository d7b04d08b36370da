/*
 * A Button that carries two image sources, one for the normal look and one for the pressed look.
 * They are dependency properties, so a style or template can bind to them.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;


namespace ToDoList.Controller
{
    public class ImageButton : Button
    {
        public ImageButton()
        {
            // Setting the key to this type makes the framework look up a default style keyed to
            // ImageButton instead of the one inherited from Button.
            this.DefaultStyleKey = typeof(ImageButton);
        }
        
        //Image
        public static readonly DependencyProperty ImageProperty = DependencyProperty.Register(
        "Image",
        typeof(ImageSource),
        typeof(ImageButton),
        null);
        public ImageSource Image
        {
            get { return (ImageSource)GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }
        
        //PressedImage
        public static readonly DependencyProperty PressedImageProperty = DependencyProperty.Register(
        "PressedImage",
        typeof(ImageSource),
        typeof(ImageButton),
        null);
        public ImageSource PressedImage
        {
            get { return (ImageSource)GetValue(PressedImageProperty); }
            set { SetValue(PressedImageProperty, value); }
        }
    }
}
