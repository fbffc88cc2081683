/*
 * Defines a scanner contract: enable, disable, start a read, and receive the read data through an
 * event.
 */
namespace PrivaNor.Panels.Backend.ThirdPartyBluetooth
{
    public interface BarcodeAdapter
    {
        void EnableScanner();

        void DisableScanner();

        event ReadDataFromScanner DataReadFromScannerEvent;

        void InitiateReadFromScanner();
    }
}
