using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using AlertDialog = Android.Support.V7.App.AlertDialog;

namespace Presentation.Dialogs
{
    /// <summary>
    /// A message dialog with up to three buttons whose result can be awaited: Show returns a task
    /// that completes with the button pressed. Back does not close it.
    /// </summary>
    public class InventoryDialog
    {
        public enum PosDialogResult
        {
            Positive,
            Negative,
            Neutral
        }

        private readonly Context context;
        private readonly AlertDialog.Builder builder;
        // Whoever awaits the result goes on after the dialog has closed.
        private readonly TaskCompletionSource<PosDialogResult> result = new TaskCompletionSource<PosDialogResult>(TaskCreationOptions.RunContinuationsAsynchronously);

        public InventoryDialog(Context context)
        {
            this.context = context;
            builder = new AlertDialog.Builder(context);
            builder.SetCancelable(false);
        }

        public InventoryDialog SetMessage(int messageId)
        {
            builder.SetMessage(messageId);
            return this;
        }

        public InventoryDialog SetMessage(string message)
        {
            builder.SetMessage(message);
            return this;
        }

        public InventoryDialog SetPositiveButton(int textId)
        {
            builder.SetPositiveButton(textId, (sender, args) => result.TrySetResult(PosDialogResult.Positive));
            return this;
        }

        public InventoryDialog SetNegativeButton(int textId)
        {
            builder.SetNegativeButton(textId, (sender, args) => result.TrySetResult(PosDialogResult.Negative));
            return this;
        }

        public InventoryDialog SetNeutralButton(int textId)
        {
            builder.SetNeutralButton(textId, (sender, args) => result.TrySetResult(PosDialogResult.Neutral));
            return this;
        }

        /// <summary>
        /// Shows the dialog on the UI thread, also when called from another thread.
        /// </summary>
        public Task<PosDialogResult> Show()
        {
            Action show = () => builder.Show();

            if (context is Activity activity)
            {
                activity.RunOnUiThread(show);
            }
            else
            {
                show();
            }

            return result.Task;
        }
    }
}
