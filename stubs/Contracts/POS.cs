// Stand-in for the back-office service's POS contracts (see Data.cs). Amounts come twice: as a
// decimal and as the service's text (_s-prefixed), which the client converts into the decimal.
using System.Collections.Generic;

namespace LSOmni.Contracts.Data.POS
{
    public enum ContactSearchType
    {
    }

    public enum CustomerSearchType
    {
    }

    public enum SplitType
    {
    }

    public class Price
    {
        public string SI { get; set; }
        public string It { get; set; }
        public string Vid { get; set; }
        public string UOMId { get; set; }
        public string CDG { get; set; }
        public string LSC { get; set; }
        public string CC { get; set; }
        public decimal UP { get; set; }
        public bool Del { get; set; }
    }

    public class ReplPriceResponse
    {
        public List<Price> Prices { get; set; }
        public string LastKey { get; set; }
        public string MaxKey { get; set; }
        public int RecordsRemaining { get; set; }
    }

    public class SystemSettings
    {
        public string Id { get; set; }
        public string Val { get; set; }
    }

    public class ReplSystemSettingsResponse
    {
        public List<SystemSettings> SystemSettings { get; set; }
        public int RecordsRemaining { get; set; }
    }

    public class TransactionPOS
    {
        public string _sManualTotalDiscPercent { get; set; }
        public string _sManualTotalDiscAmount { get; set; }
        public string _sNetAmountRO { get; set; }
        public string _sGrossAmountRO { get; set; }
        public string _sPaymentRO { get; set; }
        public string _sLineDiscountRO { get; set; }
        public string _sTotalDiscountRO { get; set; }
        public decimal ManualTotalDiscPercent { get; set; }
        public decimal ManualTotalDiscAmount { get; set; }
        public decimal NetAmountRO { get; set; }
        public decimal GrossAmountRO { get; set; }
        public decimal PaymentRO { get; set; }
        public decimal LineDiscountRO { get; set; }
        public decimal TotalDiscountRO { get; set; }
        public List<TenderLine> TenderLines { get; set; }
        public List<TransactionPOSLine> TransactionLines { get; set; }
    }

    /// <summary>
    /// CurrencyFactor is sent as text in invariant decimal form.
    /// </summary>
    public class TenderLine
    {
        public string _sAmount { get; set; }
        public decimal Amount { get; set; }
        public string CurrencyFactor { get; set; }
    }

    public class TransactionPOSLine
    {
        public string _sDiscountAmount { get; set; }
        public string _sDiscountPercent { get; set; }
        public string _sManualPrice { get; set; }
        public string _sManualDiscountPercent { get; set; }
        public string _sManualDiscountAmount { get; set; }
        public string _sNetPrice { get; set; }
        public string _sPrice { get; set; }
        public string _sNetAmount { get; set; }
        public string _sTAXAmount { get; set; }
        public decimal DiscountAmount { get; set; }
        public decimal DiscountPercent { get; set; }
        public decimal ManualPrice { get; set; }
        public decimal ManualDiscountPercent { get; set; }
        public decimal ManualDiscountAmount { get; set; }
        public decimal NetPrice { get; set; }
        public decimal Price { get; set; }
        public decimal NetAmount { get; set; }
        public decimal TAXAmount { get; set; }
        public List<TransactionPOSLineDisc> TransactionLineDiscounts { get; set; }
        public List<DealLine> DealLines { get; set; }
        public List<ModifierLine> ModifierLines { get; set; }
    }

    public class TransactionPOSLineDisc
    {
        public string _sDiscountAmount { get; set; }
        public string _sDiscountPercent { get; set; }
        public decimal DiscountAmount { get; set; }
        public decimal DiscountPercent { get; set; }
    }

    public class DealLine
    {
        public List<DealLineItem> DealLineItems { get; set; }
    }

    public class DealLineItem
    {
        public string _sDiscountAmount { get; set; }
        public string _sDiscountPercent { get; set; }
        public string _sNetAmount { get; set; }
        public string _sNetPrice { get; set; }
        public string _sPrice { get; set; }
        public string _sPriceAdjustment { get; set; }
        public string _sTAXAmount { get; set; }
        public decimal DiscountAmount { get; set; }
        public decimal DiscountPercent { get; set; }
        public decimal NetAmount { get; set; }
        public decimal NetPrice { get; set; }
        public decimal Price { get; set; }
        public decimal PriceAdjustment { get; set; }
        public decimal TAXAmount { get; set; }
    }

