/*
 * Lets the user type a Bluetooth MAC address and pushes a connection screen for it, with a label
 * and text box centred just below the status area.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PrivaNor.Utility;

namespace PrivaNor.Panels
{
    public class ManualBluetoothConnectPanel : StatusPanelBaseA
    {
        TextBox macAddress;
        Label macAddressLabel;

        public ManualBluetoothConnectPanel()
            : base("Bluetooth Connect")
        { }

        protected override void initializeStatusPanelComponents()
        {
            macAddressLabel = new Label();
            macAddressLabel.Text = "MAC Address: ";
            macAddressLabel.ForeColor = Color.White;
            macAddressLabel.Size = new Size(80, macAddressLabel.Height);

            macAddress = new TextBox();
            macAddress.MaxLength = 100;
            macAddress.TabStop = true;
            macAddress.TabIndex = 0;
            macAddress.Size = new Size(120, macAddress.Height);

            Controls.Add(macAddressLabel);
            Controls.Add(macAddress);
        }

        public override void rightMenuClick()
        {
            String nextScreenMac = macAddress.Text;
            // The typed text is upper-cased and used as both address and name, with no format
            // check, so an empty box is passed on as is.
            PanelBaseA nextScreen = new ConnectionPanel(new ZSDK_API.Discovery.DiscoveredPrinterBluetooth(nextScreenMac.ToUpper(), nextScreenMac.ToUpper()));
            PanelManager.getInstance().Push(nextScreen);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            int controlsWidth = macAddressLabel.Width + macAddress.Width;
            // Label and box are centred as one pair: with widths 80 and 120 on a working area 240
            // wide, leftValue is 120 - 100 = 20.
            int leftValue = Screen.PrimaryScreen.WorkingArea.Width / 2 - controlsWidth / 2;
            int topValue = base.getTopOfUsableArea() + 10;

            macAddressLabel.Location = new Point(leftValue, topValue);
            macAddress.Location = new Point(macAddressLabel.Right, topValue);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            // On focus the right menu item becomes Connect and is enabled, and rightMenuClick
            // handles it.
            MainForm.rightMenuItem.Text = "Connect";
            MainForm.rightMenuItem.Enabled = true;
        }  
    }
}
