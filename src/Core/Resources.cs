/*
 * Loads files embedded as application resources and turns them into streams, bitmaps, strings,
 * fonts or XAML objects. Each typed loader goes through GetResourceStream, which first tries the
 * path "assembly;component/uri" and then the bare relative uri. When neither path resolves it
 * returns null, and each loader passes that null on instead of throwing. The overloads without an
 * assembly name use the simple name of the executing assembly.
 */
using System;
using System.Reflection;
using System.IO;
using System.Windows;
using System.Windows.Resources;
using System.Windows.Media.Imaging;
using System.Windows.Markup;
using System.Windows.Documents;

namespace SelviVel.Core
{
    public static class Resources
    {
        public static string ExecutingAssemblyName
        {
            get
            {
                var name = Assembly.GetExecutingAssembly().FullName;
                // FullName looks like "Name, Version=..., Culture=..., PublicKeyToken=...", so the
                // text before the first comma is the simple name: "Name".
                return name.Substring(0, name.IndexOf(','));
            }
        }

        public static Stream GetResourceStream(string relativeUri, string assemblyName)
        {
            StreamResourceInfo sri =
                   Application.GetResourceStream(
                   new Uri(assemblyName + ";component/" + relativeUri,
                   UriKind.Relative));
            if (sri == null)
            {
                // This fallback resolves the uri against the application itself rather than the
                // named assembly.
                sri = Application.GetResourceStream(new Uri(relativeUri, UriKind.Relative));
            }
            if (sri != null)
            {
                return sri.Stream;
            }
            return null;
        }

        public static Stream GetResourceStream(string relativeUri)
        {
            return GetResourceStream(relativeUri, ExecutingAssemblyName);
        }

        public static BitmapImage GetBitmap(string relativeUri, string assemblyName)
        {
            Stream stream = GetResourceStream(relativeUri, assemblyName);
            if (stream == null)
            {
                return null;
            }

            // The stream is disposed here on every exit, including when SetSource throws, so
            // callers never own it.
            using (stream)
            {
                BitmapImage result = new BitmapImage();
                result.SetSource(stream);
                return result;
            }
        }

        public static BitmapImage GetBitmap(string relativeUri)
        {
            return GetBitmap(relativeUri, ExecutingAssemblyName);
        }

        public static string GetString(string relativeUri, string assemblyName)
        {
            Stream stream = GetResourceStream(relativeUri, assemblyName);
            if (stream == null)
            {
                return null;
            }

            using (stream)
            {
                // Disposing the reader also disposes the stream, so the outer using only repeats
                // that disposal.
                using (StreamReader reader = new StreamReader(stream))
                {
                    return reader.ReadToEnd();
                }
            }
        }

        public static string GetString(string relativeUri)
        {
            return GetString(relativeUri, ExecutingAssemblyName);
        }

        public static FontSource GetFontSource(string relativeUri, string assemblyName)
        {
            Stream stream = GetResourceStream(relativeUri, assemblyName);
            if (stream == null)
            {
                return null;
            }

            // FontSource reads the stream when the font is used, so it keeps the stream open.
            return new FontSource(stream);
        }

        public static FontSource GetFontSource(string relativeUri)
        {
            return GetFontSource(relativeUri, ExecutingAssemblyName);
        }

        public static object GetXamlObject(string relativeUri, string assemblyName)
        {
            String xaml = GetString(relativeUri, assemblyName);
            if (xaml != null)
            {
                // Parses the text as a XAML element tree and returns its root. Malformed XAML
                // throws rather than returning null.
                return XamlReader.Load(xaml);
            }

            return null;
        }

        public static object GetXamlObject(string relativeUri)
        {
            return GetXamlObject(relativeUri, ExecutingAssemblyName);
        }
    }
}
