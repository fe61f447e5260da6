// Stand-in for the back-office service's task contracts (see Data.cs).
using System;
using System.Collections.Generic;
using MelriVik.Omni.Inventory.Core.Domain;

namespace LSOmni.Contracts.Data.OmniTask
{
    public class OmniTask
    {
        public string Id { get; set; }
        public string Type { get; set; }
        public OmniTaskStatus Status { get; set; }
        public string StoreId { get; set; }
        public string TransactionId { get; set; }
        public DateTime CreateTime { get; set; }
        public string RequestUser { get; set; }
        public string RequestUserName { get; set; }
        public string RequestLocation { get; set; }
        public string AssignUser { get; set; }
        public string AssignUserName { get; set; }
        public string AssignLocation { get; set; }
        public DateTime ModifyTime { get; set; }
        public string ModifyUser { get; set; }
        public string ModifyLocation { get; set; }
        public List<OmniTaskLine> Lines { get; set; }
    }

    public class OmniTaskLine
    {
        public string Id { get; set; }
        public string TaskId { get; set; }
        public int LineNumber { get; set; }
        public string ItemId { get; set; }
        public string ItemName { get; set; }
        public string VariantId { get; set; }
        public string VariantName { get; set; }
        public decimal Quantity { get; set; }
        public OmniTaskLineStatus Status { get; set; }
        public DateTime ModifyTime { get; set; }
        public string ModifyUser { get; set; }
        public string ModifyLocation { get; set; }
    }
}
