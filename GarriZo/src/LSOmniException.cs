/*
 * Carries a service error with its status code, keeping the code and the raw message as properties
 * while the base exception text combines both.
 */
using System;
using LSOmni.Contracts.Data;

namespace GarriZo
{
    public class LSOmniException : Exception
    {
        public LSOmniException()
        {
        }

        public LSOmniException(StatusCode statusCode, string message, Exception innerException = null)
            : base(string.Format("StatusCode:[{0}] Error: {1}", statusCode, message), innerException)
        {
            StatusCode = statusCode;
            Message = message;
        }

        /// <summary>
        /// Through an Exception reference Message gives the formatted status-and-error text;
        /// through this type it gives only the raw message, which is null after the parameterless
        /// constructor.
        /// </summary>
        public string Message { get; set; }

        public StatusCode StatusCode { get; set; }
    }
}
