using System.Globalization;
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
    /// Base of the line dialogs: the item as title, its variant and unit, the quantity counted so
    /// far, and a quantity field. OK (or Done on the keyboard) hands on the quantity typed; an
    /// empty or invalid quantity is refused with a message and the dialog stays open. Cancel
    /// changes nothing.
    /// </summary>
    public abstract class QuantityDialog : Java.Lang.Object, TextView.IOnEditorActionListener
    {
        private Activity activity;
        private AlertDialog dialog;
        private EditText quantityEditText;
        private bool reopen;

        /// <summary>
        /// The item's description.
        /// </summary>
        protected abstract string Title { get; }

        /// <summary>
        /// Variant and unit of measure; empty when there are none.
        /// </summary>
        protected abstract string Info { get; }

        /// <summary>
        /// The quantity already counted that the entry adds to, or null.
        /// </summary>
        protected abstract decimal? CountedQty { get; }

        /// <summary>
        /// The quantity the field starts with (the one being edited), or null for an empty field.
        /// </summary>
        protected abstract decimal? StartQty { get; }

        protected abstract void QuantityEntered(decimal qty);

        public AlertDialog Show(Activity activity)
        {
            this.activity = activity;

            View view = ViewUtils.Inflate(LayoutInflater.From(activity), Resource.Layout.dialog_quantity, null);

            var infoTextView = view.FindViewById<TextView>(Resource.Id.dialogItemInfo);
            infoTextView.Text = Info;
            infoTextView.Visibility = string.IsNullOrEmpty(Info) ? ViewStates.Gone : ViewStates.Visible;

            var countedTextView = view.FindViewById<TextView>(Resource.Id.dialogItemQty);
            if (CountedQty.HasValue)
            {
                countedTextView.Text = string.Format(activity.GetString(Resource.String.dialog_counted_qty), Format(CountedQty.Value));
            }
            countedTextView.Visibility = CountedQty.HasValue ? ViewStates.Visible : ViewStates.Gone;

            quantityEditText = view.FindViewById<EditText>(Resource.Id.quantityEditText);
            if (StartQty.HasValue)
            {
                quantityEditText.Text = Format(StartQty.Value);
            }
            quantityEditText.SetOnEditorActionListener(this);

            dialog = new AlertDialog.Builder(activity)
                .SetTitle(Title)
                .SetView(view)
                .SetPositiveButton(Resource.String.lbl_ok, (sender, args) => Confirm())
                .SetNegativeButton(Resource.String.lbl_cancel, (sender, args) => { })
                .Create();

            // A button always closes the dialog; after a refused quantity it opens again with
            // the text as typed.
            dialog.DismissEvent += (sender, args) =>
            {
                if (reopen)
                {
                    reopen = false;
                    dialog.Show();
                }
            };

            dialog.Show();
            quantityEditText.RequestFocus();

            return dialog;
        }

        public bool OnEditorAction(TextView v, [GeneratedEnum] ImeAction actionId, KeyEvent e)
        {
            if (actionId != ImeAction.Done)
            {
                return false;
            }

            Confirm();
            if (reopen)
            {
                reopen = false;
            }
            else
            {
                dialog.Dismiss();
            }
            return true;
        }

        private void Confirm()
        {
            decimal qty;
            if (TryParseQuantity(quantityEditText.Text, out qty))
            {
                QuantityEntered(qty);
            }
            else
            {
                Toast.MakeText(activity, Resource.String.error_incorrect_amount, ToastLength.Short).Show();
                reopen = true;
            }
        }

        /// <summary>
        /// A quantity is a number without sign, with the device's decimal separator or a point,
        /// e.g. "2", "2.5" or "0".
        /// </summary>
        private static bool TryParseQuantity(string text, out decimal qty)
        {
            text = (text ?? string.Empty).Trim();
            return decimal.TryParse(text, NumberStyles.AllowDecimalPoint, CultureInfo.CurrentCulture, out qty)
                || decimal.TryParse(text, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out qty);
        }

        /// <summary>
        /// Shows a quantity without trailing zeros, e.g. 3.000 as "3" and 2.500 as "2.5".
        /// </summary>
        protected static string Format(decimal qty)
        {
            return qty.ToString("G29", CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// "variant unit", leaving out what is missing.
        /// </summary>
        protected static string Describe(object variant, string unitCode)
        {
            return string.Join(" ", new[] { variant?.ToString(), unitCode }).Trim();
        }
    }
}
