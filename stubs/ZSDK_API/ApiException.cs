// Replacement for the printer SDK's exceptions (ZSDK_API.ApiException); see stubs/ZSDK_API.
using System;

namespace ZSDK_API.ApiException
{
    public class ZebraException : Exception
    {
        public ZebraException(string message) : base(message) { }

        public ZebraException(string message, Exception inner) : base(message, inner) { }
    }

    /// <summary>A connection that cannot be had at all, such as a USB port that does not open.</summary>
    public class ZebraGeneralException : ZebraException
    {
        public ZebraGeneralException(string message) : base(message) { }
    }

    public class ZebraPrinterConnectionException : ZebraException
    {
        public ZebraPrinterConnectionException(string message) : base(message) { }

        public ZebraPrinterConnectionException(string message, Exception inner) : base(message, inner) { }
    }
}
