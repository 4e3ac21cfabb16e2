namespace Abfahrtsmonitor.Models
{
    /// <summary>
    /// A saved station: Id is its ÖBB station id, Text its name, Description its product filter.
    /// </summary>
    public class Item
    {
        public string Id { get; set; }
        public string Text { get; set; }
        public string Description { get; set; }
    }
}
