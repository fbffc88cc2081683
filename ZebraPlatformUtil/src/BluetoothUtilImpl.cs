/*
 * Pairs a printer by Bluetooth address onto a local COM port and lists nearby devices, using the
 * shared reference-counted Bluetooth object. Pair first releases any earlier pairing, then keeps
 * its reference until Dispose unpairs the printer. FindPrinters takes and releases its own
 * reference around a single refresh, so it does not disturb a pairing held by Pair.
 * GetFriendlyName returns the paired device's name, or null when nothing is paired.
 */
using ZSDK_API.Comm.Internal.ThirdPartyBluetooth;
using System.Collections.Generic;
using System.Threading;
using Symbol.WPAN.Bluetooth;

namespace ZebraPlatformUtil
{
    public class BluetoothUtilImpl : BluetoothUtil
    {
        /// <summary>
        /// Non-null only between Pair and Dispose; a non-null value means this instance holds one
        /// reference on the shared Bluetooth object.
        /// </summary>
        private RemoteDevice bluetoothPrinter;

        /// <summary>
        /// Takes a reference on the shared Bluetooth instance that is released only by Dispose. A
        /// printer paired before by this util is unpaired and its reference released first.
        /// </summary>
        public void Pair(string macAddress, int comPort)
        {
            Dispose();
            Symbol.WPAN.Bluetooth.Bluetooth bluetoothProvider = BluetoothProvider.GetInstance();
            string friendlyName = "";
            string bluetoothPinNumber = "";

            bluetoothPrinter = new RemoteDevice(friendlyName, macAddress, bluetoothPinNumber);
            bluetoothProvider.RemoteDevices.Add(bluetoothPrinter);

            bluetoothPrinter.LocalComPort = comPort;
            bluetoothPrinter.Pair();

            WaitForPairingToSettle();
        }

        private static void WaitForPairingToSettle()
        {
            // Blocks the calling thread for a fixed 3000 ms after Pair returns.
            Thread.Sleep(3000);
        }

        public string GetFriendlyName()
        {
            string value = null;
            if (bluetoothPrinter != null)
            {
                value = bluetoothPrinter.Name;
            }
            return value;
        }

        public Dictionary<string, string> FindPrinters()
        {
            Symbol.WPAN.Bluetooth.Bluetooth bluetooth = BluetoothProvider.GetInstance();
            bluetooth.RemoteDevices.Refresh();
            Dictionary<string, string> printers = bluetoothDevicesToDiscoveredPrinters(bluetooth.RemoteDevices);
            // Releases only the reference taken above; a reference held by Pair keeps the shared
            // object alive.
            BluetoothProvider.DisposeInstance();
            return printers;
        }

        private static Dictionary<string, string> bluetoothDevicesToDiscoveredPrinters(RemoteDevices remoteDevices)
        {
            Dictionary<string, string> toReturn = new Dictionary<string, string>();
            // A null collection yields an empty dictionary.
            if (remoteDevices != null)
            {
                for (int deviceIndex = 0; deviceIndex < remoteDevices.Length; deviceIndex++)
                {
                    // The result is keyed by address with the name as value; Dictionary.Add throws
                    // ArgumentException if two devices report the same address.
                    toReturn.Add(remoteDevices[deviceIndex].Address, remoteDevices[deviceIndex].Name);
                }
            }
            return toReturn;
        }

        public void Dispose()
        {
            // Only a paired printer holds a reference on the shared instance to release.
            if (bluetoothPrinter != null)
            {
                // A second call to Dispose does nothing, because bluetoothPrinter is cleared
                // below.
                bluetoothPrinter.UnPair();
                BluetoothProvider.DisposeInstance();
                bluetoothPrinter = null;
            }
        }
    }
}
