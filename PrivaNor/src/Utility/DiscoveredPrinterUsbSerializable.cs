/*
 * Holds a USB printer port name in a settable property with a parameterless constructor and
 * rebuilds a DiscoveredPrinterUsb from it. Two instances are equal when their exact type matches
 * and their Port strings are equal.
 */
using System;
using PrivaNor.ApiAdditions;

namespace PrivaNor.Utility
{
    public class DiscoveredPrinterUsbSerializable
    {
        /// <remarks> Name might as well have been PortName</remarks>
        public string Port { get; set; }

        public DiscoveredPrinterUsbSerializable()
        {
            // Starting with an empty string keeps GetHashCode from failing on a fresh instance;
            // Port must stay non-null for hashing.
            this.Port = "";
        }

        public DiscoveredPrinterUsb GetDiscoveredPrinterUsb()
        {
            return new DiscoveredPrinterUsb(this.Port);
        }

        public override bool Equals(Object obj)
        {
            bool result = false;
            if (obj != null)
            {
                // Exact type comparison, so an instance of a subclass never equals an instance of
                // this class.
                if (obj.GetType() == typeof(DiscoveredPrinterUsbSerializable))
                {
                    DiscoveredPrinterUsbSerializable discoveredPrinterUsbSerializableObj = (DiscoveredPrinterUsbSerializable)obj;
                    result = (discoveredPrinterUsbSerializableObj.Port == this.Port);
                }
            }
            return result;
        }

        public override int GetHashCode()
        {
            return Port.GetHashCode();
        }
    }
}
