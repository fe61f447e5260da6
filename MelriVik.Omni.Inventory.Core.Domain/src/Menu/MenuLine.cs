namespace MelriVik.Omni.Inventory.Core.Domain.Menu
{
    /// <summary>
    /// One line of a menu as replicated, all values as text. CodeType "0" makes Code a submenu id,
    /// "1" makes it an action code.
    /// </summary>
    public class MenuLine
    {
        public string MenuID { get; set; }
        public string LineId { get; set; }
        public string Text { get; set; }
        public string CodeType { get; set; }
        public string Code { get; set; }
        public string Bitmap { get; set; }
        public string Status { get; set; }
        public string OriginalCodeType { get; set; }
        public string MaskType { get; set; }
        public string MaskGroupId { get; set; }
        public string MaskId { get; set; }
        public string VendorId { get; set; }
        public string CustomerId { get; set; }
        public string LocationCode { get; set; }
        public string CardView { get; set; }
        public string ItemNo { get; set; }
    }
}
