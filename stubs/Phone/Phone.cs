// Stand-in for the phone itself: starts a Windows Phone app, passes it the user's taps, typing and
// Back key, and shows its screen as text. `mono Microsoft.Phone.exe LanreRa.dll` reads one command a
// line (tap LABEL, slide LABEL, type NAME TEXT, back); the tests use the same calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace Microsoft.Phone
{
    /// <summary>What the user asked for that the screen does not hold.</summary>
    public class PhoneException : Exception
    {
        public PhoneException(string message) : base(message) { }
    }

    public class Phone
    {
        /// <summary>Beside the app, where its settings are kept between runs.</summary>
        public const string SettingsFileName = "IsolatedStorageSettings.json";
        static Phone current;
        PhoneApplicationFrame frame;

        public Phone(TextReader input, TextWriter output)
        {
            Input = input;
            Output = output;
            current = this;
        }

        /// <summary>Where the answers to a MessageBox with OKCancel come from.</summary>
        public TextReader Input { get; private set; }
        public TextWriter Output { get; private set; }
        /// <summary>Queued work is done when nothing more has been queued for this long.</summary>
        public TimeSpan Quiet { get; set; } = TimeSpan.FromSeconds(1);
        public string SettingsFile { get; private set; }
        public bool Closed { get; private set; }

        public static int Main(string[] args)
        {
            if (args.Length != 1)
            {
                Console.Error.WriteLine("usage: mono Microsoft.Phone.exe APP.dll");
                return 2;
            }
            var utf8 = new UTF8Encoding(false);
            Console.SetError(new StreamWriter(Console.OpenStandardError(), utf8) { AutoFlush = true });
            var phone = new Phone(new StreamReader(Console.OpenStandardInput(), utf8),
                                  new StreamWriter(Console.OpenStandardOutput(), utf8) { AutoFlush = true });
            try
            {
                phone.Launch(args[0]);
                phone.Output.Write(phone.Screen());
                string line;
                while (!phone.Closed && (line = phone.Input.ReadLine()) != null)
                {
                    if (line.Trim().Length == 0) continue;
                    try
                    {
                        phone.Command(line);
                    }
                    catch (PhoneException e)
                    {
                        phone.Output.WriteLine(e.Message);
                        continue;
                    }
                    if (!phone.Closed) phone.Output.Write(phone.Screen());
                }
                if (!phone.Closed) phone.Close();
                phone.Output.WriteLine("==== the app has closed ====");
                return 0;
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("The app stopped: " + e);
                return 1;
            }
        }

        /// <summary>Starts the app in the folder it lies in, as the phone starts an installed app.</summary>
        public void Launch(string appPath)
        {
            string path = Path.GetFullPath(appPath);
            Directory.SetCurrentDirectory(Path.GetDirectoryName(path));
            Assembly app = Assembly.LoadFrom(path);
            SettingsFile = Path.Combine(Path.GetDirectoryName(path), SettingsFileName);
            IsolatedStorageSettings.Load(SettingsFile, app);
            Dispatcher.UI.Clear();
            lock (Popup.Open) Popup.Open.Clear();
            Closed = false;
            OnUiThread(() =>
            {
                Activator.CreateInstance(app.GetTypes().First(t => t.IsSubclassOf(typeof(Application))));
                frame = PhoneApplicationFrame.Last;
                PhoneApplicationService.Current.RaiseLaunching();
                frame.Navigate(new Uri("/MainPage.xaml", UriKind.Relative));
            });
        }

        /// <summary>Runs one line of input: tap LABEL, slide LABEL, type NAME TEXT or back.</summary>
        public void Command(string line)
        {
            string[] words = line.Trim().Split(new[] { ' ' }, 2);
            string rest = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0])
            {
                case "tap": Tap(rest); break;
                case "slide": Slide(rest); break;
                case "type":
                    string[] parts = rest.Split(new[] { ' ' }, 2);
                    Type(parts[0], parts.Length > 1 ? parts[1] : "");
                    break;
                case "back": Back(); break;
                default: throw new PhoneException("commands: tap LABEL | slide LABEL | type NAME TEXT | back");
            }
        }

        /// <summary>LABEL is an element's Name or shown text, looked for in open popups, the app bar, then the page.</summary>
        public void Tap(string label)
        {
            OnUiThread(() =>
            {
                var hit = Find(label);
                object e = hit.Item1;
                if (e is ApplicationBarIconButton) ((ApplicationBarIconButton)e).RaiseClick();
                else if (e is Button) ((Button)e).RaiseClick();
                else if (e is TextBox) ((TextBox)e).RaiseGotFocus();
                else if (e is ToggleSwitch) ((ToggleSwitch)e).IsChecked = ((ToggleSwitch)e).IsChecked != true;
                else if (((UIElement)e).HasTouchHandlers)
                {
                    // The finger comes down on the element, then lifts: a tap.
                    ((UIElement)e).RaiseMouseEnter();
                    ((UIElement)e).RaiseTap();
                }
                else if (hit.Item2 != null) hit.Item2.SelectedIndex = hit.Item3;
            });
        }

        /// <summary>A finger scrolling the screen passes over the element: it enters it, but taps nothing.</summary>
        public void Slide(string label)
        {
            OnUiThread(() => (Find(label).Item1 as UIElement)?.RaiseMouseEnter());
        }

        Tuple<object, Selector, int> Find(string label)
        {
            label = label.Trim();
            var hit = Popups().Concat(Bar()).Concat(Walk(Page(), null, -1)).FirstOrDefault(h => Matches(h.Item1, label));
            if (hit == null) throw new PhoneException("nothing to tap: " + label);
            return hit;
        }

        public void Type(string name, string text)
        {
            OnUiThread(() =>
            {
                var box = Popups().Concat(Walk(Page(), null, -1)).Select(hit => hit.Item1).OfType<TextBox>().FirstOrDefault(t => t.Name == name);
                if (box == null) throw new PhoneException("no text box named " + name);
                box.Text = text;
            });
        }

        /// <summary>The hardware Back key: the page may cancel it; else the frame goes back, or the app closes.</summary>
        public void Back()
        {
            OnUiThread(() =>
            {
                var e = new CancelEventArgs();
                Page().PressBack(e);
                if (e.Cancel) return;
                if (frame.CanGoBack) frame.GoBack();
                else Close();
            });
        }

        /// <summary>The app closes: Closing is raised and the settings saved.</summary>
        public void Close()
        {
            OnUiThread(() => PhoneApplicationService.Current.RaiseClosing());
            IsolatedStorageSettings.ApplicationSettings.Save();
            Closed = true;
        }

        /// <summary>Runs the work queued on the UI thread until none has come for Quiet (network replies come later).</summary>
        public void RunQueued()
        {
            var idle = Stopwatch.StartNew();
            while (idle.Elapsed < Quiet)
            {
                Action work = Dispatcher.UI.Next();
                if (work == null)
                {
                    Thread.Sleep(20);
                    continue;
                }
                Run(work);
                idle.Restart();
            }
        }

        /// <summary>The page's visible elements in order, then open popups, then the visible app bar.</summary>
        public string Screen()
        {
            var text = new StringBuilder();
            text.AppendLine("==== " + frame.CurrentSource + " ====");
            Render(text, Page(), 0);
            foreach (Popup popup in OpenPopups())
            {
                text.AppendLine("---- popup ----");
                Render(text, popup.Child, 1);
            }
            var bar = Page().ApplicationBar;
            if (bar != null && bar.IsVisible)
                text.AppendLine("---- app bar: " + string.Join(" | ", bar.Buttons.OfType<ApplicationBarIconButton>().Select(b => b.Text)));
            return text.ToString();
        }

        internal static MessageBoxResult ShowMessage(string text, string caption, MessageBoxButton button)
        {
            TextWriter output = current != null ? current.Output : Console.Out;
            output.WriteLine("[MessageBox] " + (string.IsNullOrEmpty(caption) ? "" : caption + " ") + text
                             + (button == MessageBoxButton.OKCancel ? "  (ok / cancel)" : ""));
            if (button == MessageBoxButton.OK) return MessageBoxResult.OK;
            string answer = current != null ? current.Input.ReadLine() : null;
            return answer != null && answer.Trim() == "ok" ? MessageBoxResult.OK : MessageBoxResult.Cancel;
        }

        void OnUiThread(Action work)
        {
            Run(work);
            RunQueued();
        }

        /// <summary>As on the phone, an exception the app leaves unhandled ends it.</summary>
        static void Run(Action work)
        {
            try
            {
                work();
            }
            catch (Exception e) when (!(e is PhoneException))
            {
                Exception thrown = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                if (Application.Current == null || !Application.Current.RaiseUnhandledException(thrown)) throw;
            }
        }

        PhoneApplicationPage Page() { return (PhoneApplicationPage)frame.Content; }

        static List<Popup> OpenPopups() { lock (Popup.Open) return Popup.Open.ToList(); }

        IEnumerable<Tuple<object, Selector, int>> Popups()
        {
            return OpenPopups().SelectMany(p => Walk(p.Child, null, -1));
        }

        IEnumerable<Tuple<object, Selector, int>> Bar()
        {
            var bar = Page().ApplicationBar;
            if (bar == null || !bar.IsVisible) return Enumerable.Empty<Tuple<object, Selector, int>>();
            return bar.Buttons.Cast<object>().Select(b => Tuple.Create(b, (Selector)null, -1));
        }

        /// <summary>Each visible element with the selector whose item holds it, and that item's index.</summary>
        static IEnumerable<Tuple<object, Selector, int>> Walk(UIElement element, Selector owner, int index)
        {
            if (element == null || element.Visibility == Visibility.Collapsed) yield break;
            yield return Tuple.Create((object)element, owner, index);
            var selector = element as Selector;
            if (selector == null)
            {
                foreach (var child in element.VisualChildren)
                    foreach (var hit in Walk(child, owner, index)) yield return hit;
                yield break;
            }
            for (int i = 0; i < selector.Items.Count; i++)
            {
                // A Pivot's other items show only their headers.
                if (selector is Pivot && i != selector.SelectedIndex) yield return Tuple.Create(selector.Items[i], selector, i);
                else foreach (var hit in Walk(selector.Items[i] as UIElement, selector, i)) yield return hit;
            }
        }

        static bool Matches(object element, string label)
        {
            var named = element as FrameworkElement;
            if (named != null && named.Name != null && named.Name.Trim() == label) return true;
            string shown = element is ApplicationBarIconButton ? ((ApplicationBarIconButton)element).Text
                         : element is TextBlock ? ((TextBlock)element).Text
                         : element is PivotItem ? ((PivotItem)element).Header as string
                         : element is ToggleSwitch ? ((ToggleSwitch)element).Header as string : null;
            return shown != null && shown.Trim() == label;
        }

        static void Render(StringBuilder text, UIElement element, int depth)
        {
            if (element == null || element.Visibility == Visibility.Collapsed) return;
            string line = Line(element);
            if (line != null)
            {
                string indent = new string(' ', depth * 2);
                text.Append(indent).AppendLine(line.Replace("\r\n", "\n").Replace("\n", "\n" + indent));
            }
            foreach (var child in element.VisualChildren)
                Render(text, child, depth + (line != null || element is ItemsControl ? 1 : 0));
        }

        static string Line(UIElement element)
        {
            if (element is TextBlock) return ((TextBlock)element).Text;
            if (element is TextBox) return "[" + ((TextBox)element).Name + ": " + ((TextBox)element).Text + "]";
            if (element is Button) return "(" + ((Button)element).Name + ")";
            var toggle = element as ToggleSwitch;
            if (toggle != null) return ("" + toggle.Header).Trim() + "  " + toggle.Content;
            var pivot = element as Pivot;
            if (pivot == null) return null;
            return string.Join("   ", pivot.Items.OfType<PivotItem>().Select((item, i) => i == pivot.SelectedIndex ? "[" + item.Header + "]" : "" + item.Header));
        }
    }
}
