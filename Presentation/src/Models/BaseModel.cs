/*
 * Gives screen models one shared place for Android user feedback and error reporting, all driven
 * by the single context passed to the constructor. Simple helpers send broadcasts and show short
 * toasts. Dialogs come in two forms: a fire-and-forget AlertDialog, and an awaitable
 * InventoryDialog whose task finishes when the user closes it. Errors flow through
 * HandleUIExceptionAsync, which first hands the exception to LogException, then unwraps one
 * AggregateException level with GetInnerException, maps an InventoryException code to a string
 * resource through GetErrorMessageResource, and finally shows the text with ShowDialogAsync. The
 * three error helpers are static, so code without a model instance can log an exception or look up
 * its message, while every other member needs an instance and its context.
 */
using Android.Support.V7.App;
using MelriVik.Omni.Inventory.Core.Domain;
using MelriVik.Omni.Inventory.Core.Domain.Logger;
using MelriVik.Omni.Inventory.Infrastructure.Data.Sqlite.Logger;
using Presentation.Dialogs;
using Presentation.Utils;
using Presentation.Utils.Utils;
using System;
using System.Threading.Tasks;

namespace Presentation.Models
{
    /// <summary>
    /// Base for the screen models. Every member works through the Android context given at
    /// construction, so a model must not outlive the screen whose context it holds.
    /// </summary>
    public class BaseModel
    {
        /// <summary>
        /// Set once in the constructor and read by every instance member: the toasts, both dialog
        /// kinds, the resource lookup in HandleUIExceptionAsync and the debug-settings check. Being
        /// protected, subclasses reach the same context directly.
        /// </summary>
        protected readonly Android.Content.Context Context;

        /// <summary>
        /// The context is stored as given, with no null check, so any problem with it only surfaces
        /// when a member first uses it.
        /// </summary>
        public BaseModel(Android.Content.Context context)
        {
            this.Context = context;
        }

        protected void SendBroadcast(string action)
        {
            // Forwards the action string unchanged together with the model's context; building and
            // sending the broadcast is left entirely to BroadcastUtils.
            Utils.Utils.BroadcastUtils.SendBroadcast(this.Context, action);
        }

        /// <summary>
        /// Does nothing; calls to it have no visible effect.
        /// </summary>
        protected void ShowIndicator(bool show)
        {
        }

        public void ShowToast(int messageId)
        {
            // The int overload of MakeText treats messageId as a string resource id and resolves
            // it through the context, so the argument must be a Resource.String id rather than a
            // number meant for display.
            Android.Widget.Toast.MakeText(Context, messageId, Android.Widget.ToastLength.Short).Show();
        }

        public void ShowToast(string message)
        {
            // Shows the text exactly as given, so the caller is responsible for localizing it.
            // Both toast overloads use the short duration and return at once, without waiting for
            // the toast to disappear.
            Android.Widget.Toast.MakeText(Context, message, Android.Widget.ToastLength.Short).Show();
        }

        /// <summary>
        /// Fire-and-forget dialog. The callback runs only when OK is pressed; dismissing the dialog
        /// any other way skips it.
        /// </summary>
        public void ShowDialog(int messageId, Action onPositiveClicked = null)
        {
            // A new builder is made on each call, so every call opens its own dialog; two quick
            // calls put up two dialogs rather than reusing one.
            AlertDialog.Builder alertDialogBuilder = new AlertDialog.Builder(Context);
            // SetMessage with an int resolves the resource id through the builder's context, the
            // same way the int toast overload does.
            alertDialogBuilder.SetMessage(messageId);

            // The OK label comes from a resource, and no negative button is added, so OK is the
            // only button. The handler ignores sender and args.
            alertDialogBuilder.SetPositiveButton(Resource.String.button_ok, (sender, args) =>
            {
                // With a null callback, the null-conditional call does nothing, and pressing OK
                // just closes the dialog.
                onPositiveClicked?.Invoke();
            });

            // Show builds and displays the dialog and returns immediately, so code after a
            // ShowDialog call runs while the dialog is still on screen. Use ShowDialogAsync when
            // later steps must wait for the user.
            alertDialogBuilder.Show();
        }

