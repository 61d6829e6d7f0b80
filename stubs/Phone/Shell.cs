// Stand-in for the Windows Phone 7.1 SDK and toolkit: Microsoft.Phone.Controls (pages, the frame,
// Pivot, ToggleSwitch), Microsoft.Phone.Shell (application bar, application service) and
// Microsoft.Phone.Info (device properties, read from this machine).
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Navigation;
using System.Xml.Linq;
using Microsoft.Phone.Shell;

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : Page
    {
        public IApplicationBar ApplicationBar { get; set; }
        protected virtual void OnBackKeyPress(CancelEventArgs e) { }
        internal void PressBack(CancelEventArgs e) { OnBackKeyPress(e); }
    }

    /// <summary>Creates the page of an embedded XAML by its x:Class and keeps the back stack.</summary>
    public class PhoneApplicationFrame : ContentControl
    {
        internal static PhoneApplicationFrame Last;
        readonly Stack<KeyValuePair<Uri, object>> backStack = new Stack<KeyValuePair<Uri, object>>();

        public PhoneApplicationFrame() { Last = this; }

        public Uri CurrentSource { get; private set; }
        public bool CanGoBack { get { return backStack.Count > 0; } }
        public event NavigatedEventHandler Navigated;
        public event NavigationFailedEventHandler NavigationFailed;

        public bool Navigate(Uri source)
        {
            var app = Application.Current.GetType().Assembly;
            XElement xaml = XamlLoader.Read(new Uri("/" + app.GetName().Name + ";component/" + source.OriginalString.TrimStart('/'), UriKind.Relative));
            if (xaml == null)
            {
                NavigationFailed?.Invoke(this, new NavigationFailedEventArgs(source, new FileNotFoundException("no page at " + source)));
                return false;
            }
            object page = Activator.CreateInstance(app.GetType(xaml.Attribute(XamlLoader.X + "Class").Value, true));
            if (Content != null) backStack.Push(new KeyValuePair<Uri, object>(CurrentSource, Content));
            Show(source, page);
            return true;
        }

        public void GoBack()
        {
            var previous = backStack.Pop();
            Show(previous.Key, previous.Value);
        }

        void Show(Uri source, object page)
        {
            CurrentSource = source;
            Content = page;
            ((Page)page).NavigationService = new NavigationService(this);
            // Only Navigated is raised. The page gets no OnNavigatedTo or OnNavigatedFrom call,
            // and there is no Navigating event to cancel, unlike the phone's frame.
            Navigated?.Invoke(this, new NavigationEventArgs(page, source));
        }
    }

    /// <summary>Selects its first item when it gets one; shows only the selected item's content.</summary>
    public class Pivot : Selector
    {
        public object Title { get; set; }

        internal override void OnItemsChanged()
        {
            base.OnItemsChanged();
            if (SelectedIndex < 0 && Items.Count > 0) SelectedIndex = 0;
        }

        internal override IEnumerable<UIElement> VisualChildren { get { return SelectedItem is UIElement ? new[] { (UIElement)SelectedItem } : Enumerable.Empty<UIElement>(); } }
    }

    public class PivotItem : ContentControl
    {
        public object Header { get; set; }
    }

    public class ToggleSwitch : ContentControl
    {
        bool? isChecked = false;
        public object Header { get; set; }
        public event EventHandler<RoutedEventArgs> Checked;
        public event EventHandler<RoutedEventArgs> Unchecked;

        /// <summary>A change raises Checked or Unchecked.</summary>
        public bool? IsChecked
        {
            get { return isChecked; }
            set
            {
                if (value == isChecked) return;
                // A null value raises Unchecked here; the toolkit's ToggleSwitch raises
                // Indeterminate for null, an event this stub lacks.
                isChecked = value;
                (value == true ? Checked : Unchecked)?.Invoke(this, new RoutedEventArgs());
            }
        }
    }
}

namespace Microsoft.Phone.Shell
{
    public interface IApplicationBar
    {
        bool IsVisible { get; set; }
        double Opacity { get; set; }
        IList Buttons { get; }
    }

    public class ApplicationBar : IApplicationBar
    {
        public bool IsVisible { get; set; } = true;
        public double Opacity { get; set; } = 1;
        public IList Buttons { get; } = new List<object>();
    }

    public class ApplicationBarIconButton
    {
        public ApplicationBarIconButton(Uri iconUri) { IconUri = iconUri; }
        public Uri IconUri { get; set; }
        public string Text { get; set; }
        public event EventHandler Click;
        internal void RaiseClick() { Click?.Invoke(this, EventArgs.Empty); }
    }

    public class LaunchingEventArgs : EventArgs { }
    public class ClosingEventArgs : EventArgs { }
    public class ActivatedEventArgs : EventArgs { }
    public class DeactivatedEventArgs : EventArgs { }

    /// <summary>The app's lifetime events; the phone host raises Launching and Closing.</summary>
    public class PhoneApplicationService
    {
        public PhoneApplicationService() { Current = this; }
        public static PhoneApplicationService Current { get; private set; }
        public event EventHandler<LaunchingEventArgs> Launching;
        public event EventHandler<ClosingEventArgs> Closing;
        /// <summary>
        /// Nothing here raises Activated or Deactivated, so the app is never deactivated and
        /// resumed the way a phone app is when the user leaves it and returns.
        /// </summary>
        public event EventHandler<ActivatedEventArgs> Activated;
        public event EventHandler<DeactivatedEventArgs> Deactivated;
        internal void RaiseLaunching() { Launching?.Invoke(this, new LaunchingEventArgs()); }
        internal void RaiseClosing() { Closing?.Invoke(this, new ClosingEventArgs()); }
    }
}

namespace Microsoft.Phone.Info
{
    /// <summary>This machine's values under the phone's names; DeviceUniqueId is a stable hash of the machine.</summary>
    public static class DeviceExtendedProperties
    {
        public static object GetValue(string propertyName)
        {
            object value;
            if (!TryGetValue(propertyName, out value)) throw new ArgumentOutOfRangeException(propertyName);
            return value;
        }

        public static bool TryGetValue(string propertyName, out object propertyValue)
        {
            switch (propertyName)
            {
                case "DeviceUniqueId":
                    using (var sha = SHA1.Create()) propertyValue = sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName)); break;
                case "DeviceName": propertyValue = Environment.MachineName; break;
                case "DeviceManufacturer": propertyValue = Environment.OSVersion.Platform.ToString(); break;
                case "DeviceFirmwareVersion": propertyValue = Environment.OSVersion.VersionString; break;
                case "DeviceHardwareVersion": propertyValue = Environment.ProcessorCount + " cores"; break;
                case "DeviceTotalMemory": propertyValue = TotalMemory(); break;
                default: propertyValue = null; return false;
            }
            return true;
        }

        static long TotalMemory()
        {
            string line = File.Exists("/proc/meminfo") ? File.ReadLines("/proc/meminfo").FirstOrDefault(l => l.StartsWith("MemTotal:")) : null;
            // MemTotal is given in kB, so its number times 1024 is the size in bytes; for example,
            // 2048 kB gives 2097152. Without /proc/meminfo this returns the process's working set
            // instead, not the machine's total memory as the phone reports.
            return line == null ? Environment.WorkingSet : long.Parse(line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)[1]) * 1024;
        }
    }
}
