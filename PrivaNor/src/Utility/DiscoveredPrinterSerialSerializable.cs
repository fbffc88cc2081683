/*
 * Holds a serial printer's port and line settings as settable properties so they can be stored. It
 * converts them back to a DiscoveredPrinterSerial and compares by value across all six settings.
 */
using PrivaNor.ApiAdditions;

namespace PrivaNor.Utility
{
    public class DiscoveredPrinterSerialSerializable
    {
        public string PortName { get; set; }

        public int BaudRate { get; set; }
        public int DataBits { get; set; }
        public string Parity { get; set; }
        public string StopBits { get; set; }
        public string Handshake { get; set; }

        /// <summary>
        /// Strings start empty rather than null so GetHashCode can call GetHashCode on each of
        /// them.
        /// </summary>
        public DiscoveredPrinterSerialSerializable()
        {
            this.PortName = "";
            this.Parity = "";
            this.StopBits = "";
            this.Handshake = "";
            this.BaudRate = 0;
            this.DataBits = 0;
        }

        public DiscoveredPrinterSerial GetDiscoveredPrinterSerial()
        {
            return new DiscoveredPrinterSerial(this.PortName, this.BaudRate, this.DataBits, this.Parity, this.StopBits, this.Handshake);
        }

        public override bool Equals(object obj)
        {
            bool isSameInstance = false;

            // The exact type check means an instance of a subclass never equals this one, even
            // with the same settings.
            if (obj != null && obj.GetType() == typeof(DiscoveredPrinterSerialSerializable))
            {
                DiscoveredPrinterSerialSerializable compareObj = (DiscoveredPrinterSerialSerializable)obj;
                isSameInstance =
                    compareObj.PortName == this.PortName &&
                    compareObj.BaudRate == this.BaudRate &&
                    compareObj.DataBits == this.DataBits &&
                    compareObj.Handshake == this.Handshake &&
                    compareObj.Parity == this.Parity &&
                    compareObj.StopBits == this.StopBits;
            }

            return isSameInstance;
        }

        public override int GetHashCode()
        {
            // Sums the six field hashes over the same fields Equals compares, so equal settings
            // always give the same sum.
            return this.PortName.GetHashCode() +
                this.BaudRate.GetHashCode() +
                this.DataBits.GetHashCode() +
                this.Parity.GetHashCode() +
                this.StopBits.GetHashCode() +
                this.Handshake.GetHashCode();

        }
    }
}
