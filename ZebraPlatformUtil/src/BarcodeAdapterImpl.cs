/*
 * Wraps a hardware barcode reader behind the BarcodeAdapter interface and hands scanned text to
 * subscribers of DataReadFromScannerEvent. The constructor creates the reader, and EnableScanner
 * and DisableScanner switch it on and off. InitiateReadFromScanner submits one text read request
 * and hooks ScannerReadNotify to the reader's ReadNotify event. When that fires, the handler
 * fetches the completed data and raises the event with its text only if the result was a success.
 * Failed reads are dropped without notice.
 */
using Symbol.Barcode;
using System;
using ReaderReadData = Symbol.Barcode.ReaderData;
using ReaderReadDataTypes = Symbol.Barcode.ReaderDataTypes;
using ReaderReadDataLengths = Symbol.Barcode.ReaderDataLengths;
using Results = Symbol.Results;
using PrivaNor.Panels.Backend.ThirdPartyBluetooth;

namespace ZebraPlatformUtil
{
    /// <summary>
    /// Platform specific implementation of the barcode adapter
    /// </summary>
    public class BarcodeAdapterImpl : BarcodeAdapter
    {
        /// <summary>
        /// Backing delegate for DataReadFromScannerEvent; it is null while nobody subscribes, which
        /// ScannerReadNotify checks before invoking.
        /// </summary>
        private ReadDataFromScanner dataReadFromScanner;

        public event ReadDataFromScanner DataReadFromScannerEvent
        {
            // The Synchronized attribute locks the accessors, so concurrent subscribe and
            // unsubscribe calls cannot lose a handler.
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            add { dataReadFromScanner += value; }
            [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.Synchronized)]
            remove { dataReadFromScanner -= value; }
        }

        private Symbol.Barcode.Reader barcodeReader;

        public BarcodeAdapterImpl()
        {
            barcodeReader = new Symbol.Barcode.Reader();
        }

        public void EnableScanner()
        {
            barcodeReader.Actions.Enable();
        }

        public void DisableScanner()
        {
            barcodeReader.Actions.Disable();
        }

        public void InitiateReadFromScanner()
        {
            // A text request whose buffer is sized for the longest label the reader supports.
            ReaderReadData readerReadData
                = new ReaderReadData(ReaderReadDataTypes.Text, ReaderReadDataLengths.MaximumLabel);

            // The handler is removed before it is added, so however often this is called each scan
            // notification is handled once.
            barcodeReader.ReadNotify -= new EventHandler(ScannerReadNotify);
            barcodeReader.ReadNotify += new EventHandler(ScannerReadNotify); //Event will triggered when Barcode is Scanned
            // The scanned result is not returned here; it arrives later through ReadNotify.
            barcodeReader.Actions.Read(readerReadData);
        }

        private void ScannerReadNotify(object Sender, EventArgs e)
        {
            ReaderReadData readerReadData = barcodeReader.GetNextReaderData();
            // On any other result no event is raised and no new read is started.
            if (readerReadData.Result == Results.SUCCESS)
            {
                if (dataReadFromScanner != null)
                {
                    dataReadFromScanner(readerReadData.Text);
                }
            }
        }
    }
}
