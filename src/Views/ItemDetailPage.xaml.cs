/*
 * Builds the station page from its markup, with a fresh ItemDetailViewModel as its binding
 * context.
 */
using Abfahrtsmonitor.ViewModels;
using Xamarin.Forms;

namespace Abfahrtsmonitor.Views
{
    public partial class ItemDetailPage : ContentPage
    {
        public ItemDetailPage()
        {
            InitializeComponent();
            BindingContext = new ItemDetailViewModel();
        }
    }
}
