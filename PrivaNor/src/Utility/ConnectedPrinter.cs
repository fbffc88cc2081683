/*
 * Records the last printer connected, keeping at most one of four transport-specific serializable
 * fields set. SetLastConnectedPrinter clears all four, then stores the argument in the field whose
 * type matches exactly. GetLastConnectedPrinter rebuilds a live DiscoveredPrinter from whichever
 * field is set.
 */
using System;
using ZSDK_API.Discovery;
using ZSDK_API.Comm;
using PrivaNor.ApiAdditions;

namespace PrivaNor.Utility
{
    public class ConnectedPrinter
    {
        public DiscoveredPrinterSerialSerializable Serial;
        public DiscoveredPrinterNetworkSerializable Network;
        public DiscoveredPrinterBluetoothSerializable Bluetooth;
        public DiscoveredPrinterUsbSerializable Usb;

        public ConnectedPrinter()
        {
        }

        public void SetLastConnectedPrinter(object newPrinter)
        {
            // Clearing comes before validation, so a null or unsupported argument leaves no
            // printer recorded at all.
            Network = null;
            Serial = null;
            Bluetooth = null;
            Usb = null;
            if (newPrinter == null)
            {
                throw new ArgumentException("Printer is null");
            }
            // This is an exact type comparison, so a subclass of one of the four types falls
            // through to the "Invalid printer type" exception.
            if (newPrinter.GetType() == typeof(DiscoveredPrinterBluetoothSerializable))
            {
                Bluetooth = (DiscoveredPrinterBluetoothSerializable)newPrinter;
            }
            else if (newPrinter.GetType() == typeof(DiscoveredPrinterNetworkSerializable))
            {
                Network = (DiscoveredPrinterNetworkSerializable)newPrinter;
            }
            else if (newPrinter.GetType() == typeof(DiscoveredPrinterSerialSerializable))
            {
                Serial = (DiscoveredPrinterSerialSerializable)newPrinter;
            }
            else if (newPrinter.GetType() == typeof(DiscoveredPrinterUsbSerializable))
            {
                Usb = (DiscoveredPrinterUsbSerializable)newPrinter;
            }
            else
            {
                throw new ArgumentException("Invalid printer type");
            }
        }

        public DiscoveredPrinter GetLastConnectedPrinter()
        {
            // Returns null when no Bluetooth, Network, Serial or Usb entry is set.
            DiscoveredPrinter printer = null;
            // The fields are public and could be set directly; if more than one is set, Bluetooth
            // wins, then Network, Serial and Usb.
            if (Bluetooth != null)
            {
                printer = new ZSDK_API.Discovery.DiscoveredPrinterBluetooth(Bluetooth.MacAddress, Bluetooth.FriendlyName);
            }
            else if (Network != null)
            {
                printer = new DiscoveredPrinterNetwork(Network.IpAddress, Network.Port);
            }
            else if (Serial != null)
            {
                // Rebuilds the serial printer from every stored port setting.
                printer = new PrivaNor.ApiAdditions.DiscoveredPrinterSerial(Serial.PortName, Serial.BaudRate, Serial.DataBits, Serial.Parity, Serial.StopBits, Serial.Handshake);
            }
            else if (Usb != null)
            {
                printer = Usb.GetDiscoveredPrinterUsb();
            }

            return printer;
        }
    }
}
