/*
 * A store task entity keyed by the string id given to its constructor, with plain settable
 * properties for the requesting, assigned and last-modifying location and user, the times, status
 * and lines.
 */
using System;
using System.Collections.Generic;
using MelriVik.Omni.Inventory.Core.Domain.Base;

namespace MelriVik.Omni.Inventory.Core.Domain
{
    /// <summary>
    /// A task handed between store staff, with who requested, holds and last changed it, and its
    /// lines.
    /// </summary>
    public class OmniTask : Entity, IAggregateRoot
    {
        public OmniTask(string id)
            : base(id)
        {
        }

        public string AssignLocation { get; set; }
        public string AssignUser { get; set; }
        public string AssignUserName { get; set; }
        /// <summary>
        /// When unset, both DateTime values hold DateTime.MinValue.
        /// </summary>
        public DateTime CreateTime { get; set; }
        /// <summary>
        /// The constructor does not create this list, so it stays null until a caller sets it.
        /// </summary>
        public List<OmniTaskLine> Lines { get; set; }
        public string ModifyLocation { get; set; }
        public DateTime ModifyTime { get; set; }
        public string ModifyUser { get; set; }
        public string RequestLocation { get; set; }
        public string RequestUser { get; set; }
        public string RequestUserName { get; set; }
        public OmniTaskStatus Status { get; set; }
        public string StoreId { get; set; }
        public string Type { get; set; }
        public string TransactionId { get; set; }
    }
}
