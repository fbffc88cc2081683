// Stand-in for the handheld's Bluetooth radio (Symbol.WPAN.Bluetooth). The devices in range are
// what the setting PRIVANOR_BT_DEVICES names ("address=name;address=name"); with none, discovery
// finds nothing and no pairing succeeds.
using System;
using System.Collections.Generic;

namespace Symbol.WPAN.Bluetooth
{
    public class Bluetooth : IDisposable
    {
        private bool enabled;
        public RemoteDevices RemoteDevices { get; private set; }

        public Bluetooth()
        {
            RemoteDevices = new RemoteDevices(this);
        }

        public void Enable()
        {
            enabled = true;
        }

        /// <summary>
        /// This stub only clears the flag, while the Symbol library's Dispose releases the radio.
        /// </summary>
        public void Dispose()
        {
            enabled = false;
        }

        internal bool Enabled
        {
            get { return enabled; }
        }

        /// <summary>The devices in range, address to name.</summary>
        internal static Dictionary<string, string> DevicesInRange()
        {
            Dictionary<string, string> devices = new Dictionary<string, string>();
            string setting = Environment.GetEnvironmentVariable("PRIVANOR_BT_DEVICES") ?? "";
            foreach (string entry in setting.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = entry.Split(new[] { '=' }, 2);
                devices[parts[0].Trim()] = parts.Length > 1 ? parts[1].Trim() : "";
            }
            return devices;
        }

        internal static string Normalize(string address)
        {
            return (address ?? "").Replace(":", "").ToUpperInvariant();
        }
    }

    public class RemoteDevices
    {
        private readonly Bluetooth radio;
        private readonly List<RemoteDevice> devices = new List<RemoteDevice>();

        internal RemoteDevices(Bluetooth radio)
        {
            this.radio = radio;
        }

        public void Add(RemoteDevice device)
        {
            devices.Add(device);
        }

        /// <summary>Replaces the list with the devices now in range.</summary>
        public void Refresh()
        {
            if (!radio.Enabled)
                throw new InvalidOperationException("Bluetooth radio is off");
            devices.Clear();
            foreach (KeyValuePair<string, string> device in Bluetooth.DevicesInRange())
                devices.Add(new RemoteDevice(device.Value, device.Key, ""));
        }

        public int Length
        {
            get { return devices.Count; }
        }

        public RemoteDevice this[int index]
        {
            get { return devices[index]; }
        }
    }

    public class RemoteDevice
    {
        public string Name { get; private set; }
        public string Address { get; private set; }
        public int LocalComPort { get; set; }

        /// <summary>
        /// The pin is ignored in this stub, while the Symbol library uses it when pairing.
        /// </summary>
        public RemoteDevice(string name, string address, string pin)
        {
            Name = name;
            Address = address;
        }

        /// <summary>Binds LocalComPort to the device; the device must be in range.</summary>
        public void Pair()
        {
            // Pair binds no port in this stub: it only checks that the address is in range and
            // copies its name, whereas the Symbol library pairs with the device.
            if (LocalComPort <= 0)
                throw new InvalidOperationException("No COM port to bind");
            foreach (KeyValuePair<string, string> device in Bluetooth.DevicesInRange())
            {
                if (Bluetooth.Normalize(device.Key) == Bluetooth.Normalize(Address))
                {
                    Name = device.Value;
                    return;
                }
            }
            throw new InvalidOperationException("Device " + Address + " is not in range");
        }

        /// <summary>Releases the COM port; the stand-in keeps no binding to undo.</summary>
        public void UnPair()
        {
        }
    }
}
