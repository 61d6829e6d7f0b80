// Stand-in for the Windows Phone 7.1 SDK: Silverlight's System.Windows.Controls, as plain classes
// without drawing; each knows the elements it shows (VisualChildren) for the phone host.
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using System.Windows.Navigation;

namespace System.Windows.Controls
{
    public enum ScrollBarVisibility { Disabled, Auto, Hidden, Visible }

    public class SelectionChangedEventArgs : RoutedEventArgs
    {
        public SelectionChangedEventArgs(IList removedItems, IList addedItems) { RemovedItems = removedItems; AddedItems = addedItems; }
        public IList RemovedItems { get; private set; }
        public IList AddedItems { get; private set; }
    }
    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);

    public class Control : FrameworkElement
    {
        public Brush Background { get; set; }
        public Brush Foreground { get; set; }
        public Brush BorderBrush { get; set; }
        public Thickness BorderThickness { get; set; }
        public double FontSize { get; set; } = 20;

        /// <summary>There is no keyboard to dismiss; focus always moves.</summary>
        public bool Focus() { return true; }
    }

    public class ContentControl : Control
    {
        public object Content { get; set; }
        /// <summary>
        /// A Content that is not a UIElement, such as a string, gives no visual child here, so the
        /// phone host never shows it; Silverlight shows a string Content as text.
        /// </summary>
        internal override IEnumerable<UIElement> VisualChildren { get { return Content is UIElement ? new[] { (UIElement)Content } : base.VisualChildren; } }
    }

    public class UserControl : Control
    {
        public UIElement Content { get; set; }
        internal override IEnumerable<UIElement> VisualChildren { get { return Content != null ? new[] { Content } : base.VisualChildren; } }
    }

    public class Page : UserControl
    {
        public NavigationService NavigationService { get; internal set; }
    }

    public class UIElementCollection : Collection<UIElement> { }

    public class Panel : FrameworkElement
    {
        public Brush Background { get; set; }
        public UIElementCollection Children { get; } = new UIElementCollection();
        internal override IEnumerable<UIElement> VisualChildren { get { return Children; } }
    }

    public class Grid : Panel { }
    public class Canvas : Panel { }

    /// <summary>Tells its owner of every change, so a selector can keep its selection in range.</summary>
    public class ItemCollection : Collection<object>
    {
        readonly ItemsControl owner;
        internal ItemCollection(ItemsControl owner) { this.owner = owner; }
        protected override void InsertItem(int index, object item) { base.InsertItem(index, item); owner.OnItemsChanged(); }
        protected override void SetItem(int index, object item) { base.SetItem(index, item); owner.OnItemsChanged(); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); owner.OnItemsChanged(); }
        protected override void ClearItems() { base.ClearItems(); owner.OnItemsChanged(); }
    }

    public class ItemsControl : Control
    {
        public ItemsControl() { Items = new ItemCollection(this); }
        public ItemCollection Items { get; private set; }
        internal virtual void OnItemsChanged() { }
        internal override IEnumerable<UIElement> VisualChildren { get { return Items.OfType<UIElement>(); } }
    }

    public class ListBox : Selector { }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; } = "";
        public double FontSize { get; set; } = 20;
        public Brush Foreground { get; set; }
        public TextWrapping TextWrapping { get; set; }
    }

    public class TextBox : Control
    {
        public string Text { get; set; } = "";
        /// <summary>
        /// MaxLength is only stored and nothing here cuts Text to it, so text typed through the
        /// phone host can run longer; on the phone, user input stops at MaxLength.
        /// </summary>
        public int MaxLength { get; set; }
        public TextWrapping TextWrapping { get; set; }
    }

    public class Button : ContentControl
    {
        public event RoutedEventHandler Click;
        internal void RaiseClick() { Click?.Invoke(this, new RoutedEventArgs()); }
    }

    public class Image : FrameworkElement
    {
        public ImageSource Source { get; set; }
        public Stretch Stretch { get; set; }
    }

    public class ProgressBar : Control
    {
        public bool IsIndeterminate { get; set; }
    }

    public class Border : FrameworkElement
    {
        public Brush Background { get; set; }
        public Brush BorderBrush { get; set; }
        public Thickness BorderThickness { get; set; }
        public UIElement Child { get; set; }
        internal override IEnumerable<UIElement> VisualChildren { get { return Child != null ? new[] { Child } : base.VisualChildren; } }
    }

    public class ScrollViewer : ContentControl
    {
        public ScrollBarVisibility VerticalScrollBarVisibility { get; set; }
    }
}

namespace System.Windows.Controls.Primitives
{
    public class Selector : ItemsControl
    {
        int selectedIndex = -1;
        public event SelectionChangedEventHandler SelectionChanged;

        public object SelectedItem { get { return selectedIndex >= 0 && selectedIndex < Items.Count ? Items[selectedIndex] : null; } }

        /// <summary>A change raises SelectionChanged, also the -1 that clearing the items brings.</summary>
        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                if (value == selectedIndex) return;
                object removed = SelectedItem;
                selectedIndex = value;
                SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(
                    removed == null ? new object[0] : new[] { removed },
                    SelectedItem == null ? new object[0] : new[] { SelectedItem }));
            }
        }

        internal override void OnItemsChanged()
        {
            // Only an index that now lies past the end is cleared. Inserting or removing an item
            // before the selected one keeps the same number, so a different item becomes selected,
            // whereas Silverlight's Selector keeps the same item selected.
            if (selectedIndex >= Items.Count) SelectedIndex = -1;
        }
    }

    /// <summary>Shown over the page while open; the phone host lists the open ones.</summary>
    public class Popup : FrameworkElement
    {
        internal static readonly List<Popup> Open = new List<Popup>();
        bool isOpen;

        public UIElement Child { get; set; }
        public double HorizontalOffset { get; set; }
        public double VerticalOffset { get; set; }

        public bool IsOpen
        {
            get { return isOpen; }
            set
            {
                isOpen = value;
                lock (Open)
                {
                    Open.Remove(this);
                    if (value) Open.Add(this);
                }
            }
        }
    }
}
