/*
 * Declares a callback that receives a status message together with an array of discovered
 * printers.
 */
using ZSDK_API.Discovery;

namespace PrivaNor.Utility
{
    public delegate void DiscoveryEventHandler(string message, DiscoveredPrinter[] discoveredPrinters);
}
