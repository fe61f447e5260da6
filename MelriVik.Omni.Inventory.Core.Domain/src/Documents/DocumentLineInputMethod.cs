/*
 * Lists the two ways a document line is entered: scan or keyboard.
 */
namespace MelriVik.Omni.Inventory.Core.Domain.Documents
{
    public enum DocumentLineInputMethod
    {
        Scan,
        KeyboardEntry  
    }
}
