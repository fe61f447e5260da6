using System;
using System.Collections.Generic;
using LSOmni.Contracts.Data;
using LSOmni.Contracts.Data.Loyalty;
using LSOmni.Contracts.Data.Loyalty.Menu;

namespace GarriZo
{
    public partial class Loyalty
    {
        /// <summary>
        /// Get Order Qeueue By Order Id
        /// </summary>
        /// <returns>OrderQueue</returns>
        public OrderQueue OrderGetById(string orderId)
        {
            // The remote operation name is OrderQueueGetById, not the C# method name.
            const string method = "OrderQueueGetById";
            var args = new { orderId };
            return PostData<OrderQueue>(args, method);
        }

        
        /// <summary>
        /// Save OrderQueue, this is saved as a non-confirmed order  
        /// </summary>
        /// <returns>OrderQueue</returns>
        public OrderQueue OrderQueueSave(OrderQueue order)
        {
            // CRLF pairs are removed first; if only "\n" were stripped, a stray "\r" would remain.
            order.OrderXml = order.OrderXml.Replace("\r\n", "");
            // Any remaining single line feeds are removed, so the XML is sent as one line.
            order.OrderXml = order.OrderXml.Replace("\n", "");
            // Double quotes become single quotes, which keeps XML attribute values valid while
            // removing double quotes from the string. A null OrderXml throws here.
            order.OrderXml = order.OrderXml.Replace("\"", "'");

            const string method = "OrderQueueSave";
            var args = new { order };
            return PostData<OrderQueue>(args, method);
        }

        /// <summary>
        /// Checks whether a list of products are available in other stores, and whether they can be collected.
        /// For each line request, it returns a list of stores where the item is available, how many can be collected, and how many will be available by then.
        /// </summary>
        /// <returns>List of OrderLineAvailability</returns>
        public List<OrderLineAvailability> OrderAvailabilityCheck(OrderAvailabilityRequest request)
        {
            const string method = "OrderAvailabilityCheck";
            var args = new { request };
            return PostData<List<OrderLineAvailability>>(args, method);
        }

        /// <summary>
        /// OrderCreateClickCollect
        /// </summary>
        /// <returns>bool</returns>
        public bool OrderCreateClickCollect(OrderClickCollect request)
        {
            const string method = "OrderCreateClickCollect";
            var args = new { request };
            // A true or false result is all the caller gets back; no order details are returned.
            return PostData<bool>(args, method);
        }

        /// <summary>
        /// OrderSearchClickCollect
        /// </summary>
        /// <returns>List of OrderClickCollect</returns>
        public List<OrderClickCollect> OrderSearchClickCollect(OrderSearchRequest searchRequest)
        {
            const string method = "OrderSearchClickCollect";
            var args = new {searchRequest};
            return PostData<List<OrderClickCollect>>(args, method);
        }
      
    }
}
