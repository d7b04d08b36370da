// Stand-in for the phone's XAML loading: builds a page, control or application from the XAML
// that the app's assembly embeds, as Application.LoadComponent does on the phone.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Resources;
using System.Xml.Linq;
using Microsoft.Phone.Shell;

namespace System.Windows.Markup
{
    /// <summary>
    /// Unlike Silverlight's XamlReader, whose public Load parses a XAML string and returns its
    /// root, this one only loads XAML resources named by a URI into an existing object.
    /// </summary>
    public static class XamlReader
    {
        const string Presentation = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";
        static readonly string[] PresentationNamespaces = { "System.Windows", "System.Windows.Controls", "System.Windows.Shapes", "System.Windows.Media" };

        /// <summary>
        /// "/ToDoList;component/View/Edit.xaml" and "/View/Edit.xaml" both name the resource
        /// View/Edit.xaml; the name is compared without case, as on the phone.
        /// </summary>
        internal static StreamResourceInfo GetResourceStream(Uri uri)
        {
            string path = uri.OriginalString.Split('?')[0];
            int component = path.IndexOf(";component/");
            path = component >= 0 ? path.Substring(component + ";component/".Length) : path.TrimStart('/');
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic))
                foreach (string name in assembly.GetManifestResourceNames())
                    if (string.Equals(name, path, StringComparison.OrdinalIgnoreCase))
                        return new StreamResourceInfo(assembly.GetManifestResourceStream(name));
            return null;
        }

        static XElement Read(Uri uri)
        {
            StreamResourceInfo resource = GetResourceStream(uri);
            if (resource == null)
                throw new InvalidOperationException("No XAML resource at " + uri.OriginalString);
            using (resource.Stream)
                return XElement.Load(resource.Stream);
        }

        /// <summary>
        /// The class that x:Class names at the root of the XAML.
        /// </summary>
        internal static Type ClassOf(Uri uri)
        {
            return TypeNamed((string)Read(uri).Attribute(X + "Class"));
        }

        internal static void Load(object component, Uri uri)
        {
            var scope = new Dictionary<string, object>();
            var element = component as FrameworkElement;
            if (element != null)
                element.NameScope = scope;
            Fill(component, Read(uri), component, scope);
            if (element != null)
                element.UpdateBindings();
        }

        static object Build(XElement markup, object component, Dictionary<string, object> scope)
        {
            object built = Activator.CreateInstance(TypeOf(markup.Name));
            Fill(built, markup, component, scope);
            return built;
        }

        static void Fill(object target, XElement markup, object component, Dictionary<string, object> scope)
        {
            Type type = target.GetType();
            foreach (XAttribute attribute in markup.Attributes())
            {
                string name = attribute.Name.LocalName, value = attribute.Value;
                if (attribute.Name == X + "Name")
                {
                    scope[value] = target;
                    if (target is FrameworkElement)
                        ((FrameworkElement)target).Name = value;
                }
                // x:Class, namespace declarations and attached properties are not set here.
                if (attribute.Name.Namespace != XNamespace.None || name.Contains('.'))
                    continue;
                EventInfo handler = type.GetEvent(name);
                PropertyInfo property = type.GetProperty(name);
                // Unlike Silverlight, a {StaticResource} value is skipped, and a {Binding} keeps
                // only the text after "Binding " as a property name: "{Binding Path=Title}" looks
                // for a property named "Path=Title" and so binds null.
                if (handler != null)
                    handler.AddEventHandler(target, Delegate.CreateDelegate(handler.EventHandlerType, component, component.GetType().GetMethod(value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)));
                else if (property == null || !property.CanWrite || value.StartsWith("{StaticResource"))
                    continue;
                else if (value.StartsWith("{Binding "))
                    ((FrameworkElement)target).Bindings.Add(new KeyValuePair<PropertyInfo, string>(property, value.Substring(9).TrimEnd('}').Trim()));
                else
                    property.SetValue(target, Convert(value, property.PropertyType));
            }
            foreach (XElement child in markup.Elements())
            {
                string name = child.Name.LocalName;
                if (target is DataTemplate)
                {
                    XElement content = child;
                    ((DataTemplate)target).LoadContent = () => (FrameworkElement)Build(content, component, new Dictionary<string, object>());
                }
                else if (!name.Contains('.'))
                    AddContent(target, Build(child, component, scope));
                else
                {
                    // A property element: a collection gets each child, another property the child.
                    PropertyInfo property = type.GetProperty(name.Substring(name.IndexOf('.') + 1));
                    if (property == null)
                        continue;
                    var list = property.GetValue(target) as IList;
                    foreach (XElement item in child.Elements())
                        if (list != null)
                            list.Add(Build(item, component, scope));
                        else
                            property.SetValue(target, Build(item, component, scope));
                }
            }
        }

        static void AddContent(object parent, object child)
        {
            if (parent is Panel)
                ((Panel)parent).Children.Add((UIElement)child);
            else if (parent is ItemsControl)
                ((ItemsControl)parent).Items.Add(child);
            else if (parent is ContentControl)
                ((ContentControl)parent).Content = child;
            else
                ((ApplicationBar)parent).Buttons.Add(child);
        }

        /// <summary>
        /// Only strings, enums, URIs and types that Convert.ChangeType handles are converted,
        /// without the type converters that Silverlight applies to XAML attribute values.
        /// </summary>
        static object Convert(string text, Type type)
        {
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type == typeof(string) || type == typeof(object))
                return text;
            if (type.IsEnum)
                return Enum.Parse(type, text);
            if (type == typeof(Uri))
                return new Uri(text, UriKind.RelativeOrAbsolute);
            return System.Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
        }

        static Type TypeOf(XName name)
        {
            string ns = name.NamespaceName;
            // The ;assembly= part of a clr-namespace is dropped, so the type is looked up in every
            // loaded assembly, the first match winning, where Silverlight looks in the named one.
            IEnumerable<string> namespaces = ns == Presentation
                ? PresentationNamespaces
                : new[] { ns.Substring("clr-namespace:".Length).Split(';')[0] };
            Type type = namespaces.Select(n => TypeNamed(n + "." + name.LocalName)).FirstOrDefault(t => t != null);
            if (type == null)
                throw new InvalidOperationException("No type for the XAML element " + name.LocalName);
            return type;
        }

        static Type TypeNamed(string fullName)
        {
            return AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(fullName)).FirstOrDefault(t => t != null);
        }
    }
}
