/*
 * Turns a scanned barcode into a Bluetooth printer lookup. The constructor gets the platform
 * barcode adapter, subscribes to its read event and enables it, then StartScanAndPairWithPrinter
 * asks for one read. When data arrives, the scanned text is raised through ScannedAddressEvent and
 * a new thread runs Bluetooth discovery, matches the text against each printer's address or
 * friendly name, and reports the outcome through PrinterConnectionEstablishedEvent or
 * PrinterConnectionFailedEvent. These events are raised on the scanner callback thread and the
 * discovery thread, so subscribers must marshal to their own thread. Dispose stops the latest
 * discovery thread, disables the scanner and unsubscribes.
 */
using System;
using System.Threading;
using PrivaNor.ApiAdditions;
using PrivaNor.Panels.Backend.ThirdPartyBluetooth;
using ZSDK_API;
using ZSDK_API.Comm;
using ZSDK_API.Discovery;
using ZSDK_API.Util.Internal.ZebraPlatformUtil;

namespace PrivaNor.Panels.Backend
{

    public class ScanAndPair : IDisposable
    {
        public event PrinterConnectionEstablished PrinterConnectionEstablishedEvent;
        public event ScannedAddress ScannedAddressEvent;
        public event PrinterConnectionFailed PrinterConnectionFailedEvent;

        /// <summary>
        /// Set when a read is requested and cleared when data arrives, so repeated start calls do
        /// not queue extra reads.
        /// </summary>
        private bool IsScannerAlreadyReading = false;
        protected BarcodeAdapter barcodeAdapter;

        private Thread discoveryThread;
        
        /// <summary>Discovery and pair with bluetooth printer.</summary>
        public ScanAndPair()
        {
            // A null adapter makes the constructor throw, so every constructed instance has a
            // usable barcodeAdapter.
            barcodeAdapter = GetBarcodeAdapter();
            if (barcodeAdapter == null)
                throw new ZebraIllegalStateException("Could not initialize barcode scanner");
            // Subscription happens before enabling the scanner so no read can arrive without a
            // handler.
            barcodeAdapter.DataReadFromScannerEvent += this.dataReadFromScanner;
            barcodeAdapter.EnableScanner();
        }

        /// <summary>
        /// Virtual so a subclass can supply its own adapter; returns null when the platform factory
        /// has no BarcodeAdapterImpl instance.
        /// </summary>
        protected virtual BarcodeAdapter GetBarcodeAdapter()
        {
            object aBarcodeAdapter = ZebraPlatformUtilFactory.GetPlatformClassInstance("ZebraPlatformUtil.BarcodeAdapterImpl");
            BarcodeAdapter result = null;
            if (aBarcodeAdapter == null)
                //Means we're on a platform that doesn't support the function PlatformUtil.BarcodeAdapterImpl(), which is nearly all platforms now.
                result = null;
            else
                result = (BarcodeAdapter)aBarcodeAdapter;
            return result;
        }

        protected int FindAvailableBluetoothPrinter (string bluetoothMacOrFriendlyName, DiscoveredPrinter[] discoveredPrinters)
        {
            // Stays -1 for a null name, a null or empty array, or no match.
            int result = -1;

            if (bluetoothMacOrFriendlyName != null && discoveredPrinters != null && discoveredPrinters.Length > 0)
            {
                for (int i = 0; i < discoveredPrinters.Length; i++)
                {
                    // Returns the first Bluetooth entry whose Address or FriendlyName equals the
                    // scanned text exactly, with case respected; scanning "Printer1" does not
                    // match "printer1". A null FriendlyName throws here, and
                    // discoverScannedPrinter turns that into a not-found report.
                    if (discoveredPrinters[i] is DiscoveredPrinterBluetooth &&
                        (discoveredPrinters[i].Address.Equals (bluetoothMacOrFriendlyName) ||
                         ((DiscoveredPrinterBluetooth)discoveredPrinters[i]).FriendlyName.Equals (bluetoothMacOrFriendlyName)))
                    {
                        result = i;
                        break;
                    }
                }
            }
            return result;
        }

        protected virtual DiscoveredPrinter[] DiscoverBluetoothPrinters ()
        {
            return BluetoothDiscoverer.FindPrinters ();
        }

        protected virtual ZebraPrinterConnection CreatePrinterConnection (string address)
        {
            return new BluetoothPrinterConnection (address);
        }

        public void StartScanAndPairWithPrinter()
        {
            // Only the first call before data arrives starts a read; later calls do nothing until
            // dataReadFromScanner clears the flag.
            if (!IsScannerAlreadyReading)
            {
                barcodeAdapter.InitiateReadFromScanner();
                IsScannerAlreadyReading = true;
            }
        }

        protected void discoverScannedPrinter (string macOrFriendlyName)
        {
            try
            {
                // Runs on the discovery thread, so the blocking Bluetooth search does not hold the
                // scanner callback.
                DiscoveredPrinter[] discoveredPrinters = DiscoverBluetoothPrinters();

                int availableBluetoothPrinterIndex = FindAvailableBluetoothPrinter(macOrFriendlyName, discoveredPrinters);

                if (availableBluetoothPrinterIndex > -1)
                {
                    if (discoveredPrinters[availableBluetoothPrinterIndex] is DiscoveredPrinterBluetooth)
                    {
                        if (PrinterConnectionEstablishedEvent != null)
                            PrinterConnectionEstablishedEvent((DiscoveredPrinterBluetooth)discoveredPrinters[availableBluetoothPrinterIndex]);
                    }
                    else if (PrinterConnectionFailedEvent != null)
                    {
                        PrinterConnectionFailedEvent("Printer " + macOrFriendlyName + " was not found");
                    }
                }
                else if (PrinterConnectionFailedEvent != null)
                {
                    PrinterConnectionFailedEvent("Printer " + macOrFriendlyName + " was not found");
                }
            }
            catch (Exception)
            {
                if (PrinterConnectionFailedEvent != null)
                {
                    PrinterConnectionFailedEvent("Printer " + macOrFriendlyName + " was not found");
                }
            }
        }

        private void dataReadFromScanner(string dataReadFromScanner)
        {
            // Cleared first so the next StartScanAndPairWithPrinter call can request another read.
            IsScannerAlreadyReading = false;
            string macOrFriendlyName = dataReadFromScanner;
            
            // Subscribers hear the scanned text before discovery begins, which lets them show
            // progress while the search runs.
            if (ScannedAddressEvent != null)
                ScannedAddressEvent(macOrFriendlyName);
            
            StartDiscovery(macOrFriendlyName);
        }

        protected virtual void StartDiscovery(string macOrFriendlyName)
        {
            // Each scan starts a new thread. Only the latest one is kept in discoveryThread, and that
            // is the one Dispose aborts.
            this.discoveryThread = new Thread(delegate(){ discoverScannedPrinter(macOrFriendlyName); });
            this.discoveryThread.Start();
        }
        
        /// <summary>
        /// Order matters: the discovery thread is stopped before the scanner is disabled and the
        /// handler removed, so no new discovery can be started from a late read.
        /// </summary>
        public void Dispose()
        {
            if (this.discoveryThread != null)
                this.discoveryThread.Abort();
            barcodeAdapter.DisableScanner();
            barcodeAdapter.DataReadFromScannerEvent -= this.dataReadFromScanner;
        }
    }
}
