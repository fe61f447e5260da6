/*
 * Holds a journal's type and its lines, and derives line counts and quantity totals, either across
 * all lines or for one area id. The counts fall back to a number set through NumberOfJournalLines
 * whenever the line list is empty.
 */
using System.Collections.Generic;
using MelriVik.Omni.Inventory.Core.Domain.Base;
using System.Linq;

namespace MelriVik.Omni.Inventory.Core.Domain.Masks
{
    public class Journal : Entity
    {
        private JournalType journalType;
        private List<JournalLine> journalLines;
        private int tempJournalLineCount;

        public Journal(string id, JournalType journalType)
            : base(id)
        {
            journalLines = new List<JournalLine>();
            this.journalType = journalType;
            tempJournalLineCount = 0;
        }

        /// <summary>
        /// Type of the worksheet
        /// </summary>
        public JournalType JournalType { get { return journalType; } }

        /// <summary>
        /// Lines included on the worksheet
        /// </summary>
        public List<JournalLine> JournalLines { get { return journalLines; } set{journalLines = value;} }

        /// <summary>
        /// Returns the real line count once the list has any line; with an empty list it returns
        /// the last value assigned here, initially 0.
        /// </summary>
        public int NumberOfJournalLines
        {
            get
            {
                if (journalLines.Count > 0)
                    return journalLines.Count;
                else
                    return tempJournalLineCount;
            }
            set
            {
                tempJournalLineCount = value;
            }
        }

        /// <summary>
        /// With an empty list this returns the fallback count for any areaId, not 0; for example, a
        /// fallback of 5 gives 5 for every area.
        /// </summary>
        public int NumberOfJournalLinesWithArea(string areaId)
        {
            if (journalLines.Count > 0)
                return journalLines.Count(line => line.AreaId == areaId);
            else
                return tempJournalLineCount;
        }

        /// <summary>
        /// Sums Qty over all lines without checking Voided; a null or empty list gives 0.
        /// </summary>
        public decimal NumberOfItemsInJournalLines
        {
            get
            {
                decimal items = 0;
                if (journalLines != null)
                {
                    foreach (JournalLine line in journalLines)
                    {                        
                        items = items + line.Qty;
                    }
                }
                return items;
            }
        }

        /// <summary>
        /// Example: lines (A, 2), (B, 3), (A, 1.5) give 3.5 for area A; the area match is exact,
        /// case-sensitive string equality.
        /// </summary>
        public decimal NumberOfItemsInJournalLinesWithArea(string areaId)
        {
            decimal items = 0;
            if (journalLines != null)
            {
                foreach (JournalLine line in journalLines)
                {
                    if(line.AreaId == areaId)
                       items = items + line.Qty;
                }
            }
            return items;
        }
    }
}
