/*
 * Asks for a document id and passes it, trimmed, to the callback given at construction. Show
 * builds the dialog and makes this object the field's editor-action listener, so both the OK
 * button and the keyboard's Done action end in Search. A blank entry calls nothing.
 */
using System;
using Android.App;
using Android.Runtime;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using Presentation.Utils.Utils;
using AlertDialog = Android.Support.V7.App.AlertDialog;

namespace Presentation.Dialogs
{
    /// <summary>
    /// Asks for the id of a document to search for. OK (or Done on the keyboard) hands on the id
    /// typed, trimmed; a blank id closes the dialog without a search. Cancel does nothing.
    /// </summary>
    public class DocumentSearchDialog : Java.Lang.Object, TextView.IOnEditorActionListener
    {
        private readonly Action<string> onDocumentId;
        /// <summary>
        /// Show sets this field; OnEditorAction needs it to close the dialog itself.
        /// </summary>
        private AlertDialog dialog;
        private EditText documentIdEditText;

        public DocumentSearchDialog(Action<string> onDocumentId)
        {
            this.onDocumentId = onDocumentId;
        }

        public void Show(Activity activity, string title)
        {
            View view = ViewUtils.Inflate(LayoutInflater.From(activity), Resource.Layout.dialog_document_search, null);

            documentIdEditText = view.FindViewById<EditText>(Resource.Id.documentIdEditText);
            documentIdEditText.SetOnEditorActionListener(this);

            dialog = new AlertDialog.Builder(activity)
                .SetTitle(title)
                .SetView(view)
                .SetPositiveButton(Resource.String.lbl_ok, (sender, args) => Search())
                .SetNegativeButton(Resource.String.lbl_cancel, (sender, args) => { })
                .Show();

            documentIdEditText.RequestFocus();
        }

        public bool OnEditorAction(TextView v, [GeneratedEnum] ImeAction actionId, KeyEvent e)
        {
            if (actionId != ImeAction.Done)
            {
                return false;
            }

            // The keyboard action does not close an alert dialog the way its OK button does, so it
            // is dismissed here first and the callback then runs with the dialog gone.
            dialog.Dismiss();
            Search();
            return true;
        }

        private void Search()
        {
            // For example, "  D001 " becomes "D001", while "   " becomes empty and no callback
            // runs.
            string documentId = documentIdEditText.Text.Trim();
            if (documentId.Length > 0)
            {
                onDocumentId(documentId);
            }
        }
    }
}
