// Stand-in for the Windows Phone 7.1 SDK: Silverlight's System.Windows core types, as plain classes
// without drawing. The phone host (Phone.cs) reads the element tree as text.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Resources;
using System.Windows.Threading;

namespace System.Windows
{
    /// <summary>
    /// Plain data classes imitating Silverlight's System.Windows types so the phone host can walk
    /// and drive an element tree. FindName checks this element's Name, then searches its visual
    /// children depth first. MessageBox passes its text to Phone.ShowMessage. GetResourceStream
    /// opens a manifest resource for "/Assembly;component/" paths and a plain file otherwise. One
    /// locked queue stands in for the UI thread's dispatcher, and its actions are taken out one at
    /// a time through Next.
    /// </summary>
    public enum HorizontalAlignment { Left, Center, Right, Stretch }
    public enum VerticalAlignment { Top, Center, Bottom, Stretch }
    public enum Visibility { Visible, Collapsed }
    public enum TextWrapping { NoWrap, Wrap }
    public enum MessageBoxButton { OK, OKCancel }
    public enum MessageBoxResult { None = 0, OK = 1, Cancel = 2 }

    public struct Thickness
    {
        public Thickness(double left, double top, double right, double bottom)
        {
            Left = left; Top = top; Right = right; Bottom = bottom;
        }
        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }
    }

    public class RoutedEventArgs : EventArgs { }
    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class DependencyObject
    {
        public Dispatcher Dispatcher { get { return Dispatcher.UI; } }
    }

    public class UIElement : DependencyObject
    {
        public double Opacity { get; set; } = 1;
        public Visibility Visibility { get; set; }
        public event RoutedEventHandler GotFocus;
        public event MouseEventHandler MouseEnter;
        public event EventHandler<GestureEventArgs> Tap;

        /// <summary>The elements this one shows, in order.</summary>
        internal virtual IEnumerable<UIElement> VisualChildren { get { return Enumerable.Empty<UIElement>(); } }
        internal bool HasTouchHandlers { get { return MouseEnter != null || Tap != null; } }
        internal void RaiseGotFocus() { GotFocus?.Invoke(this, new RoutedEventArgs()); }
        internal void RaiseMouseEnter() { MouseEnter?.Invoke(this, new MouseEventArgs()); }
        internal void RaiseTap() { Tap?.Invoke(this, new GestureEventArgs()); }
    }

    public class FrameworkElement : UIElement
    {
        public string Name { get; set; }
        public Thickness Margin { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; }
        public VerticalAlignment VerticalAlignment { get; set; }
        public double Width { get; set; } = double.NaN;
        public double Height { get; set; } = double.NaN;

        public object FindName(string name) { return Find(this, name); }

        static FrameworkElement Find(UIElement element, string name)
        {
            var fe = element as FrameworkElement;
            if (fe != null && fe.Name == name) return fe;
            return element.VisualChildren.Where(c => c != null).Select(c => Find(c, name)).FirstOrDefault(f => f != null);
        }
    }

    public static class MessageBox
    {
        public static MessageBoxResult Show(string messageBoxText)
        {
            return Show(messageBoxText, "", MessageBoxButton.OK);
        }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            return Microsoft.Phone.Phone.ShowMessage(messageBoxText, caption, button);
        }
    }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception ex, bool handled) { ExceptionObject = ex; Handled = handled; }
        public Exception ExceptionObject { get; set; }
        public bool Handled { get; set; }
    }

    public class Application
    {
        public Application()
        {
            Current = this;
            Host = new SilverlightHost();
            ApplicationLifetimeObjects = new List<object>();
        }

        public static Application Current { get; private set; }
        public SilverlightHost Host { get; private set; }
        public UIElement RootVisual { get; set; }
        public IList ApplicationLifetimeObjects { get; private set; }
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        /// <summary>Builds the component from its embedded XAML, as the phone does.</summary>
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            XamlLoader.Load(component, resourceLocator);
        }

        /// <summary>"/Assembly;component/path" is an embedded resource; any other path a file beside the app.</summary>
        public static StreamResourceInfo GetResourceStream(Uri uriResource)
        {
            string path = uriResource.OriginalString;
            int component = path.IndexOf(";component/", StringComparison.Ordinal);
            if (component < 0)
            {
                return File.Exists(path) ? new StreamResourceInfo(File.OpenRead(path), null) : null;
            }
            Assembly assembly = XamlLoader.FindAssembly(path.Substring(1, component - 1));
            Stream stream = assembly.GetManifestResourceStream(path.Substring(component + ";component/".Length));
            return stream == null ? null : new StreamResourceInfo(stream, null);
        }

        /// <summary>True when a handler marked the exception handled.</summary>
        internal bool RaiseUnhandledException(Exception ex)
        {
            var args = new ApplicationUnhandledExceptionEventArgs(ex, false);
            UnhandledException?.Invoke(this, args);
            return args.Handled;
        }
    }
}

namespace System.Windows.Interop
{
    public class SilverlightHost
    {
        public Settings Settings { get; } = new Settings();
    }

    public class Settings
    {
        public bool EnableFrameRateCounter { get; set; }
    }
}

namespace System.Windows.Input
{
    public class MouseEventArgs : RoutedEventArgs { }
    public class GestureEventArgs : RoutedEventArgs { }
    public delegate void MouseEventHandler(object sender, MouseEventArgs e);
}

namespace System.Windows.Resources
{
    public class StreamResourceInfo
    {
        public StreamResourceInfo(Stream stream, string contentType) { Stream = stream; ContentType = contentType; }
        public Stream Stream { get; private set; }
        public string ContentType { get; private set; }
    }
}

namespace System.Windows.Threading
{
    /// <summary>The one UI thread's queue: BeginInvoke from any thread, run by the phone host.</summary>
    public class Dispatcher
    {
        internal static readonly Dispatcher UI = new Dispatcher();
        readonly Queue<Action> queue = new Queue<Action>();

        /// <summary>
        /// In this stub BeginInvoke only queues the action and returns nothing, whereas
        /// Silverlight's BeginInvoke returns a DispatcherOperation; the action runs only when the
        /// host takes it through Next.
        /// </summary>
        public void BeginInvoke(Action a)
        {
            lock (queue) queue.Enqueue(a);
        }

        internal Action Next()
        {
            lock (queue) return queue.Count > 0 ? queue.Dequeue() : null;
        }

        internal void Clear()
        {
            lock (queue) queue.Clear();
        }
    }
}
