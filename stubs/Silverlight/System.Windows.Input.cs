// Stand-in for the Silverlight runtime (System.Windows.Input): the key and mouse event arguments
// that the host makes.
namespace System.Windows.Input
{
    public enum Key
    {
        Unknown,
        Shift,
        Left,
        Right,
        Delete
    }

    public class KeyEventArgs : RoutedEventArgs
    {
        public KeyEventArgs(Key key, int platformKeyCode)
        {
            Key = key;
            PlatformKeyCode = platformKeyCode;
        }

        public Key Key { get; }
        public int PlatformKeyCode { get; }
        public bool Handled { get; set; }
    }

    public class MouseButtonEventArgs : RoutedEventArgs
    {
    }
}
