/*
 * Shows whether the printer controller is connected, as an image and a line of text, and keeps
 * that display in step with the controller. The constructor sets the starting state from
 * isConnected and GetConnectionName, then subscribes to the connected, disconnected and error
 * events. Each handler passes its change through onUiThread, so controls are touched only on their
 * own thread. Dispose removes all three handlers, so the controller stops reaching this control.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PrivaNor.Utility;

namespace PrivaNor.Widgets
{
    /// <summary>
    /// The strip at the top of a status panel: a connected or not-connected icon and the name of
    /// the connection, kept up to date from the printer controller's events.
    /// </summary>
    public class ZebraStatusField : UserControl
    {
        private PictureBox icon;
        private Label connectionLabel;
        private PrinterController printerController = PrinterController.getPrinterController();

        public ZebraStatusField()
        {
            TabStop = false;

            icon = new PictureBox();
            icon.SizeMode = PictureBoxSizeMode.StretchImage;
            Controls.Add(icon);

            connectionLabel = new Label();
            connectionLabel.ForeColor = Color.White;
            connectionLabel.TextAlign = ContentAlignment.MiddleLeft;
            Controls.Add(connectionLabel);

            // The events report only later changes, so the state at construction is read directly.
            if (printerController.isConnected())
                showConnected(printerController.GetConnectionName());
            else
                showNotConnected();

            printerController.printerConnectedEvent += new PrinterConnectedEvent(printerConnectedEvent);
            printerController.printerDisconnectedEvent += new PrinterDisconnectedEvent(printerDisconnectedEvent);
            printerController.printerErrorEvent += new ErrorEvent(printerErrorEvent);

            rescale();
        }

        /// <summary>
        /// The parent's width (the screen's before there is a parent), and a twelfth of the screen's
        /// height.
        /// </summary>
        public void rescale()
        {
            int width = Parent != null ? Parent.Width : Screen.PrimaryScreen.WorkingArea.Width;
            // With a 320-pixel-high screen the strip is 26 high and the icon is 22 square at (2,
            // 2), so the label starts at x 28 and fills the rest.
            int height = Screen.PrimaryScreen.Bounds.Height / 12;
            Bounds = new Rectangle(0, 0, width, height);
            icon.Bounds = new Rectangle(2, 2, height - 4, height - 4);
            // Math.Max keeps the label's width at zero or more when the strip is narrower than the
            // icon.
            connectionLabel.Bounds = new Rectangle(icon.Right + 4, 0, Math.Max(0, width - icon.Right - 4), height);
        }

        private void showConnected(string connectionName)
        {
            icon.Image = Properties.Resources.printerConnected;
            connectionLabel.Text = "Connected to " + connectionName;
        }

        private void showNotConnected()
        {
            icon.Image = Properties.Resources.printerNotConnected;
            connectionLabel.Text = "Not connected";
        }

        /// <summary>
        /// Controller events can come from any thread; the change is made on this control's thread.
        /// </summary>
        private void onUiThread(MethodInvoker update)
        {
            if (IsDisposed)
                return;
            // BeginInvoke queues the change without blocking the controller's thread. Before a
            // handle exists there is no thread to post to, so the change runs at once.
            if (IsHandleCreated && InvokeRequired)
                BeginInvoke(update);
            else
                update();
        }

        private void printerConnectedEvent(string connectionName)
        {
            onUiThread(delegate { showConnected(connectionName); });
        }

        private void printerDisconnectedEvent()
        {
            onUiThread(showNotConnected);
        }

        private void printerErrorEvent(string errorMessage)
        {
            onUiThread(delegate
            {
                // An error while the controller is still connected leaves the connected display as
                // it is.
                if (!printerController.isConnected())
                    showNotConnected();
            });
        }

        protected override void Dispose(bool disposing)
        {
            printerController.printerConnectedEvent -= new PrinterConnectedEvent(printerConnectedEvent);
            printerController.printerDisconnectedEvent -= new PrinterDisconnectedEvent(printerDisconnectedEvent);
            printerController.printerErrorEvent -= new ErrorEvent(printerErrorEvent);
            base.Dispose(disposing);
        }
    }
}
