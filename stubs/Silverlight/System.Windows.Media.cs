// Stand-in for the Silverlight runtime (System.Windows.Media.*, System.Windows.Documents):
// storyboards that set opacity at once, and image and font sources that hold their bytes. Nothing
// is drawn.
using System.Collections.Generic;
using System.IO;

namespace System.Windows.Media.Animation
{
    public class Storyboard : DependencyObject
    {
        internal List<DoubleAnimation> Children { get; } = new List<DoubleAnimation>();
        internal Dictionary<string, DependencyObject> NameScope { get; set; }

        /// <summary>Sets each animation's To on the Opacity of its target, with no fade.</summary>
        public void Begin()
        {
            foreach (DoubleAnimation animation in Children)
            {
                if (animation.To.HasValue && NameScope.TryGetValue(animation.TargetName ?? string.Empty, out var target) && target is UIElement element)
                    element.Opacity = animation.To.Value;
            }
        }
    }

    public class DoubleAnimation : DependencyObject
    {
        internal string TargetName { get; set; }
        internal double? To { get; set; }
    }
}

namespace System.Windows.Media.Imaging
{
    public class BitmapImage
    {
        internal byte[] Source { get; private set; }

        public void SetSource(Stream streamSource)
        {
            var copy = new MemoryStream();
            streamSource.CopyTo(copy);
            Source = copy.ToArray();
        }
    }
}

namespace System.Windows.Documents
{
    public class FontSource
    {
        internal byte[] Source { get; }

        public FontSource(Stream stream)
        {
            var copy = new MemoryStream();
            stream.CopyTo(copy);
            Source = copy.ToArray();
        }
    }
}
