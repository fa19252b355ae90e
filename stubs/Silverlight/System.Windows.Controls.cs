// Stand-in for the Silverlight runtime (System.Windows.Controls): Control with its template and the
// host's entries for input, TextBox and Image. The runtime's own editing of keys is not rebuilt.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Resources;
using System.Xml.Linq;

namespace System.Windows.Controls
{
    public class Control : FrameworkElement
    {
        private Dictionary<string, DependencyObject> templateParts = new Dictionary<string, DependencyObject>();

        protected object DefaultStyleKey { get; set; }

        /// <summary>
        /// Builds the named parts of the template in the Style for DefaultStyleKey's type, found in
        /// Themes/generic.xaml of that type's assembly, then calls OnApplyTemplate.
        /// </summary>
        public bool ApplyTemplate()
        {
            var type = DefaultStyleKey as Type;
            StreamResourceInfo generic = type == null ? null : Application.GetResourceStream(
                new Uri(type.Assembly.GetName().Name + ";component/Themes/generic.xaml", UriKind.Relative));
            if (generic == null)
                return false;
            XElement style;
            using (generic.Stream)
            {
                style = XDocument.Load(generic.Stream).Descendants(XamlReader.Presentation + "Style")
                    .FirstOrDefault(s => XamlReader.ClrName(s, (string)s.Attribute("TargetType")) == type.FullName);
            }
            if (style == null)
                return false;
            templateParts = XamlReader.NamedParts(style);
            OnApplyTemplate();
            return true;
        }

        protected DependencyObject GetTemplateChild(string childName)
        {
            return templateParts.TryGetValue(childName, out var part) ? part : null;
        }

        /// <summary>The host's look at a named part of the applied template.</summary>
        public DependencyObject FindTemplatePart(string childName)
        {
            return GetTemplateChild(childName);
        }

        public bool Focus()
        {
            OnGotFocus(new RoutedEventArgs());
            return true;
        }

        /// <summary>The host delivers a key press.</summary>
        public void RaiseKeyDown(KeyEventArgs e)
        {
            OnKeyDown(e);
        }

        /// <summary>The host delivers a key release.</summary>
        public void RaiseKeyUp(KeyEventArgs e)
        {
            OnKeyUp(e);
        }

        /// <summary>The host delivers a press of the left mouse button.</summary>
        public void RaiseMouseLeftButtonDown()
        {
            OnMouseLeftButtonDown(new MouseButtonEventArgs());
        }

        protected virtual void OnKeyDown(KeyEventArgs e)
        {
        }

        protected virtual void OnKeyUp(KeyEventArgs e)
        {
        }

        protected virtual void OnGotFocus(RoutedEventArgs e)
        {
        }

        protected virtual void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
        }
    }

    public class TextBox : Control
    {
        private string text = string.Empty;
        private int selectionStart;
        private int selectionLength;

        /// <summary>Setting the text keeps the caret inside it and clears the selection.</summary>
        public string Text
        {
            get { return text; }
            set
            {
                text = value ?? string.Empty;
                selectionStart = Math.Min(selectionStart, text.Length);
                selectionLength = 0;
            }
        }

        public int SelectionStart
        {
            get { return selectionStart; }
            set
            {
                selectionStart = Math.Clamp(value, 0, text.Length);
                selectionLength = Math.Min(selectionLength, text.Length - selectionStart);
            }
        }

        public int SelectionLength
        {
            get { return selectionLength; }
            set { selectionLength = Math.Clamp(value, 0, text.Length - selectionStart); }
        }

        public string SelectedText
        {
            get { return text.Substring(selectionStart, selectionLength); }
        }
    }

    public class Image : FrameworkElement
    {
    }
}
