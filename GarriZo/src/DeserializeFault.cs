using System;
using System.Runtime.Serialization.Json;

namespace GarriZo
{
    /// <summary>
    /// Deserialize for exception
    /// </summary>
    class DeserializeFault
    {
        /// <summary>
        /// Exception code
        /// </summary>
        public int FaultCode { get; set; }

        /// <summary>
        /// Exception description
        /// </summary>
        public string FaultMessage { get; set; }

        /// <summary>
        /// Constructor
        /// </summary>
        public DeserializeFault()
        {
            // A fault starts as code zero with an empty message rather than a null one.
            FaultCode = 0;
            FaultMessage = "";
        }
    }
}
