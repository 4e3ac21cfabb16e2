/*
 * Holds the station list and turns a selection into Shell navigation to the station page. Each
 * time the list page appears, the selection is cleared first and Items is then refilled from the
 * store, so tapping the same station again still counts as a change.
 */
using Abfahrtsmonitor.Models;
using Abfahrtsmonitor.Views;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace Abfahrtsmonitor.ViewModels
{
    public class ItemsViewModel : BaseViewModel
    {
        private Item selectedItem;

        public ObservableCollection<Item> Items { get; } = new ObservableCollection<Item>();

        public Command LoadItemsCommand { get; }

        public ItemsViewModel()
        {
            Title = "Stationen";
            LoadItemsCommand = new Command(async () =>
            {
                // Clearing first keeps repeated loads from duplicating entries.
                Items.Clear();
                foreach (var item in await DataStore.GetItemsAsync())
                    Items.Add(item);
            });
        }

        /// <summary>
        /// Selecting a station opens its page; Shell hands the id to ItemDetailViewModel.ItemId.
        /// </summary>
        public Item SelectedItem
        {
            get => selectedItem;
            set
            {
                SetProperty(ref selectedItem, value);
                // Null only clears the selection; a station with Id 8100002 navigates to
                // ItemDetailPage?ItemId=8100002.
                if (value != null)
                    Shell.Current.GoToAsync($"{nameof(ItemDetailPage)}?{nameof(ItemDetailViewModel.ItemId)}={value.Id}");
            }
        }

        public void OnAppearing()
        {
            SelectedItem = null;
            LoadItemsCommand.Execute(null);
        }
    }
}
