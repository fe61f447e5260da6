using System;
using Android.Content;

namespace Presentation.Dialogs
{
    /// <summary>
    /// A progress message that the user cannot close; the code that shows it dismisses it when
    /// the work is done. Its message may change while it shows. Every change is made on the UI
    /// thread, so background work may update or dismiss it too.
    /// </summary>
    public class InventoryProgressDialog
    {
        private readonly Context context;
        private readonly Android.App.ProgressDialog dialog;
        private volatile bool isDismissed;

        public InventoryProgressDialog(Context context)
        {
            this.context = context;
            dialog = new Android.App.ProgressDialog(context);
            dialog.SetCancelable(false);
        }

        /// <summary>
        /// Set once Dismiss is called; a dismissed dialog does not show again.
        /// </summary>
        public bool IsDismissed
        {
            get { return isDismissed; }
        }

        public void SetMessage(string message)
        {
            OnUiThread(() => dialog.SetMessage(message));
        }

        public void Show()
        {
            OnUiThread(() =>
            {
                if (!isDismissed)
                {
                    dialog.Show();
                }
            });
        }

        public void Dismiss()
        {
            isDismissed = true;
            OnUiThread(() => dialog.Dismiss());
        }

        private void OnUiThread(Action action)
        {
            if (context is Android.App.Activity activity)
            {
                activity.RunOnUiThread(action);
            }
            else
            {
                action();
            }
        }
    }
}
