/*
 * Describes a printer reached through a serial port. The port name goes to the base
 * discovered-printer record, and the baud rate, data bits, parity, stop bits and handshake
 * settings are kept in public fields.
 */
using ZSDK_API.Discovery;

namespace PrivaNor.ApiAdditions
{
    public class DiscoveredPrinterSerial : DiscoveredPrinter
    {
        public int BaudRate;
        public int DataBits;
        public string Parity;
        public string StopBits;
        public string Handshake;

        public DiscoveredPrinterSerial(string portName, int baudRate, int dataBits, string parity, string stopBits,
            string handshake) : base(portName)
        {
            this.BaudRate = baudRate;
            this.DataBits = dataBits;
            this.Parity = parity;
            this.StopBits = stopBits;
            this.Handshake = handshake;
        }
    }
}
