/*
 * Serves stations from one list per instance, which starts with two seeded entries and is looked
 * up by Id; every method finishes at once through Task.FromResult.
 */
using Abfahrtsmonitor.Models;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Abfahrtsmonitor.Services
{
    /// <summary>
    /// Keeps the saved stations in memory. A station starts without a saved filter.
    /// </summary>
    public class DataStore : IDataStore<Item>
    {
        readonly List<Item> items = new List<Item>()
        {
            new Item { Id = "8100002", Text = "Salzburg Hbf", Description = "" },
            new Item { Id = "8103000", Text = "Wien Hbf", Description = "" },
        };

        public Task<bool> UpdateItemAsync(Item item)
        {
            // Replaces the matching item in place; an unknown Id makes FindIndex return -1 and the
            // indexer throw ArgumentOutOfRangeException, so this never adds.
            items[items.FindIndex(arg => arg.Id == item.Id)] = item;
            return Task.FromResult(true);
        }

        public Task<bool> DeleteItemAsync(string id)
        {
            return Task.FromResult(items.RemoveAll(arg => arg.Id == id) > 0);
        }

        public Task<Item> GetItemAsync(string id)
        {
            return Task.FromResult(items.FirstOrDefault(arg => arg.Id == id));
        }

        public Task<IEnumerable<Item>> GetItemsAsync()
        {
            // ToList hands out a copy, so a caller's enumeration is unaffected by later updates or
            // deletes.
            return Task.FromResult<IEnumerable<Item>>(items.ToList());
        }
    }
}
