/*
 * Lets the user type a USB port, wraps it in a DiscoveredPrinterUsb and pushes a ConnectionPanel
 * for it. The port label and text box are centred as a pair just below the status area whenever
 * the panel resizes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PrivaNor.ApiAdditions;
using PrivaNor.Utility;

namespace PrivaNor.Panels
{
    /// <summary>
    /// Panel for typing a USB port and connecting to the printer on it.
    /// </summary>
    public class ManualUsbConnectPanel : StatusPanelBaseA
    {
        TextBox usbPort;
        Label usbPortLabel;

        public ManualUsbConnectPanel()
            : base("USB Connect")
        { }

        protected override void initializeStatusPanelComponents()
        {
            usbPortLabel = new Label();
            usbPortLabel.Text = "Port: ";
            usbPortLabel.ForeColor = Color.White;
            usbPortLabel.Size = new Size(80, usbPortLabel.Height);

            usbPort = new TextBox();
            // Caps the typed port at 100 characters; an empty port is still passed on to
            // ConnectionPanel.
            usbPort.MaxLength = 100;
            usbPort.TabStop = true;
            usbPort.TabIndex = 0;
            usbPort.Size = new Size(120, usbPort.Height);

            Controls.Add(usbPortLabel);
            Controls.Add(usbPort);
        }

        public override void rightMenuClick()
        {
            // The port is not validated here; a port that cannot be opened is reported by the
            // ConnectionPanel.
            PanelBaseA nextScreen = new ConnectionPanel(new DiscoveredPrinterUsb(usbPort.Text));
            PanelManager.getInstance().Push(nextScreen);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            int controlsWidth = usbPortLabel.Width + usbPort.Width;
            // Centres the 200-pixel pair: on a 240-pixel-wide working area the label starts at 120
            // - 100 = 20 and the box at the label's right edge, 100.
            int leftValue = Screen.PrimaryScreen.WorkingArea.Width / 2 - controlsWidth / 2;
            int topValue = base.getTopOfUsableArea() + 10;

            usbPortLabel.Location = new Point(leftValue, topValue);
            usbPort.Location = new Point(usbPortLabel.Right, topValue);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            // The right soft key is shared by all panels, so its text is set again each time this
            // panel takes focus.
            MainForm.rightMenuItem.Text = "Connect";
            MainForm.rightMenuItem.Enabled = true;
        }
    }
}
