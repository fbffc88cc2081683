/*
 * Keeps a Bluetooth printer's MAC address and friendly name in public settable properties behind a
 * parameterless constructor. GetDiscoveredPrinterBluetooth turns them back into the SDK's
 * DiscoveredPrinterBluetooth when a stored printer is needed again.
 */
using ZSDK_API.Discovery;

namespace PrivaNor.Utility
{
    /// <summary>
    /// XML-storable form of a Bluetooth printer. Equality covers the MAC address and the friendly
    /// name.
    /// </summary>
    public class DiscoveredPrinterBluetoothSerializable
    {
        public string MacAddress { get; set; }
        public string FriendlyName { get; set; }

        /// <summary>
        /// Both start as empty strings rather than null, so a fresh instance can be hashed and
        /// compared before it is filled.
        /// </summary>
        public DiscoveredPrinterBluetoothSerializable()
        {
            this.MacAddress = "";
            this.FriendlyName = "";
        }

        public DiscoveredPrinterBluetooth GetDiscoveredPrinterBluetooth()
        {
            return new DiscoveredPrinterBluetooth(this.MacAddress, this.FriendlyName);
        }

        public override bool Equals(object obj)
        {
            bool isSameInstance = false;
            if (obj != null && obj.GetType() == typeof(DiscoveredPrinterBluetoothSerializable))
            {
                DiscoveredPrinterBluetoothSerializable compareObj = (DiscoveredPrinterBluetoothSerializable)obj;
                isSameInstance = compareObj.MacAddress == this.MacAddress && compareObj.FriendlyName == this.FriendlyName;
            }
            return isSameInstance;
        }

        public override int GetHashCode()
        {
            // Uses the same two fields as Equals, so equal objects always get equal hashes.
            return this.MacAddress.GetHashCode() + this.FriendlyName.GetHashCode();
        }
    }
}
