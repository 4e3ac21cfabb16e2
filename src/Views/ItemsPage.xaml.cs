/*
 * Station list page; it keeps its ItemsViewModel and has it clear the selection and reload the
 * stations each time the page appears.
 */
using Abfahrtsmonitor.ViewModels;
using Xamarin.Forms;

namespace Abfahrtsmonitor.Views
{
    public partial class ItemsPage : ContentPage
    {
        readonly ItemsViewModel viewModel;

        public ItemsPage()
        {
            InitializeComponent();
            BindingContext = viewModel = new ItemsViewModel();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            viewModel.OnAppearing();
        }
    }
}
