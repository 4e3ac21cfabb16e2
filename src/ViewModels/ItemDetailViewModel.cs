/*
 * Backs a station detail page: it loads one stored item by its id, turns the item's description
 * into a string of '1'/'0' product-filter flags, and builds two station-board web addresses, one
 * for departures and one for arrivals, from the id and that filter. Shell navigation sets ItemId,
 * which starts LoadItemId, and that fills the checkbox flags through calcCheckBoxes and then the
 * two URLs. When the user applies the filter, calcFilterString turns the checkboxes back into a
 * flag string and writes it to the store as the item's description, and ReLoadItemId then rebuilds
 * the flags and URLs. A visibility flag toggles the filter panel and the text of its button.
 */
using Abfahrtsmonitor.Models;
using System;
using System.ComponentModel;
using System.Diagnostics;
using Xamarin.Forms;

namespace Abfahrtsmonitor.ViewModels
{
    /// <summary>
    /// Shell copies the navigation query parameter named ItemId into the ItemId property, whose
    /// setter starts the load.
    /// </summary>
    [QueryProperty(nameof(ItemId), nameof(ItemId))]
    public class ItemDetailViewModel : BaseViewModel, INotifyPropertyChanged
    {
        private string itemId;
        private string text;
        private string description;
        private string monitorDepWebViewSource;
        private string monitorArrWebViewSource;

        /// <summary>
        /// Each FilterNChecked mirrors one character of the filter string: Filter1 to Filter7 use
        /// indexes 0 to 6, and Filter9 and Filter10 use indexes 8 and 9. No property covers index
        /// 7.
        /// </summary>
        public bool Filter1Checked { get; set; }
        public bool Filter2Checked { get; set; }
        public bool Filter3Checked { get; set; }
        public bool Filter4Checked { get; set; }
        public bool Filter5Checked { get; set; }
        public bool Filter6Checked { get; set; }
        public bool Filter7Checked { get; set; }
        public bool Filter9Checked { get; set; }
        public bool Filter10Checked { get; set; }


        private bool filterDisplayed = false;
        /// <summary>
        /// The text is derived only from FilterDisplayed, so the setter ignores assigned values.
        /// </summary>
        public string FilterButtonText
        {
            get
            {
                if (FilterDisplayed) return ("Filter ausblenden"); else return ("Filter");
            }
            set
            {

            }
        }
        public bool FilterDisplayed
        {
            get { return filterDisplayed; }
            // SetProperty comes from the base class. The two explicit notifications go through
            // this class's own PropertyChanged event, which hides the base event, so views bound
            // to this type see both FilterDisplayed and FilterButtonText change.
            set
            {
                SetProperty(ref filterDisplayed, value);
                OnPropertyChanged("FilterDisplayed");
                OnPropertyChanged("FilterButtonText");
            }
        }

