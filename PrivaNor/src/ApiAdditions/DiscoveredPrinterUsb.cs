using ZSDK_API.Discovery;

namespace PrivaNor.ApiAdditions
{
    public class DiscoveredPrinterUsb : DiscoveredPrinter
    {
        /// <summary>
        /// The USB port is the printer's address.
        /// </summary>
        public DiscoveredPrinterUsb(string port) : base(port)
        {
        }
    }
}
