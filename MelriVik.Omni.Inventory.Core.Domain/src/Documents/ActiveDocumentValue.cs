/*
 * Holds a document summary keyed by id, with a name and an expected date kept as a raw string, and
 * formats it as a label.
 */
using MelriVik.Omni.Inventory.Core.Domain.Base;


namespace MelriVik.Omni.Inventory.Core.Domain.Documents
{
    /// <summary>
    /// Value object that represent a active document object
    /// </summary>
    public class ActiveDocumentValue : Entity
    {
        #region Properties

        public string Name { get; set; }
        public string ExpectedDate { get; set; }


        #endregion

        public ActiveDocumentValue(string id)
            : base(id)
        {

        }

        public override string ToString()
        {
            // For Id "A1" and Name "Stock" this gives "ID:A1 Stock"; a null Name just leaves
            // "ID:A1 ".
            return "ID:" + Id + " " + Name;
        }
    }

}
