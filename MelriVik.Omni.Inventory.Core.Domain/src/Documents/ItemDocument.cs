/*
 * Carries two item numbers and two variants, passed to the server's item-document list query.
 */
namespace MelriVik.Omni.Inventory.Core.Domain.Documents
{
    public class ItemDocument
    {
        public string ItemNo1 { get; set; }
        public string ItemNo2 { get; set; }
        public string Variant1 { get; set; }
        public string Variant2 { get; set; }
    }
}
