/*
 * Xamarin.Forms content page whose constructor builds its layout from XAML markup.
 */
using Xamarin.Forms;

namespace Abfahrtsmonitor.Views
{
    public partial class AboutPage : ContentPage
    {
        public AboutPage()
        {
            InitializeComponent();
        }
    }
}
