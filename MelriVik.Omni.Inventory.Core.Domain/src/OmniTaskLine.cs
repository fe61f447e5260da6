/*
 * Holds a task line as a plain settable record: which item and variant it covers with their
 * descriptions, its line number, the quantity and status, the task id, and the user, location and
 * time of the last change.
 */
using System;
using MelriVik.Omni.Inventory.Core.Domain.Base;

namespace MelriVik.Omni.Inventory.Core.Domain
{
    /// <summary>
    /// One item (and variant) of an OmniTask with its quantity and status.
    /// </summary>
    public class OmniTaskLine : Entity
    {
        /// <summary>
        /// The id goes to the Entity base. Every other property keeps its default until set: null
        /// strings, zero quantity and line number, and DateTime.MinValue.
        /// </summary>
        public OmniTaskLine(string id)
            : base(id)
        {
        }

        public string ItemId { get; set; }
        public string ItemDescription { get; set; }
        public string VariantId { get; set; }
        public string VariantDescription { get; set; }
        public int LineNumber { get; set; }
        public string ModifyLocation { get; set; }
        public DateTime ModifyTime { get; set; }
        public string ModifyUser { get; set; }
        public OmniTaskLineStatus Status { get; set; }
        public string TaskId { get; set; }
        public decimal Quantity { get; set; }
    }
}
