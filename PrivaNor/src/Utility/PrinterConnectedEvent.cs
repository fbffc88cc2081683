/*
 * Declares a callback that receives a connected printer's address string.
 */
namespace PrivaNor.Utility
{
    public delegate void PrinterConnectedEvent(string printerAddress);
}
