using MelriVik.Omni.Inventory.Core.Domain.Base;

namespace MelriVik.Omni.Inventory.Core.Domain.Documents
{
    /// <summary>
    /// Value object that represent a document to be created
    /// </summary>
    public class CreateDocumentValue : Entity
    {
        #region Properties
        public string Name { get; set; }
        public string ExpectedDate { get; set; }

        #endregion

        /// <summary>
        /// Name and ExpectedDate start null until set; ExpectedDate is held as text, not a
        /// DateTime.
        /// </summary>
        public CreateDocumentValue(string id)
            : base(id)
        {

        }
    }
}
