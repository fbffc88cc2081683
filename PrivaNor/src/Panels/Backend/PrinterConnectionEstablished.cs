/*
 * Declares callback signatures for a Bluetooth printer connection result, a failure message and a
 * scanned address string.
 */
using ZSDK_API.Discovery;

namespace PrivaNor.Panels.Backend
{
    public delegate void PrinterConnectionEstablished(DiscoveredPrinterBluetooth printerConnection);

    public delegate void PrinterConnectionFailed(string errorMessage);

    public delegate void ScannedAddress(string addressScanned);
}
