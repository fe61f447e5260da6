using System.Collections.Generic;
using LSOmni.Contracts.Data;
using LSOmni.Contracts.Data.Loyalty;
using LSOmni.Contracts.Data.Loyalty.Menu;
using http = System.Net;

namespace GarriZo
{
    public partial class Loyalty
    {
        /// <summary>
        /// Is the server configured for recommended items
        /// </summary>
        /// <returns></returns>
        public bool RecommendedActive()
        {
            const string method = "RecommendedActive";
            // An empty string argument is sent because this check takes no parameters.
            var args = "";
            return PostData<bool>(args, method);
        }

        /// <summary>
        /// Get RecommendedItems From Service
        /// </summary>
        /// <returns>List of RecommendedItem</returns>
         public List<RecommendedItem> RecommendedItemsGetByUserId(string userId, List<Item> items, int maxNumberOfItems)
        {
            const string method = "RecommendedItemsGetByUserId";
            // The full Item objects are serialized into the request, so large lists make the
            // payload larger.
            var args = new { userId, items, maxNumberOfItems };
            return PostData<List<RecommendedItem>>(args, method);
        }
        

        /// <summary>
        /// Get RecommendedItems From Service
        /// </summary>
        /// <returns>List of RecommendedItem</returns>
        public List<RecommendedItem> RecommendedItemsGet(string userId, string storeId, string items)
        {
            const string method = "RecommendedItemsGet";
            // items is a single string here, unlike the Item list used by
            // RecommendedItemsGetByUserId; its format is set by the service.
            var args = new {userId, storeId, items};
            return PostData<List<RecommendedItem>>(args, method);
        }
    }
}
