/*
 * Declares journal line storage keyed by mask id: list or count a mask's lines, save, update or
 * delete one line, or delete all lines of that mask.
 */
using System.Collections.Generic;

namespace MelriVik.Omni.Inventory.Core.Domain.Masks
{
    public interface IJournalLineRepository
    {
        List<JournalLine> JournalLinesGetByMaskId(string maskId);
        int JournalLinesGetCount(string maskId);
        void JournalLineSave(JournalLine journalLine, string maskId);
        void JournalLineUpdate(JournalLine journalLine, string maskId);
        void JournalLineDelete(JournalLine journalLine, string maskId);
        void JournalLinesDeleteAll(string maskId);
    }
}
