/*
 * Compares the exact request XML that XMLCreator builds for customer, vendor, setup and work data
 * against literal strings. Every request is the XML declaration followed by a Request element
 * holding a Request_ID and a Request_Body. The body always starts with the terminal id and store
 * number. The comparisons are exact, so element order, names and the lack of whitespace all
 * matter.
 */
using MelriVik.Omni.Inventory.Core.Domain.Menu.ActionItems;
using MelriVik.Omni.Inventory.Core.Domain.Terminals;
using MelriVik.Omni.Inventory.Infrastructure.Replication;
using Xunit;

namespace Tests.WS
{
    /// <summary>
    /// The NAV requests that replication posts through GarriZo's WebRequest.
    /// </summary>
    public class XMLCreatorTests
    {
        /// <summary>
        /// The declaration each created request begins with.
        /// </summary>
        private const string Declaration = "<?xml version=\"1.0\" encoding=\"utf-8\" standalone=\"no\"?>";
        private readonly XMLCreator creator = new XMLCreator();
        /// <summary>
        /// The terminal and store ids fill HHT_ID and Store_No in every body.
        /// </summary>
        private readonly Terminal terminal = new Terminal("HH01");
        private readonly Store store = new Store("S0001");

        /// <summary>
        /// A first (Full) load asks for All from an empty key; later runs ask for Update from the
        /// key the last page gave.
        /// </summary>
        [Theory]
        [InlineData("IM_GET_CUSTOMERS_DATA", DataUpdateType.Full, "", "All")]
        [InlineData("IM_GET_CUSTOMERS_DATA", DataUpdateType.Update, "C0042", "Update")]
        [InlineData("IM_GET_VENDORS_DATA", DataUpdateType.Full, "", "All")]
        [InlineData("IM_GET_VENDORS_DATA", DataUpdateType.Update, "V0007", "Update")]
        public void CustomerAndVendorRequestsCarryKeyAndAction(string requestId, DataUpdateType type, string lastKey, string action)
        {
            // The request id picks which creator method the case calls, so one theory covers both
            // customers and vendors.
            string xml = requestId == "IM_GET_CUSTOMERS_DATA"
                ? creator.CreateCustomerDataRequestXML(type, lastKey, terminal, store)
                : creator.CreateVendorDataRequestXML(type, lastKey, terminal, store);

            // An empty key still produces an empty Last_Record_Key element, followed by the All or
            // Update action.
            Assert.Equal(Declaration + "<Request><Request_ID>" + requestId + "</Request_ID><Request_Body>" +
                "<HHT_ID>HH01</HHT_ID><Store_No>S0001</Store_No><Last_Record_Key>" + lastKey + "</Last_Record_Key>" +
                "<Data_Action>" + action + "</Data_Action></Request_Body></Request>", xml);
        }

        [Fact]
        public void SetupRequestIdentifiesDeviceAndApp()
        {
            // The device's EncryptedUniqueIdAndMajorVersion goes into Device_Unique_ID, and App_ID
            // is always "INV".
            var device = new MobileDevice { EncryptedUniqueIdAndMajorVersion = "dev-123" };

            Assert.Equal(Declaration + "<Request><Request_ID>IM_GET_SETUP_DATA</Request_ID><Request_Body>" +
                "<HHT_ID>HH01</HHT_ID><Store_No>S0001</Store_No><Device_Unique_ID>dev-123</Device_Unique_ID>" +
                "<App_ID>INV</App_ID></Request_Body></Request>", creator.CreateSetupDataRequestXML(terminal, store, device));
        }

        [Fact]
        public void WorkRequestCarriesTerminalAndStoreOnly()
        {
            // The work request body has only HHT_ID and Store_No, with no key, action or device
            // element.
            Assert.Equal(Declaration + "<Request><Request_ID>IM_GET_WORK_DATA</Request_ID><Request_Body>" +
                "<HHT_ID>HH01</HHT_ID><Store_No>S0001</Store_No></Request_Body></Request>",
                creator.CreateWorkDataRequestXML(terminal, store));
        }
    }
}
