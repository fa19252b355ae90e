// Stand-in for the Silverlight runtime (System.Windows.Markup): XamlReader, which builds the
// stand-in's objects from markup, as Control.ApplyTemplate does for a template's named parts.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media.Animation;
using System.Xml.Linq;

namespace System.Windows.Markup
{
    public static class XamlReader
    {
        internal static readonly XNamespace Presentation = "http://schemas.microsoft.com/winfx/2006/xaml/presentation";
        private static readonly XNamespace Xaml = "http://schemas.microsoft.com/winfx/2006/xaml";

        /// <summary>Throws on malformed markup; else an object of the root element's type.</summary>
        public static object Load(string xaml)
        {
            XElement root = XElement.Parse(xaml);
            Dictionary<string, DependencyObject> parts = NamedParts(root);
            string name = (string)root.Attribute(Xaml + "Name");
            return name != null ? parts[name] : Create(root, parts);
        }

        /// <summary>An object for each element with x:Name, by that name.</summary>
        internal static Dictionary<string, DependencyObject> NamedParts(XElement root)
        {
            var parts = new Dictionary<string, DependencyObject>();
            foreach (XElement element in root.DescendantsAndSelf().Where(e => e.Attribute(Xaml + "Name") != null))
                parts[(string)element.Attribute(Xaml + "Name")] = Create(element, parts);
            return parts;
        }

        /// <summary>The full name of the type that "prefix:Name" names through a clr-namespace.</summary>
        internal static string ClrName(XElement scope, string qualifiedName)
        {
            string[] name = (qualifiedName ?? string.Empty).Split(':');
            string ns = name.Length == 2 ? scope.GetNamespaceOfPrefix(name[0])?.NamespaceName : null;
            if (ns == null || !ns.StartsWith("clr-namespace:"))
                return null;
            return ns.Substring("clr-namespace:".Length).Split(';')[0] + "." + name[1];
        }

        /// <summary>The stand-in's type of the element's name, else a plain UIElement.</summary>
        private static DependencyObject Create(XElement element, Dictionary<string, DependencyObject> parts)
        {
            Type type = typeof(XamlReader).Assembly.GetTypes().FirstOrDefault(t => t.Name == element.Name.LocalName
                && typeof(DependencyObject).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null);
            var result = (DependencyObject)Activator.CreateInstance(type ?? typeof(UIElement));
            if (result is UIElement ui)
                ui.Opacity = (double?)element.Attribute("Opacity") ?? ui.Opacity;
            if (result is Storyboard storyboard)
            {
                storyboard.NameScope = parts;
                foreach (XElement animation in element.Elements(Presentation + "DoubleAnimation"))
                {
                    storyboard.Children.Add(new DoubleAnimation
                    {
                        TargetName = (string)animation.Attribute("Storyboard.TargetName"),
                        To = (double?)animation.Attribute("To")
                    });
                }
            }
            return result;
        }
    }
}
