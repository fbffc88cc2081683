/*
 * Declares the callback signature that carries one string of data read from a scanner.
 */
namespace PrivaNor.Panels.Backend.ThirdPartyBluetooth
{
    public delegate void ReadDataFromScanner(string dataReadFromScanner);
}
