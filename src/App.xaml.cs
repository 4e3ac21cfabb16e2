/*
 * Registers DataStore before building the Shell, so pages created by the Shell can resolve the
 * store.
 */
using Abfahrtsmonitor.Services;
using Xamarin.Forms;

namespace Abfahrtsmonitor
{
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();

            DependencyService.Register<DataStore>();
            MainPage = new AppShell();
        }
    }
}