        /// <summary>
        /// Same flow as the resource-id overload, but the message is used as literal text, so pass
        /// strings that are already localized.
        /// </summary>
        public void ShowDialog(string message, Action onPositiveClicked = null)
        {
            AlertDialog.Builder alertDialogBuilder = new AlertDialog.Builder(Context);
            alertDialogBuilder.SetMessage(message);

            alertDialogBuilder.SetPositiveButton(Resource.String.button_ok, (sender, args) =>
            {
                onPositiveClicked?.Invoke();
            });

            // Like the overload above, this returns before the user responds, so the callback runs
            // later from the dialog's click handler.
            alertDialogBuilder.Show();
        }

        /// <summary>
        /// Awaitable variant. The task completes when the dialog closes, and the callback runs only
        /// for a Positive result.
        /// </summary>
        public async Task ShowDialogAsync(int messageId, Action onPositiveClicked = null)
        {
            // A fresh InventoryDialog is made per call, built from the same context as the rest of
            // the model.
            InventoryDialog inventoryDialog = new InventoryDialog(Context);
            // The setters return the dialog itself, which lets the message and the button be
            // configured in one chained expression before Show is called.
            inventoryDialog
                .SetMessage(messageId)
                .SetPositiveButton(Resource.String.button_ok);

            // Show yields its result as a task. The await suspends this method, not the thread,
            // until the dialog reports how it was closed.
            InventoryDialog.PosDialogResult posDialogResult = await inventoryDialog.Show();

            // After the await, execution resumes on the captured synchronization context, so when
            // the method is started on the UI thread the callback also runs there.
            if (posDialogResult == InventoryDialog.PosDialogResult.Positive)
            {
                onPositiveClicked?.Invoke();
            }
        }

        /// <summary>
        /// The text overload. HandleUIExceptionAsync uses it to show its composed message, which
        /// may carry debug detail.
        /// </summary>
        public async Task ShowDialogAsync(string message, Action onPositiveClicked = null)
        {
            InventoryDialog inventoryDialog = new InventoryDialog(Context);
            inventoryDialog
                .SetMessage(message)
                .SetPositiveButton(Resource.String.button_ok);

            // This method's task completes only once the dialog result is available, which is what
            // lets callers of HandleUIExceptionAsync wait for the user.
            InventoryDialog.PosDialogResult posDialogResult = await inventoryDialog.Show();

            if (posDialogResult == InventoryDialog.PosDialogResult.Positive)
            {
                // A null callback is skipped by the null-conditional call, so awaiting still just
                // waits for the dialog to close.
                onPositiveClicked?.Invoke();
            }
        }

        /// <summary>
        /// Logs the exception, maps it to a localized message, optionally shows it in a dialog, and
        /// returns the message text either way. With displayAlert false the caller gets the text to
        /// show itself. The userMessage parameter is never read here; the text always comes from
        /// the error code.
        /// </summary>
        public async Task<string> HandleUIExceptionAsync(Exception ex, bool displayAlert = true, string userMessage = null, Action onPositiveClicked = null)
        {
            // Logging happens before unwrapping because LogException unwraps on its own. The call
            // is not awaited (async void), so the dialog can appear before the log entry is saved.
            LogException(ex);

            // Tasks awaited through Wait or Result throw an AggregateException. Unwrapping one
            // level lets an InventoryException inside it still be matched below.
            ex = GetInnerException(ex);

            // Anything that is not an InventoryException, including an unrecognised error code,
            // ends up with the generic unknown-error text.
            int messageId = Resource.String.error_unknown;
            // The check runs on the unwrapped exception, so an InventoryException thrown directly
            // and one wrapped in an AggregateException get the same message.
            if (ex is InventoryException)
            {
                // The as cast cannot yield null here, because the is check just passed. For
                // example, an InventoryException with ErrCodeTimeout sets messageId to
                // error_code_timeout.
                messageId = GetErrorMessageResource(ex as InventoryException);
            }
            // Resolves the id to text through the context's resources, so the message follows the
            // resource configuration in effect for that context.
            string msg = Context.Resources.GetString(messageId);

            // In debug settings the raw exception message is appended after a blank line. For
            // example, "Connection failed" becomes "Connection failed\n\nTimeout after 30s".
            // Release users see only the localized text.
            if (AppData.UseDebugSettings(Context))
            {
                // ex is the unwrapped exception at this point, so the detail shown is the inner
                // exception's message rather than the wrapper's.
                msg += Environment.NewLine + Environment.NewLine + ex.Message;
            }

            // The returned Task completes only after the dialog closes, so awaiting this method
            // also waits for the user to dismiss it.
            if (displayAlert)
            {
                // Skipped when displayAlert is false. In that case no dialog appears, and the
                // method completes as soon as the message is built.
                await ShowDialogAsync(msg, onPositiveClicked);
            }

            // The returned text matches what the dialog showed, including any debug detail, so
            // callers that display it themselves show the same content.
            return msg;
        }

