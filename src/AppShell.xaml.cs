/*
 * Builds the Shell from its markup and registers ItemDetailPage as a route, so GoToAsync can push
 * it by name.
 */
using Abfahrtsmonitor.Views;
using Xamarin.Forms;

namespace Abfahrtsmonitor
{
    public partial class AppShell : Shell
    {
        public AppShell()
        {
            InitializeComponent();
            Routing.RegisterRoute(nameof(ItemDetailPage), typeof(ItemDetailPage));
        }
    }
}
