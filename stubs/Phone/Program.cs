// Stand-in for the phone and Xamarin.Forms' platform renderer; not part of the app. There is no
// phone here: this starts the real App, prints the current page as text and reads typed taps.
using Abfahrtsmonitor;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
    /// <summary>What the phone's platform would do for Xamarin.Forms; OpenUriAction is the browser.</summary>
    public class PhonePlatform : IPlatformServices, ISystemResourcesProvider
    {
        public Uri OpenedUri { get; private set; }

        public static PhonePlatform Start()
        {
            var platform = new PhonePlatform();
            Device.PlatformServices = platform;
            DependencyService.RegisterSingleton<ISystemResourcesProvider>(platform);
            return platform;
        }

        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        public bool IsInvokeRequired => false;
        public string RuntimePlatform => "Phone";
        /// <summary>
        /// Always Light here, whereas a device reports its current system theme.
        /// </summary>
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        /// <summary>
        /// Runs the action at once on the calling thread; on a real device Xamarin.Forms queues it
        /// to the UI thread.
        /// </summary>
        public void BeginInvokeOnMainThread(Action action) => action();
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
        /// <summary>
        /// Every named size is 14 here, while real platforms return a font size that depends on the
        /// NamedSize and the platform.
        /// </summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => 14;
        public Color GetNamedColor(string name) => Color.Default;
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest();
        public void OpenUriAction(Uri uri)
        {
            // Only records and prints the URI, where a real platform hands it to the browser or a
            // matching app.
            OpenedUri = uri;
            Console.WriteLine("Browser öffnet: " + uri);
        }
        public Ticker CreateTicker() => throw new NotSupportedException();
        public string GetHash(string input) => throw new NotSupportedException();
        public string GetMD5Hash(string input) => throw new NotSupportedException();
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
        public void QuitApplication() => Environment.Exit(0);
        /// <summary>
        /// Throws here, so Device.StartTimer cannot run; real platforms call the callback every
        /// interval until it returns false.
        /// </summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback) => throw new NotSupportedException();
    }

    static class Program
    {
        static readonly List<Action> taps = new List<Action>();

        public static void Main()
        {
            PhonePlatform.Start();
            Application.Current = new App();
            var shell = (Shell)Application.Current.MainPage;
            ((IPageController)shell).SendAppearing();
            while (true)
            {
                Console.WriteLine(string.Join(Environment.NewLine, Show(shell)));
                Console.Write("> ");
                var line = Console.ReadLine();
                if (line == null) break;
                if (line.Trim() == "back") shell.SendBackButtonPressed();
                else if (int.TryParse(line, out var n) && n > 0 && n <= taps.Count) taps[n - 1]();
            }
        }

        /// <summary>The Shell's current page as lines of text; each tappable element gets a number.</summary>
        static List<string> Show(Shell shell)
        {
            taps.Clear();
            ((IShellContentController)shell.CurrentItem.CurrentItem.CurrentItem).GetOrCreateContent();
            var page = shell.CurrentPage;
            var lines = new List<string> { "=== " + page.Title + " ===" };
            lines.AddRange(Render(page));
            lines.AddRange(page.ToolbarItems.Select(t => Tap(t.Text, ((IMenuItemController)t).Activate)));
            lines.Add(string.Join("  ", shell.CurrentItem.Items.Select(section => Tap(section.Title, () => shell.CurrentItem.CurrentItem = section))));
            return lines;
        }

        static string Tap(string text, Action action)
        {
            taps.Add(action);
            return $"[{taps.Count}] {text}";
        }

        static List<string> Render(Element element)
        {
            var lines = new List<string>();
            if (element is VisualElement visual && !visual.IsVisible) return lines;
            switch (element)
            {
                case Label label when label.FormattedText != null:
                    lines.Add(string.Concat(label.FormattedText.Spans.Select(span => span.Text)));
                    break;
                case Label label:
                    lines.Add(label.Text);
                    break;
                case Button button:
                    lines.Add(Tap(button.Text, ((IButtonController)button).SendClicked));
                    break;
                case CheckBox checkBox:
                    lines.Add(Tap(checkBox.IsChecked ? "[x]" : "[ ]", () => checkBox.IsChecked = !checkBox.IsChecked));
                    break;
                case WebView webView:
                    lines.Add("WebView: " + (webView.Source as UrlWebViewSource)?.Url);
                    break;
                case SelectableItemsView list:
                    foreach (var item in list.ItemsSource)
                    {
                        var entry = (View)list.ItemTemplate.CreateContent();
                        entry.BindingContext = item;
                        lines.Add(Tap(string.Join(" ", Render(entry)), () => list.SelectedItem = item));
                    }
                    break;
                default:
                    foreach (var child in ((IElementController)element).LogicalChildren)
                        lines.AddRange(Render(child));
                    break;
            }
            // A horizontal row, such as a checkbox beside its label, is shown on one line.
            if (element is StackLayout row && row.Orientation == StackOrientation.Horizontal && lines.Count > 1)
                return new List<string> { string.Join(" ", lines) };
            return lines;
        }
    }
}