        /// <summary>
        /// Maps a domain error code to a string resource id. Several codes intentionally or
        /// otherwise share one resource, so the id alone does not identify the code. Codes that are
        /// not listed fall through to error_unknown. Adding a new code needs a branch here, or
        /// users will see the generic message.
        /// </summary>
        public static int GetErrorMessageResource(InventoryException inventoryException)
        {
            // Branches are compared in order and the first match returns; each code appears in
            // only one branch, so reordering them does not change results. A null argument throws
            // NullReferenceException at this first ErrorCode read, but HandleUIExceptionAsync only
            // passes a value that has passed its is check. Example: WS_CommunicationFailure
            // returns error_code_connection.
            if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.WS_CommunicationFailure)
            {
                return Resource.String.error_code_connection;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrCodeTimeout)
            {
                return Resource.String.error_code_timeout;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrCodeUsername)
            {
                return Resource.String.error_code_username;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrCodePassword)
            {
                return Resource.String.error_code_password;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrCodeDatabase)
            {
                return Resource.String.error_code_database;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrCodePermissions)
            {
                // ErrCodePermissions, ErrCodeCommunication and ErrCodeInternet all return
                // error_code_communication, so these three codes show the same text to the user.
                return Resource.String.error_code_communication;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrCodeCommunication)
            {
                return Resource.String.error_code_communication;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrCodeInternet)
            {
                return Resource.String.error_code_communication;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrCodePair)
            {
                return Resource.String.error_code_pair;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrCodeClient)
            {
                // ErrCodeClient returns error_code_database, the same resource as ErrCodeDatabase
                // above.
                return Resource.String.error_code_database;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrCodeServer)
            {
                return Resource.String.error_code_server;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.InvalidCredentials)
            {
                return Resource.String.error_code_login;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrCodeRole)
            {
                return Resource.String.error_code_role;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrCodeStore)
            {
                return Resource.String.error_code_store;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrCodeWorkstation)
            {
                return Resource.String.error_code_workstation;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrCodeCashier)
            {
                return Resource.String.error_code_cashier;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrCodeCompany)
            {
                return Resource.String.error_code_company;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrCodeCannotLogin)
            {
                return Resource.String.error_code_cannot_login;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrCodeCannotSend)
            {
                return Resource.String.error_code_cannot_send;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrCodeCannotReceive)
            {
                return Resource.String.error_code_cannot_receive;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrCodeEntitySave)
            {
                return Resource.String.error_code_entity_save;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrCodeRelationSave)
            {
                return Resource.String.error_code_relation_save;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrCodeEntityDelete)
            {
                return Resource.String.error_code_entity_delete;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrCodeRelationDelete)
            {
                return Resource.String.error_code_relation_delete;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrCodeBarcode)
            {
                return Resource.String.error_code_barcode;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrCodeBarcodeEmpty)
            {
                return Resource.String.error_code_barcode_empty;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrCodeBarcodeDuplicate)
            {
                return Resource.String.error_code_barcode_duplicate;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrCodeBarcodeFormat)
            {
                return Resource.String.error_code_barcode_duplicate;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrCodeBarcodeDatabase)
            {
                // ErrCodeBarcodeDatabase, ErrCodeItemSearch and ErrCodeItemGet all share
                // error_code_barcode_database.
                return Resource.String.error_code_barcode_database;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrCodeItemSearch)
            {
                return Resource.String.error_code_barcode_database;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrCodeItemGet)
            {
                return Resource.String.error_code_barcode_database;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrCodeItemSetInactive)
            {
                return Resource.String.error_code_item_set_inactive;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrCodeItemNotInitialized)
            {
                return Resource.String.error_code_item_not_initialized;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.WS_ItemNotFound)
            {
                // WS_ItemNotFound and ErrCodeItemSearchMin both produce error_code_item_not_found.
                return Resource.String.error_code_item_not_found;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrCodeItemSearchMin)
            {
                return Resource.String.error_code_item_not_found;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrCodeItemDatabase)
            {
                // ErrCodeItemDatabase and ErrCodeItemUnitIdEmpty share error_code_item_database.
                return Resource.String.error_code_item_database;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrCodeItemUnitIdEmpty)
            {
                return Resource.String.error_code_item_database;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrCodeItemUnitIdMissingLanguage)
            {
                return Resource.String.error_code_item_unit_id_missing_language;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrCodeItemCategoriesGet)
            {
                return Resource.String.error_code_item_categories_get;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrCodeItemUnitConversionsGet)
            {
                return Resource.String.error_code_item_unit_conversions_get;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrCodeCustomerIdSearch)
            {
                return Resource.String.error_code_customer_id_search;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrCodeCustomerIdFound)
            {
                return Resource.String.error_code_customer_id_found;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrCodeCustomerSearch)
            {
                // ErrCodeCustomerSearch, ErrCodeCustomerSearchMin and WS_CustomerNotFound all
                // return error_code_customer_search.
                return Resource.String.error_code_customer_search;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrCodeCustomerSearchMin)
            {
                return Resource.String.error_code_customer_search;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.WS_CustomerNotFound)
            {
                return Resource.String.error_code_customer_search;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrCodeEmailInvalid)
            {
                return Resource.String.error_code_email_invalid;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrCodePasswordLength)
            {
                return Resource.String.error_code_email_invalid;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrCodePasswordStrength)
            {
                return Resource.String.error_code_password_strength;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrCanNotPerformDiscountCalculations)
            {
                return Resource.String.error_can_not_perform_discount_calculations;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrSalesOrderDueDateisMandatory)
            {
                return Resource.String.error_can_not_perform_discount_calculations;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrInfoContextnotfound)
            {
                return Resource.String.error_info_context_notfound;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrPreviousOrderNotFound)
            {
                return Resource.String.error_preious_order_not_found;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrRetailItem)
            {
                return Resource.String.error_info_context_notfound;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrDoesnotSupportNonPhysicalItem)
            {
                return Resource.String.error_does_not_support_non_physical;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrRequiresSerialNumber)
            {
                return Resource.String.error_requires_serial_number;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrRequiresSerialNumberSaleLine)
            {
                return Resource.String.error_code_email_invalid;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrTransferDirection)
            {
                return Resource.String.error_incorrect_transfer_direction;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrPayments)
            {
                return Resource.String.error_incorrect_transfer_direction;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrPaymentLineIsmandatory)
            {
                return Resource.String.error_paymentline_is_mandatory;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrLineMustbepaidinfull)
            {
                return Resource.String.error_line_must_paid_in_full;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrRoundingNotMapped)
            {
                return Resource.String.error_paymentline_is_mandatory;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrIncorrectAmount)
            {
                // ErrIncorrectAmount and ErrIncorrectNegativeAmount return the same
                // error_incorrect_amount text.
                return Resource.String.error_incorrect_amount;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrIncorrectNegativeAmount)
            {
                return Resource.String.error_incorrect_amount;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrBillingStageNotmapped)
            {
                return Resource.String.error_billing_stage_not_mapped;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrShippingStageNotmapped)
            {
                return Resource.String.error_shipping_stage_not_mapped;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrReturnStageNotmapped)
            {
                return Resource.String.error_return_stage_not_mapped;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrReturnStageNotfinished)
            {
                return Resource.String.error_return_stage_not_finished;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrCustomerrequired)
            {
                return Resource.String.error_customer_required;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrRestaurantDimentionMissingTable)
            {
                return Resource.String.error_restaurant_dimension_missing_table;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrRestaurantDimentionMissingTableLayout)
            {
                return Resource.String.error_restaurant_dimension_missing_table_layout;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrRestaurantDimentionMissingOccassion)
            {
                return Resource.String.error_restaurant_dimension_missing_occassion;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrRestaurantDimensionTableSizeExeedsCapacity)
            {
                return Resource.String.error_restaurant_dimension_table_size_exceeds_capacity;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrStateInActive)
            {
                return Resource.String.error_store_not_active;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrItemNotAllowedForSaleofPackage)
            {
                return Resource.String.error_store_not_active;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrItemPackageDirectSale)
            {
                return Resource.String.error_item_not_allowed_for_direct_sale;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrCanNotReturnMoreThanAvalable)
            {
                return Resource.String.error_can_not_return_more_than_avaliable;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrNegativeCreditAmount)
            {
                return Resource.String.error_negative_credit_amount_is_not_allowed;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrCustomerIsBlocked)
            {
                return Resource.String.error_negative_credit_amount_is_not_allowed;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrDeliveryAddressIsBlocked)
            {
                // ErrDeliveryAddressIsBlocked and ErrShipToAddressIsBlocked share
                // error_delivery_address_is_blocked.
                return Resource.String.error_delivery_address_is_blocked;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrShipToAddressIsBlocked)
            {
                return Resource.String.error_delivery_address_is_blocked;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrItemIsBlocked)
            {
                return Resource.String.error_item_is_blocked;
            }
            else if (inventoryException.ErrorCode == MelriVik.Omni.Inventory.Core.Domain.InventoryErrorCode.ErrVariantIsBlocked)
            {
                return Resource.String.error_variant_is_blocked;
            }

