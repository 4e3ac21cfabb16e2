using Abfahrtsmonitor;
using Abfahrtsmonitor.Models;
using Abfahrtsmonitor.Services;
using Abfahrtsmonitor.ViewModels;
using Abfahrtsmonitor.Views;
using Phone;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xunit;

// Xamarin.Forms keeps global state, so all tests stay in this one class and run one after another.
public class AppTests
{
    /// <summary>
    /// Shared by every test, so OpenedUri keeps the last URI any test opened.
    /// </summary>
    static readonly PhonePlatform platform;
    readonly Shell shell;

    /// <summary>
    /// Installs Device.PlatformServices once, before the first App is built.
    /// </summary>
    static AppTests() => platform = PhonePlatform.Start();

    public AppTests()
    {
        // DependencyService keeps the first store for the whole process; each test starts with a fresh one.
        DependencyService.Register<IDataStore<Item>, DataStore>();
        Application.Current = new App();
        shell = (Shell)Application.Current.MainPage;
        ((IPageController)shell).SendAppearing();
    }

    /// <summary>
    /// Makes the selected ShellContent create its page if it has not yet, so CurrentPage gives the
    /// page the shell is on.
    /// </summary>
    Page CurrentPage()
    {
        ((IShellContentController)shell.CurrentItem.CurrentItem.CurrentItem).GetOrCreateContent();
        return shell.CurrentPage;
    }

    /// <summary>
    /// With no match given it takes the first T in descendant order; First throws if nothing
    /// matches, which fails the test.
    /// </summary>
    static T Find<T>(Page page, System.Func<T, bool> match = null) where T : Element =>
        ((IElementController)page).Descendants().OfType<T>().First(match ?? (_ => true));

    static void Tap(Page page, string text) => ((IButtonController)Find<Button>(page, b => b.Text == text)).SendClicked();

    /// <summary>
    /// Takes the index-th WebView in tree order; the tests read 0 as the departure board and 1 as
    /// the arrival board, as their asserted boardType values show.
    /// </summary>
    static string Board(Page page, int index) =>
        ((UrlWebViewSource)((IElementController)page).Descendants().OfType<WebView>().ElementAt(index).Source).Url;

    /// <summary>
    /// Relies on the first checkbox sitting two levels below the filter panel, whose IsVisible the
    /// Filter buttons toggle.
    /// </summary>
    static VisualElement FilterPanel(Page page) => (VisualElement)Find<CheckBox>(page).Parent.Parent;

    Page OpenStation(string id)
    {
        var list = Find<CollectionView>(CurrentPage());
        // Setting SelectedItem runs ItemsViewModel's setter, which navigates to the station page,
        // so the next CurrentPage is that page; the list must be showing first.
        list.SelectedItem = list.ItemsSource.Cast<Item>().First(item => item.Id == id);
        return CurrentPage();
    }

    [Fact]
    public void AboutShowsVersionAndOpensFacebook()
    {
        shell.CurrentItem.CurrentItem = shell.CurrentItem.Items.First(section => section.Title == "Über");
        var page = CurrentPage();

        Assert.Equal("Über", page.Title);
        var version = Find<Label>(page, l => l.FormattedText?.Spans[0].Text == "Version: ").FormattedText.Spans[1].Text;
        Assert.Equal(typeof(App).Assembly.GetName().Version.ToString(), version);
        // The command calls Device.OpenUri, which reaches PhonePlatform.OpenUriAction and sets
        // OpenedUri.
        Tap(page, "Facebook-Seite öffnen");
        Assert.Equal("https://www.facebook.com/Abfahrtsmonitor", platform.OpenedUri.ToString());
    }

    [Fact]
    public void OpeningAStationShowsItsBoards()
    {
        var page = OpenStation("8100002");

        Assert.IsType<ItemDetailPage>(page);
        Assert.Equal("Salzburg Hbf", page.Title);
        Assert.Contains("evaId=8100002&boardType=dep&productsFilter=1011111111011&", Board(page, 0));
        Assert.Contains("evaId=8100002&boardType=arr&productsFilter=1011111111011&", Board(page, 1));
        Assert.Contains("eqstops=false", Board(page, 0));
    }

    [Fact]
    public void FilterButtonShowsAndHidesThePanel()
    {
        var page = OpenStation("8100002");
        Assert.False(FilterPanel(page).IsVisible);
        Tap(page, "Filter");
        Assert.True(FilterPanel(page).IsVisible);
        Tap(page, "Filter ausblenden");
        Assert.False(FilterPanel(page).IsVisible);
        Assert.NotNull(Find<Button>(page, b => b.Text == "Filter"));
    }

