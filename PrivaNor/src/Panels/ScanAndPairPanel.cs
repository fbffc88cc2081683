/*
 * Panel that waits for a printer MAC address or friendly name to be scanned, then hands the found
 * printer to a new ConnectionPanel. It owns a ScanAndPair controller created in its constructor,
 * starts a scan each time it gains focus, and reacts to the controller's three events. Those
 * events arrive on non-UI threads, so each handler marshals its work to the UI thread with Invoke.
 * Disposing the panel unsubscribes from the controller and disposes it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PrivaNor.Panels.Backend;
using PrivaNor.Utility;
using PrivaNor.Widgets;
using ZSDK_API.Discovery;

namespace PrivaNor.Panels
{
    public class ScanAndPairPanel : StatusPanelBaseA
    {
        private Label indicationMessage;
        private ScanAndPair scanAndPairController;

        public ScanAndPairPanel() : base("Scan and Pair")
        {
            // Creating the controller here throws if the barcode scanner cannot be initialised, so
            // the panel cannot be built without one.
            this.scanAndPairController = new ScanAndPair();

            this.scanAndPairController.PrinterConnectionEstablishedEvent += foundPrinter;
            this.scanAndPairController.PrinterConnectionFailedEvent += this.failedToFindPrinter;
            this.scanAndPairController.ScannedAddressEvent += scannedAddress;
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus (e);
            // The right menu item is disabled and blanked while this panel is shown.
            MainForm.rightMenuItem.Enabled = false;
            MainForm.rightMenuItem.Text = "";
            // Called on every focus gain; the controller ignores the request if a read is already
            // pending.
            initScanning();
        }

        protected override void initializeStatusPanelComponents()
        {
            this.indicationMessage = new Label();
            this.indicationMessage.TextAlign = ContentAlignment.MiddleCenter;
            this.indicationMessage.ForeColor = Color.White;
            this.Controls.Add(this.indicationMessage);
        }

        private void foundPrinter(DiscoveredPrinterBluetooth discoveredPrinter)
        {
            // Necessary to invoke because discovered printer result came from non UI thread.
            this.Invoke(new EventHandler(delegate(object sender, EventArgs ea)
            {
                Cursor.Current = Cursors.Default;
                // The found printer is pushed as a new panel, leaving this one beneath it on the
                // panel stack.
                PanelBaseA connectionPanel = new ConnectionPanel(discoveredPrinter);
                PanelManager.getInstance().Push(connectionPanel);
            }));
        }

        private void failedToFindPrinter (string errorMessage)
        {
            // Necessary to invoke because discovered printer result came from non UI thread.
            this.Invoke(new EventHandler(delegate(object sender, EventArgs ea)
            {
                Cursor.Current = Cursors.Default;
                ZMsgBox.ShowError(errorMessage);
            }));
        }

        private void initScanning()
        {
            scanAndPairController.StartScanAndPairWithPrinter();
            this.indicationMessage.Text = "Waiting for mac address or friendly name to be scanned ...";
        }

        private void scannedAddress(string addressScanned)
        {
            // Invoke blocks the calling thread until the UI thread has updated the label, so
            // discovery starts only after the message is posted.
            this.Invoke(new EventHandler(delegate(Object sender, EventArgs ea)
            {
                this.indicationMessage.Text = "Searching for " + addressScanned + " ...";
                // The label is re-placed after the text changes and the wait cursor is shown until
                // a found or failed event resets it.
                positionLabel();
                Cursor.Current = Cursors.WaitCursor;
            }));
        }

        protected override void Dispose(bool disposing)
        {
            // Handlers are removed before disposing the controller so no event reaches a panel
            // being torn down.
            this.scanAndPairController.PrinterConnectionEstablishedEvent -= foundPrinter;
            this.scanAndPairController.PrinterConnectionFailedEvent -= this.failedToFindPrinter;
            this.scanAndPairController.ScannedAddressEvent -= scannedAddress;
            this.scanAndPairController.Dispose();
            // Restores the cursor in case disposal happens while a search left the wait cursor
            // showing.
            Cursor.Current = Cursors.Default;
            base.Dispose (disposing);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            this.positionLabel();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Resize can fire during construction, before the label and the status field exist.
            if (this.indicationMessage != null)
            {
                this.positionLabel();
            }
        }

        private void positionLabel()
        {
            // The label spans the full working-area width and is three times the top usable offset
            // high, so x is always 0. With a 240 by 294 working area and getTopOfUsableArea
            // returning 20, the size is 240 by 60, x is 0 and y is 98 minus 30, giving 68.
            this.indicationMessage.Size = new Size(Screen.PrimaryScreen.WorkingArea.Width, this.getTopOfUsableArea() * 3);
            int x = (Screen.PrimaryScreen.WorkingArea.Width / 2) - (this.indicationMessage.Width / 2);
            int y = (Screen.PrimaryScreen.WorkingArea.Height / 3) - (this.indicationMessage.Height / 2);
            this.indicationMessage.Location = new Point(x, y);
        }
    }
}