            // Reached when no branch matches. This is the same id HandleUIExceptionAsync starts
            // from, so the user sees the same text for an unmapped code and for an exception that
            // is not an InventoryException. Only the debug detail or the log tells them apart.
            return Resource.String.error_unknown;
        }

        /// <summary>
        /// Unwraps only one level and only the first inner exception. A nested AggregateException,
        /// or a second inner exception, is not reached. Any other exception is returned unchanged.
        /// </summary>
        public static Exception GetInnerException(Exception exception)
        {
            // The type test also accepts subclasses of AggregateException. Example: an
            // AggregateException wrapping an InventoryException returns the InventoryException,
            // while an AggregateException wrapping another AggregateException returns that inner
            // AggregateException.
            if (exception is AggregateException)
            {
                // InnerException of an AggregateException is the first entry of its
                // InnerExceptions list, and it is null when that list is empty.
                return exception.InnerException;
            }

            // A null input also lands here, since the is test is false for null, and it comes back
            // as null.
            return exception;
        }

        /// <summary>
        /// Being async void, callers cannot await this method or observe its failures. An exception
        /// thrown while saving the log escapes to the synchronization context and can crash the
        /// app. Each call builds a fresh repository and service, so no state is shared between
        /// calls.
        /// </summary>
        public static async void LogException(Exception ex)
        {
            // HandleUIExceptionAsync passes its exception before unwrapping it, and both methods
            // unwrap it the same way. So the exception that is logged is the same object whose
            // message the user is shown.
            ex = GetInnerException(ex);

            // The message and stack trace go to the platform log immediately, before the
            // asynchronous database save.
            LogUtils.Log(ex.Message);
            // StackTrace is null for an exception that was created but never thrown, so this call
            // can receive null in that case.
            LogUtils.Log(ex.StackTrace);

            // A new repository is made on each call and handed straight to a new LogService;
            // neither one is kept after this method.
            ILogRepository logRepository = new LogRepository();
            LogService logService = new LogService(logRepository);
            // Everything before this await, plus the synchronous start of LogSaveAsync, runs
            // inside the caller's call. So HandleUIExceptionAsync continues only after both
            // platform log lines are written, and the rest of the save finishes later with nothing
            // waiting on it.
            await logService.LogSaveAsync(ex);
        }
    }
}