    public class ModifierLine
    {
        public string _sDiscountAmount { get; set; }
        public string _sDiscountPercent { get; set; }
        public string _sManualDiscountAmount { get; set; }
        public string _sManualDiscountPercent { get; set; }
        public string _sNetAmount { get; set; }
        public string _sNetPrice { get; set; }
        public string _sPrice { get; set; }
        public string _sTAXAmount { get; set; }
        public decimal DiscountAmount { get; set; }
        public decimal DiscountPercent { get; set; }
        public decimal ManualDiscountAmount { get; set; }
        public decimal ManualDiscountPercent { get; set; }
        public decimal NetAmount { get; set; }
        public decimal NetPrice { get; set; }
        public decimal Price { get; set; }
        public decimal TAXAmount { get; set; }
    }

    public class CouponValidation
    {
    }

    public class Customer
    {
    }

    public class DiningTable
    {
    }

    public class DiningTableActionRequest
    {
    }

    public class DiningTableRequest
    {
    }

    public class EmailRequest
    {
    }

    public class EodReportRepsonse
    {
    }

    public class EodReportRequest
    {
    }

    public class ItemPriceCheckRequest
    {
    }

    public class ItemPriceCheckResponse
    {
    }

    public class PrintBufferRequest
    {
    }

    public class PrintBufferResponse
    {
    }

    public class PrintSettlementRequest
    {
    }

    public class PrintTenderRequest
    {
    }

    public class PrinterRequest
    {
    }

    public class PrinterResponse
    {
    }

    public class ReplBarcodeResponse
    {
    }

    public class ReplCurrencyExchRateResponse
    {
    }

    public class ReplCurrencyResponse
    {
    }

    public class ReplCustomerResponse
    {
    }

    public class ReplDiscountResponse
    {
    }

    public class ReplExtendedVariantValuesResponse
    {
    }

    public class ReplHospActionResponse
    {
    }

    public class ReplHospDiningTblMainStatusResponse
    {
    }

    public class ReplHospStandardTextResponse
    {
    }

    public class ReplHospStatusActionSetResponse
    {
    }

    public class ReplHospStatusActionSetlineResponse
    {
    }

    public class ReplHospStatusColorSetResponse
    {
    }

    public class ReplHospStatusColorSetlineResponse
    {
    }

    public class ReplHospTypeResponse
    {
    }

    public class ReplItemCategoryResponse
    {
    }

    public class ReplItemResponse
    {
    }

    public class ReplItemVariantRegistrationResponse
    {
    }

    public class ReplPluResponse
    {
    }

    public class ReplProductGroupResponse
    {
    }

    public class ReplRestaurantMenuTypeResponse
    {
    }

    public class ReplStaffResponse
    {
    }

    public class ReplStaffStoreLinkResponse
    {
    }

    public class ReplStoreResponse
    {
    }

    public class ReplStoreTenderTypeCurrencyResponse
    {
    }

    public class ReplStoreTenderTypeResponse
    {
    }

    public class ReplTaxSetupResponse
    {
    }

    public class ReplTenderTypeResponse
    {
    }

    public class ReplTerminalResponse
    {
    }

    public class ReplUnitOfMeasureResponse
    {
    }

    public class ReplicateTransaction
    {
    }

    public class Slip
    {
    }

    public class Staff
    {
    }

    public class SuspendedTransaction
    {
    }

    public class TransactionGetInfoRequest
    {
    }

    public class TransactionGetInfoResponse
    {
    }

    public class TransactionSplit
    {
    }

    public class TransactionsGetLatestRequest
    {
    }

    public class TransactionsGetLatestResponse
    {
    }

    public class WebReplBarcodeResponse
    {
    }

    public class WebReplCurrencyExchRateResponse
    {
    }

    public class WebReplCurrencyResponse
    {
    }

    public class WebReplCustomerResponse
    {
    }

    public class WebReplDiscountResponse
    {
    }

    public class WebReplExtendedVariantValuesResponse
    {
    }

    public class WebReplItemCategoryResponse
    {
    }

    public class WebReplItemResponse
    {
    }

    public class WebReplItemVariantRegistrationResponse
    {
    }

    public class WebReplPluResponse
    {
    }

    public class WebReplPriceResponse
    {
    }

    public class WebReplProductGroupResponse
    {
    }

    public class WebReplStaffResponse
    {
    }

    public class WebReplStoreResponse
    {
    }

    public class WebReplStoreTenderTypeCurrencyResponse
    {
    }

    public class WebReplStoreTenderTypeResponse
    {
    }

    public class WebReplTaxSetupResponse
    {
    }

    public class WebReplTenderTypeResponse
    {
    }

    public class WebReplTerminalResponse
    {
    }

    public class WebReplUnitOfMeasureResponse
    {
    }
}

namespace LSOmni.Contracts.Data.POS.Menu
{
    public class MobilePOSMenu
    {
    }
}
