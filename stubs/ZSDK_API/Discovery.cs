// Replacement for the printer SDK's discovery (ZSDK_API.Discovery); see stubs/ZSDK_API.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using ZSDK_API.ApiException;
using ZSDK_API.Comm.Internal.ThirdPartyBluetooth;
using ZSDK_API.Util.Internal;
using ZSDK_API.Util.Internal.ZebraPlatformUtil;

namespace ZSDK_API.Discovery
{
    public class DiscoveredPrinter
    {
        public string Address { get; private set; }

        public DiscoveredPrinter(string address)
        {
            Address = address;
        }
    }

    public class DiscoveredPrinterNetwork : DiscoveredPrinter
    {
        public int Port { get; private set; }

        public DiscoveredPrinterNetwork(string address, int port) : base(address)
        {
            Port = port;
        }
    }

    public class DiscoveredPrinterBluetooth : DiscoveredPrinter
    {
        public string FriendlyName { get; private set; }

        public DiscoveredPrinterBluetooth(string address, string friendlyName) : base(address)
        {
            FriendlyName = friendlyName;
        }
    }

    /// <summary>
    /// Sends the discovery datagram "DISCOVER" to UDP port 4201 and collects the answers
    /// "PRINTER address port" for a few seconds, one printer per address. The multicast group and
    /// the local broadcast address are the settings PRIVANOR_DISCOVERY_MULTICAST_GROUP and
    /// PRIVANOR_DISCOVERY_BROADCAST.
    /// </summary>
    public static class NetworkDiscoverer
    {
        public const int DISCOVERY_PORT = 4201;
        private static readonly byte[] REQUEST = Encoding.ASCII.GetBytes("DISCOVER\n");

        public static DiscoveredPrinter[] Multicast(int hops)
        {
            return discover(new[] { parseAddress(Settings.Get("PRIVANOR_DISCOVERY_MULTICAST_GROUP", "224.0.1.55")) }, hops);
        }

        public static DiscoveredPrinter[] DirectedBroadcast(string address)
        {
            return discover(new[] { parseAddress(address) }, 1);
        }

        public static DiscoveredPrinter[] LocalBroadcast()
        {
            return discover(new[] { parseAddress(Settings.Get("PRIVANOR_DISCOVERY_BROADCAST", "255.255.255.255")) }, 1);
        }

        /// <summary>A range such as "10.0.0.*" or "10.0.0.2-9": each address is asked directly.</summary>
        public static DiscoveredPrinter[] SubnetSearch(string range)
        {
            return discover(ParseRange(range), 1);
        }

        private static List<IPAddress> ParseRange(string range)
        {
            string[] parts = (range ?? "").Trim().Split('.');
            if (parts.Length != 4)
                throw new ZebraException("Invalid subnet range: " + range);
            string prefix = string.Join(".", parts, 0, 3);
            parseAddress(prefix + ".0");
            string last = parts[3];
            int first = 1, end = 254;
            if (last != "*")
            {
                string[] bounds = last.Split('-');
                if (bounds.Length > 2 || !int.TryParse(bounds[0], out first) || !int.TryParse(bounds[bounds.Length - 1], out end)
                    || first < 0 || end > 255 || first > end)
                    throw new ZebraException("Invalid subnet range: " + range);
            }
            List<IPAddress> addresses = new List<IPAddress>();
            for (int i = first; i <= end; i++)
                addresses.Add(IPAddress.Parse(prefix + "." + i));
            return addresses;
        }

        private static IPAddress parseAddress(string address)
        {
            IPAddress parsed;
            if (address == null || address.Split('.').Length != 4 || !IPAddress.TryParse(address, out parsed))
                throw new ZebraException("Invalid address: " + address);
            return parsed;
        }

        private static DiscoveredPrinter[] discover(IEnumerable<IPAddress> targets, int hops)
        {
            Dictionary<string, DiscoveredPrinter> found = new Dictionary<string, DiscoveredPrinter>();
            try
            {
                using (UdpClient udp = new UdpClient(0))
                {
                    udp.EnableBroadcast = true;
                    udp.Client.SetSocketOption(SocketOptionLevel.IP, SocketOptionName.MulticastTimeToLive, hops);
                    foreach (IPAddress target in targets)
                        udp.Send(REQUEST, REQUEST.Length, new IPEndPoint(target, DISCOVERY_PORT));
                    DateTime deadline = DateTime.Now.AddMilliseconds(Convert.ToInt32(Settings.Get("PRIVANOR_DISCOVERY_WAIT_MS", "3000")));
                    while (DateTime.Now < deadline)
                    {
                        udp.Client.ReceiveTimeout = Math.Max(1, (int)(deadline - DateTime.Now).TotalMilliseconds);
                        IPEndPoint from = null;
                        byte[] answer;
                        try
                        {
                            answer = udp.Receive(ref from);
                        }
                        catch (SocketException e)
                        {
                            if (e.SocketErrorCode == SocketError.TimedOut || e.SocketErrorCode == SocketError.WouldBlock)
                                break;
                            continue;
                        }
                        string[] words = Encoding.ASCII.GetString(answer).Trim().Split(' ');
                        int port;
                        if (words.Length == 3 && words[0] == "PRINTER" && int.TryParse(words[2], out port))
                            found[words[1]] = new DiscoveredPrinterNetwork(words[1], port);
                    }
                }
            }
            catch (SocketException e)
            {
                throw new ZebraException("Discovery failed: " + e.Message, e);
            }
            return new List<DiscoveredPrinter>(found.Values).ToArray();
        }
    }

    public static class BluetoothDiscoverer
    {
        public static DiscoveredPrinter[] FindPrinters()
        {
            BluetoothUtil bluetoothUtil = (BluetoothUtil)ZebraPlatformUtilFactory.GetPlatformClassInstance("ZebraPlatformUtil.BluetoothUtilImpl");
            if (bluetoothUtil == null)
                throw new ZebraException("Bluetooth not available");
            try
            {
                List<DiscoveredPrinter> printers = new List<DiscoveredPrinter>();
                foreach (KeyValuePair<string, string> device in bluetoothUtil.FindPrinters())
                    printers.Add(new DiscoveredPrinterBluetooth(device.Key, device.Value));
                return printers.ToArray();
            }
            catch (Exception e)
            {
                throw new ZebraException("Bluetooth not available", e);
            }
        }
    }
}
