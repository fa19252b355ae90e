// Stand-in for the Silverlight runtime (System.Windows): dependency properties, the element base
// classes and the application's resource lookup.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Resources;

namespace System.Windows
{
    public delegate void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e);

    public class PropertyMetadata
    {
        public PropertyMetadata(PropertyChangedCallback propertyChangedCallback)
        {
            PropertyChangedCallback = propertyChangedCallback;
        }

        internal PropertyChangedCallback PropertyChangedCallback { get; }
    }

    public class DependencyPropertyChangedEventArgs
    {
        internal DependencyPropertyChangedEventArgs(object newValue)
        {
            NewValue = newValue;
        }

        public object NewValue { get; }
    }

    public class DependencyProperty
    {
        private DependencyProperty(Type propertyType, PropertyMetadata metadata)
        {
            DefaultValue = propertyType.IsValueType ? Activator.CreateInstance(propertyType) : null;
            Metadata = metadata;
        }

        internal object DefaultValue { get; }
        internal PropertyMetadata Metadata { get; }

        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata)
        {
            return new DependencyProperty(propertyType, typeMetadata);
        }
    }

    public class DependencyObject
    {
        private readonly Dictionary<DependencyProperty, object> values = new Dictionary<DependencyProperty, object>();

        public object GetValue(DependencyProperty dp)
        {
            return values.TryGetValue(dp, out var value) ? value : dp.DefaultValue;
        }

        public void SetValue(DependencyProperty dp, object value)
        {
            object old = GetValue(dp);
            values[dp] = value;
            if (!Equals(old, value))
                dp.Metadata?.PropertyChangedCallback?.Invoke(this, new DependencyPropertyChangedEventArgs(value));
        }
    }

    public class UIElement : DependencyObject
    {
        /// <summary>
        /// Opacity is a plain property in this stub, not a dependency property as in Silverlight,
        /// so GetValue, SetValue and change callbacks never see it.
        /// </summary>
        public double Opacity { get; set; } = 1;
    }

    public class FrameworkElement : UIElement
    {
        public virtual void OnApplyTemplate()
        {
        }
    }

    public class RoutedEventArgs : EventArgs
    {
    }

    public class Application
    {
        /// <summary>
        /// "Name;component/path" is the resource "path" embedded in the loaded assembly "Name"; a
        /// plain path is the file at that path in the application's own folder. Null where neither is.
        /// </summary>
        public static StreamResourceInfo GetResourceStream(Uri uriResource)
        {
            string uri = uriResource.OriginalString.TrimStart('/');
            int component = uri.IndexOf(";component/", StringComparison.Ordinal);
            if (component < 0)
            {
                // A plain path is read from the application's folder on disk in this stub, whereas
                // Silverlight takes it from the application package.
                string path = Path.Combine(AppContext.BaseDirectory, uri);
                return File.Exists(path) ? new StreamResourceInfo(File.OpenRead(path), null) : null;
            }
            string assemblyName = uri.Substring(0, component);
            Stream stream = AppDomain.CurrentDomain.GetAssemblies()
                .FirstOrDefault(a => a.GetName().Name == assemblyName)
                ?.GetManifestResourceStream(uri.Substring(component + ";component/".Length));
            return stream == null ? null : new StreamResourceInfo(stream, null);
        }
    }
}

namespace System.Windows.Resources
{
    public class StreamResourceInfo
    {
        /// <summary>
        /// The content type is dropped here, whereas Silverlight's StreamResourceInfo keeps it in
        /// its ContentType property.
        /// </summary>
        public StreamResourceInfo(Stream stream, string contentType)
        {
            Stream = stream;
        }

        public Stream Stream { get; }
    }
}
