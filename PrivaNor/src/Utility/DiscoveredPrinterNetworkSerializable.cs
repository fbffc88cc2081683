/*
 * Keeps a network printer's address and port in public settable properties behind a parameterless
 * constructor, and turns them back into the SDK's DiscoveredPrinterNetwork when a stored printer
 * is needed again.
 */
using ZSDK_API.Discovery;

namespace PrivaNor.Utility
{
    /// <summary>
    /// XML-storable form of a network printer. Equality covers the address and the port.
    /// </summary>
    public class DiscoveredPrinterNetworkSerializable
    {
        public string IpAddress { get; set; }
        public int Port { get; set; }

        public DiscoveredPrinterNetworkSerializable()
        {
            this.IpAddress = "";
            this.Port = 0;
        }

        public DiscoveredPrinterNetwork GetDiscoveredPrinterNetwork()
        {
            return new DiscoveredPrinterNetwork(this.IpAddress, this.Port);
        }

        public override bool Equals(object obj)
        {
            bool isSameInstance = false;
            // The exact type check means an instance of a derived class never compares equal.
            if (obj != null && obj.GetType() == typeof(DiscoveredPrinterNetworkSerializable))
            {
                DiscoveredPrinterNetworkSerializable compareObj = (DiscoveredPrinterNetworkSerializable)obj;
                isSameInstance = compareObj.IpAddress == this.IpAddress && compareObj.Port == this.Port;
            }
            return isSameInstance;
        }

        public override int GetHashCode()
        {
            // An int's hash is its own value, so port 9100 adds 9100 to the address's hash.
            return this.IpAddress.GetHashCode() + this.Port.GetHashCode();
        }
    }
}