        public Command LoadFiltersCommand { get; }
        public Command RemoveItemCommand { get; }
        public Command FilterItemCommand { get; }
        public new event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyname)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyname));
            }
        }
        public Command FilterAnwendenCommand { get; }

        public ItemDetailViewModel()
        {
            RemoveItemCommand = new Command(OnRemoveItem);
            FilterItemCommand = new Command(OnFilterItem);
            FilterAnwendenCommand = new Command(OnFilterAnwendenItem);
        }

        /// <summary>
        /// Sets each checkbox from its flag character, where '1' means checked and any other
        /// character means unchecked, and raises a change notification for each one. A string
        /// shorter than 10 characters is first replaced by the 13-character default. Characters
        /// past index 9 are ignored.
        /// </summary>
        private void calcCheckBoxes()
        {
            if (sProduktFilter.Length < 10)
            {
                sProduktFilter = defaultFilter;
            }
            if (sProduktFilter[0] == '1')
            {
                Filter1Checked = true;
            }
            else
            {
                Filter1Checked = false;
            }
            PropertyChanged(this, new PropertyChangedEventArgs("Filter1Checked"));
            if (sProduktFilter[1] == '1')
            {
                Filter2Checked = true;
            }
            else
            {
                Filter2Checked = false;
            }
            PropertyChanged(this, new PropertyChangedEventArgs("Filter2Checked"));
            if (sProduktFilter[2] == '1')
            {
                Filter3Checked = true;
            }
            else
            {
                Filter3Checked = false;
            }
            PropertyChanged(this, new PropertyChangedEventArgs("Filter3Checked"));
            if (sProduktFilter[3] == '1')
            {
                Filter4Checked = true;
            }
            else
            {
                Filter4Checked = false;
            }
            PropertyChanged(this, new PropertyChangedEventArgs("Filter4Checked"));
            if (sProduktFilter[4] == '1')
            {
                Filter5Checked = true;
            }
            else
            {
                Filter5Checked = false;
            }
            PropertyChanged(this, new PropertyChangedEventArgs("Filter5Checked"));
            if (sProduktFilter[5] == '1')
            {
                Filter6Checked = true;
            }
            else
            {
                Filter6Checked = false;
            }
            PropertyChanged(this, new PropertyChangedEventArgs("Filter6Checked"));
            if (sProduktFilter[6] == '1')
            {
                Filter7Checked = true;
            }
            else
            {
                Filter7Checked = false;
            }
            PropertyChanged(this, new PropertyChangedEventArgs("Filter7Checked"));
            if (sProduktFilter[8] == '1')
            {
                Filter9Checked = true;
            }
            else
            {
                Filter9Checked = false;
            }
            PropertyChanged(this, new PropertyChangedEventArgs("Filter9Checked"));
            if (sProduktFilter[9] == '1')
            {
                Filter10Checked = true;
            }
            else
            {
                Filter10Checked = false;
            }
            PropertyChanged(this, new PropertyChangedEventArgs("Filter10Checked"));

        }

        /// <summary>
        /// Builds a 10-character flag string in checkbox order, with index 7 always '0'. For
        /// example, all boxes checked except Filter2 gives "1011111011". The result becomes the
        /// description and is sent to the store with the current id and text.
        /// </summary>
        private void calcFilterString()
        {
            string sFilterString = "";
            if (Filter1Checked) sFilterString = sFilterString + "1"; else sFilterString = sFilterString + "0";
            if (Filter2Checked) sFilterString = sFilterString + "1"; else sFilterString = sFilterString + "0";
            if (Filter3Checked) sFilterString = sFilterString + "1"; else sFilterString = sFilterString + "0";
            if (Filter4Checked) sFilterString = sFilterString + "1"; else sFilterString = sFilterString + "0";
            if (Filter5Checked) sFilterString = sFilterString + "1"; else sFilterString = sFilterString + "0";
            if (Filter6Checked) sFilterString = sFilterString + "1"; else sFilterString = sFilterString + "0";
            if (Filter7Checked) sFilterString = sFilterString + "1"; else sFilterString = sFilterString + "0";
            // Index 7 has no checkbox, so a fixed '0' keeps Filter9 and Filter10 at indexes 8 and
            // 9.
            sFilterString = sFilterString + "0";
            if (Filter9Checked) sFilterString = sFilterString + "1"; else sFilterString = sFilterString + "0";
            if (Filter10Checked) sFilterString = sFilterString + "1"; else sFilterString = sFilterString + "0";
            sProduktFilter = sFilterString;
            Description = sProduktFilter;

            Item item = new Item()
            {
                Id = ItemId,
                Text = Text,
                Description = Description,
            };

            DataStore.UpdateItemAsync(item);

        }

        async void OnRemoveItem(object obj)
        {
            await DataStore.DeleteItemAsync(itemId);
            await Shell.Current.GoToAsync("..");
        }
        async void OnFilterItem(object obj)
        {
            // The field is flipped first and then assigned through the property, so the setter's
            // explicit notifications update the panel and the button text.
            filterDisplayed = !filterDisplayed;
            FilterDisplayed = filterDisplayed;
        }
        /// <summary>
        /// Closes the panel, writes the new filter to the store, and then reads the item back so
        /// the checkboxes and both URLs are rebuilt from the stored description.
        /// </summary>
        async void OnFilterAnwendenItem(object obj)
        {
            filterDisplayed = !filterDisplayed;
            FilterDisplayed = filterDisplayed;
            calcFilterString();
            ReLoadItemId();
        }

        /// <summary>
        /// Only the first 10 characters are read as flags, and index 7 among them has no checkbox.
        /// </summary>
        private string defaultFilter = "1011111111011";

        private string sProduktFilter = "";

        public string Id { get; set; }

        public string MonitorDepWebViewSource
        {
            get => monitorDepWebViewSource;
            set => SetProperty(ref monitorDepWebViewSource, value);
        }
        public string MonitorArrWebViewSource
        {
            get => monitorArrWebViewSource;
            set => SetProperty(ref monitorArrWebViewSource, value);
        }


        public string Text
        {
            get => text;
            set => SetProperty(ref text, value);
        }

        public string Description
        {
            get => description;
            set => SetProperty(ref description, value);
        }

        public string ItemId
        {
            get
            {
                return itemId;
            }
            set
            {
                itemId = value;
                // Every assignment starts a new load without awaiting it, including an assignment
                // of the same id again.
                LoadItemId(value);
            }
        }

        public async void ReLoadItemId()
        {
            LoadItemId(itemId);
        }

        /// <summary>
        /// Any failure, such as a missing item or an id that is not numeric, is caught and only
        /// written to the debug log, so the earlier values stay in place.
        /// </summary>
        public async void LoadItemId(string itemId)
        {
            try
            {
                var item = await DataStore.GetItemAsync(itemId);
                Id = item.Id;
                Text = item.Text;
                Title = item.Text;
                Description = item.Description;
                // An empty or whitespace-only description falls back to the default filter.
                // calcCheckBoxes accepts that default because it is at least 10 characters long.
                if ((Description == null) || (Description.Trim().Length == 0)) Description = defaultFilter;
                sProduktFilter = Description;
                calcCheckBoxes();
                // The URL fields are written directly and then announced by hand through this
                // class's event in the two lines that follow.
                monitorDepWebViewSource = createMonitorUrl(Id, sProduktFilter, "dep");
                monitorArrWebViewSource = createMonitorUrl(Id, sProduktFilter, "arr");
                PropertyChanged(this, new PropertyChangedEventArgs("MonitorDepWebViewSource"));
                PropertyChanged(this, new PropertyChangedEventArgs("MonitorArrWebViewSource"));
            }
            catch (Exception)
            {
                Debug.WriteLine("Failed to Load Item");
            }
        }
        /// <summary>
        /// Combines the station id, the board type ("dep" or "arr") and the flag string into query
        /// parameters. Convert.ToInt32 throws when the id is not numeric, and LoadItemId's catch
        /// handles that.
        /// </summary>
        private string createMonitorUrl(string stationsId, string produktFilter, string type)
        {
            int iStationsID = Convert.ToInt32(stationsId);
            string stationsTyp = "";
            // Ids from 1100000 up to but not including 2000000 set eqstops to "true": 1290401
            // gives "true", while 8100002 gives "false".
            if ((iStationsID >= 1100000) && (iStationsID < 2000000))
            {
                stationsTyp = "true";
            }
            else
            {
                stationsTyp = "false";
            }
            // This offset is always 0 in the generated address.
            int additionalTime = 0;
            string url = "https://fahrplan.oebb.at/bin/stboard.exe/dn?L=vs_scotty.vs_liveticker&evaId="
                    + stationsId + "&boardType=" + type + "&productsFilter=" + produktFilter +
                    "&dirInput=&tickerID=dep&start=yes&eqstops=" + stationsTyp + "&showJourneys=40"
                    + "&additionalTime=" + additionalTime.ToString();
            return url;
        }

    }
}
