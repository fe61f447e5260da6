// Stand-in for the back-office service's loyalty and e-commerce contracts (see Data.cs). Most of
// them are only named by the client (as request or reply types), so they carry no members here.
using System;
using System.Collections.Generic;

namespace LSOmni.Contracts.Data.Loyalty
{
    public enum ListType
    {
    }

    public enum NotificationStatus
    {
    }

    /// <summary>
    /// What a search covers; values combine as flags.
    /// </summary>
    [Flags]
    public enum SearchType
    {
    }

    /// <summary>
    /// The device a contact is logged in on, with the token that authenticates later calls.
    /// </summary>
    public class Device
    {
        public string Id { get; set; }
        public string SecurityToken { get; set; }
    }

    public class Card
    {
    }

    public class Contact
    {
        public Device Device { get; set; }
        public Card Card { get; set; }
        public List<Card> Cards { get; set; }
    }

    public class OrderQueue
    {
        public string OrderXml { get; set; }
    }

    public class Account
    {
    }

    public class BasketCalcRequest
    {
    }

    public class BasketCalcResponse
    {
    }

    public class BasketPostSaleRequest
    {
    }

    public class BasketPostSaleResponse
    {
    }

    public class Coupon
    {
    }

    public class Item
    {
    }

    public class ItemCategory
    {
    }

    public class Notification
    {
    }

    public class NotificationUnread
    {
    }

    public class Offer
    {
    }

    public class OneList
    {
    }

    public class Order
    {
    }

    public class OrderAvailabilityRequest
    {
    }

    public class OrderClickCollect
    {
    }

    public class OrderLineAvailability
    {
    }

    public class OrderSearchRequest
    {
    }

    public class OrderStatusResponse
    {
    }

    public class ProductGroup
    {
    }

    public class Profile
    {
    }

    public class PublishedOffer
    {
    }

    public class PushNotificationRequest
    {
    }

    public class RecommendedItem
    {
    }

    public class Scheme
    {
    }

    public class SearchRs
    {
    }

    public class ShippingAgents
    {
    }

    public class Store
    {
    }

    public class Transaction
    {
    }
}

namespace LSOmni.Contracts.Data.Loyalty.Menu
{
    public class MobileMenu
    {
    }
}

namespace LSOmni.Contracts.Data.Loyalty.Replication
{
    public class ReplAttributeOptionValueResponse
    {
    }

    public class ReplAttributeResponse
    {
    }

    public class ReplAttributeValueResponse
    {
    }

    public class ReplCurrencyRateResponse
    {
    }

    public class ReplDataTranslationResponse
    {
    }

    public class ReplExtendedVariantResponse
    {
    }

    public class ReplImageLinkResponse
    {
    }

    public class ReplImageResponse
    {
    }

    public class ReplItemUOMResponse
    {
    }

    public class ReplRequest
    {
    }

    public class ReplVendorItemMappingResponse
    {
    }

    public class ReplVendorResponse
    {
    }
}