    [Fact]
    public async Task AppliedFilterReloadsBoardsAndIsSaved()
    {
        var page = OpenStation("8103000");
        Tap(page, "Filter");
        // Unchecking only the first checkbox turns the filter into 0011111011 in both URLs and in
        // the saved Description.
        Find<CheckBox>(page).IsChecked = false;
        Tap(page, "Filter anwenden");

        Assert.False(FilterPanel(page).IsVisible);
        Assert.Contains("boardType=dep&productsFilter=0011111011&", Board(page, 0));
        Assert.Contains("boardType=arr&productsFilter=0011111011&", Board(page, 1));
        Assert.Equal("0011111011", (await DependencyService.Get<IDataStore<Item>>().GetItemAsync("8103000")).Description);

        // Going back returns to the list, so OpenStation can find the CollectionView and open a
        // new station page that reads the filter from the store.
        shell.SendBackButtonPressed();
        var ticks = ((IElementController)OpenStation("8103000")).Descendants().OfType<CheckBox>().Select(c => c.IsChecked);
        Assert.Equal(new[] { false, false, true, true, true, true, true, true, true }, ticks);
    }

    [Fact]
    public async Task RemovingAStationReturnsToTheListWithoutIt()
    {
        var page = OpenStation("8100002");
        ((IMenuItemController)page.ToolbarItems.Single(t => t.Text == "Löschen")).Activate();

        // Activating Löschen removed the station from the store and went back to the list page,
        // which reloaded without it.
        Assert.Null(await DependencyService.Get<IDataStore<Item>>().GetItemAsync("8100002"));
        var list = Find<CollectionView>(CurrentPage());
        Assert.Equal(new[] { "Wien Hbf" }, list.ItemsSource.Cast<Item>().Select(item => item.Text));
    }

    [Fact]
    public async Task ShortSavedFilterFallsBackToDefault()
    {
        // A saved Description of only three digits is not used; the page builds its URLs with the
        // 13-digit default.
        await DependencyService.Get<IDataStore<Item>>().UpdateItemAsync(new Item { Id = "8100002", Text = "Salzburg Hbf", Description = "101" });
        var page = OpenStation("8100002");

        Assert.Contains("productsFilter=1011111111011&", Board(page, 0));
    }

    /// <summary>Hands the station page any id, as a station saved with that id would.</summary>
    class AnyStation : IDataStore<Item>
    {
        /// <summary>
        /// Any id yields a station named after it with no Description; writes and deletes report
        /// success and change nothing.
        /// </summary>
        public Task<Item> GetItemAsync(string id) => Task.FromResult(new Item { Id = id, Text = "Station " + id });
        public Task<bool> UpdateItemAsync(Item item) => Task.FromResult(true);
        public Task<bool> DeleteItemAsync(string id) => Task.FromResult(true);
        public Task<IEnumerable<Item>> GetItemsAsync() => Task.FromResult(Enumerable.Empty<Item>());
    }

    /// <summary>
    /// Registers AnyStation as the store and sets ItemId directly, without Shell navigation, so any
    /// id can be tried.
    /// </summary>
    static ItemDetailPage StationPage(string id)
    {
        DependencyService.RegisterSingleton<IDataStore<Item>>(new AnyStation());
        var page = new ItemDetailPage();
        ((ItemDetailViewModel)page.BindingContext).ItemId = id;
        return page;
    }

    /// <summary>
    /// Only ids from 1100000 through 1999999 give eqstops=true; 1099999 and 2000000 sit just
    /// outside that range, one on each side.
    /// </summary>
    [Theory]
    [InlineData("1099999", "false")]
    [InlineData("1100000", "true")]
    [InlineData("1999999", "true")]
    [InlineData("2000000", "false")]
    public void EqstopsOnlyForIdsFrom1100000Below2000000(string id, string eqstops)
    {
        Assert.Contains("&eqstops=" + eqstops + "&", Board(StationPage(id), 0));
    }

    [Fact]
    public void NonNumericIdLeavesBoardsAsTheyWere()
    {
        var page = StationPage("8100002");
        ((ItemDetailViewModel)page.BindingContext).ItemId = "Salzburg";

        // The non-numeric id leaves both boards on the URLs built for 8100002.
        Assert.Contains("evaId=8100002&", Board(page, 0));
        Assert.Contains("evaId=8100002&", Board(page, 1));
    }
}
