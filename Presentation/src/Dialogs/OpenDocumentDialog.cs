/*
 * Builds a yes/no alert describing one document and runs the given action only when Yes is
 * pressed. Show assembles the message line by line: the optional number and member name, then the
 * line count, the rounded quantity left, a blank line and the question.
 */
using System;
using System.Collections.Generic;
using Android.App;
using MelriVik.Omni.Inventory.Core.Domain.Documents;
using AlertDialog = Android.Support.V7.App.AlertDialog;

namespace Presentation.Dialogs
{
    /// <summary>
    /// Asks whether to open a document, showing its number, its vendor, customer or location,
    /// its lines and the quantity left. Yes calls the open action; No does nothing.
    /// </summary>
    public class OpenDocumentDialog
    {
        private readonly Document document;
        private readonly Action onOpen;

        public OpenDocumentDialog(Document document, Action onOpen)
        {
            this.document = document;
            this.onOpen = onOpen;
        }

        public void Show(Activity activity)
        {
            var lines = new List<string>();
            // The number is left out when it is empty or only repeats the id, which is already the
            // title.
            if (!string.IsNullOrEmpty(document.DocumentNumber) && document.DocumentNumber != document.Id)
            {
                lines.Add(document.DocumentNumber);
            }
            if (!string.IsNullOrEmpty(document.DocumentMemberName))
            {
                lines.Add(document.DocumentMemberName);
            }
            lines.Add(string.Format(activity.GetString(Resource.String.doc_list_items), document.NumberOfLines));
            // Rounded to two places before formatting, e.g. 12.3456 shows as 12.35.
            lines.Add(string.Format(activity.GetString(Resource.String.doc_list_qty_left), Math.Round(document.QtyLeft, 2)));
            // Once the lines are joined with newlines, this empty entry becomes a blank line
            // between the details and the question.
            lines.Add(string.Empty);
            lines.Add(activity.GetString(Resource.String.msg_open_document));

            new AlertDialog.Builder(activity)
                .SetTitle(document.Id)
                .SetMessage(string.Join("\n", lines))
                .SetPositiveButton(Resource.String.lbl_yes, (sender, args) => onOpen())
                .SetNegativeButton(Resource.String.lbl_no, (sender, args) => { })
                .Show();
        }
    }
}
