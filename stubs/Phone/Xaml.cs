// Stand-in for the Windows Phone 7.1 SDK: Application.LoadComponent's XAML reader. Elements become
// objects by type, attributes properties or, where the type has such an event, handlers bound to
// the component's method of that name.
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Xml.Linq;

namespace System.Windows
{
    /// <summary>
    /// Builds a component from its embedded XAML by recursion. Fill sets one element's attributes
    /// on its object. Create instantiates each child element's type, found through its
    /// clr-namespace or the first default namespace that holds it, and fills it in turn. AddChild
    /// places the child according to the parent's kind, and "Owner.Property" children fill that
    /// property's list or set the property.
    /// </summary>
    internal static class XamlLoader
    {
        internal static readonly XNamespace X = "http://schemas.microsoft.com/winfx/2006/xaml";
        static readonly string[] DefaultNamespaces =
            { "System.Windows", "System.Windows.Controls", "System.Windows.Controls.Primitives", "System.Windows.Media" };

        internal static Assembly FindAssembly(string name)
        {
            return AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => a.GetName().Name == name) ?? Assembly.Load(name);
        }

        /// <summary>The root element of an embedded XAML, or null when there is none.</summary>
        internal static XElement Read(Uri uri)
        {
            var info = Application.GetResourceStream(uri);
            if (info == null) return null;
            using (info.Stream) return XDocument.Load(info.Stream).Root;
        }

        internal static void Load(object component, Uri uri)
        {
            XElement root = Read(uri);
            if (root == null) throw new ArgumentException("no XAML at " + uri);
            Fill(component, root, component);
        }

        static void Fill(object target, XElement element, object component)
        {
            foreach (XAttribute attribute in element.Attributes().Where(a => !a.IsNamespaceDeclaration))
            {
                if (attribute.Name.Namespace == X)
                {
                    if (attribute.Name.LocalName == "Name") ((FrameworkElement)target).Name = attribute.Value;
                    continue;
                }
                EventInfo ev = target.GetType().GetEvent(attribute.Name.LocalName);
                if (ev != null)
                {
                    MethodInfo handler = component.GetType().GetMethod(attribute.Value,
                        BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    ev.AddEventHandler(target, Delegate.CreateDelegate(ev.EventHandlerType, component, handler));
                    continue;
                }
                PropertyInfo property = target.GetType().GetProperty(attribute.Name.LocalName);
                // Values become enums by name or go through Convert.ChangeType, whereas
                // Silverlight's XAML parser also applies type converters, such as the one for a
                // Thickness written as "12,0,12,0".
                property.SetValue(target, property.PropertyType.IsEnum
                    ? Enum.Parse(property.PropertyType, attribute.Value)
                    : Convert.ChangeType(attribute.Value, property.PropertyType, CultureInfo.InvariantCulture));
            }
            foreach (XElement child in element.Elements())
            {
                int dot = child.Name.LocalName.IndexOf('.');
                if (dot < 0)
                {
                    AddChild(target, Create(child, component));
                    continue;
                }
                PropertyInfo property = target.GetType().GetProperty(child.Name.LocalName.Substring(dot + 1));
                var list = property.GetValue(target) as IList;
                foreach (XElement item in child.Elements())
                {
                    if (list != null) list.Add(Create(item, component));
                    else property.SetValue(target, Create(item, component));
                }
            }
        }

        static object Create(XElement element, object component)
        {
            object created = Activator.CreateInstance(TypeOf(element.Name));
            Fill(created, element, component);
            return created;
        }

        static Type TypeOf(XName name)
        {
            string ns = name.NamespaceName;
            if (ns.StartsWith("clr-namespace:", StringComparison.Ordinal))
            {
                string[] parts = ns.Substring("clr-namespace:".Length).Split(';');
                Assembly assembly = parts.Length > 1 ? FindAssembly(parts[1].Substring("assembly=".Length))
                                                     : Application.Current.GetType().Assembly;
                return assembly.GetType(parts[0] + "." + name.LocalName, true);
            }
            return DefaultNamespaces.Select(n => typeof(XamlLoader).Assembly.GetType(n + "." + name.LocalName))
                                    .First(t => t != null);
        }

        static void AddChild(object parent, object child)
        {
            if (parent is Panel) ((Panel)parent).Children.Add((UIElement)child);
            else if (parent is ItemsControl) ((ItemsControl)parent).Items.Add(child);
            else if (parent is Border) ((Border)parent).Child = (UIElement)child;
            else if (parent is Popup) ((Popup)parent).Child = (UIElement)child;
            else if (parent is UserControl) ((UserControl)parent).Content = (UIElement)child;
            else ((ContentControl)parent).Content = child;
        }
    }
}
