/*
 * Lets the user type a printer host or IP address and a port, then opens a ConnectionPanel for a
 * network printer at that address. The controls are created when the status panel components are
 * initialized, and the port is prefilled from the options when UsePrintingPort is set. A keypress
 * filter limits the port box to digits and backspace. OnResize centers the two rows on the screen
 * width, and the right soft key checks the port before pushing the connection panel.
 */
namespace PrivaNor.Panels
{
    using System;
    using System.Windows.Forms;
    using System.Drawing;

    using Utility;
    using Widgets;
    using ZSDK_API.Discovery;

    public class ManualNetworkConnectPanel : StatusPanelBaseA
    {
        private TextBox ipAddress, portNumber;
        private Label ipDnsLabel, portLabel;

        public ManualNetworkConnectPanel() : base("Network Connect")
        {
        }

        protected override void initializeStatusPanelComponents()
        {
            ipDnsLabel = new Label();
            ipDnsLabel.Text = "IP/DNS: ";
            ipDnsLabel.Size = new Size(50, ipDnsLabel.Height);
            ipDnsLabel.ForeColor = Color.White;

            ipAddress = new TextBox();
            // Host text is capped at 100 characters and is not otherwise checked before
            // connecting.
            ipAddress.MaxLength = 100;
            ipAddress.Size = new Size(120, ipAddress.Height);
            ipAddress.TabStop = true;
            ipAddress.TabIndex = 0;

            portLabel = new Label();
            portLabel.Text = "Port: ";
            portLabel.Size = new Size(30, portLabel.Height);
            portLabel.ForeColor = Color.White;

            portNumber = new TextBox();
            // Five digits allows values up to 99999, so isValidPortNumber checks the range
            // separately.
            portNumber.MaxLength = 5;
            portNumber.Size = new Size(45, portNumber.Height);
            portNumber.TabStop = true;
            portNumber.KeyPress += portNumber_KeyPress;            
            portNumber.TabIndex = 1;

            if (PrivaNorOptions.GetInstance().UsePrintingPort)
            {
                // The saved printing port is prefilled only when that option is on.
                portNumber.Text = PrivaNorOptions.GetInstance().PrintingPort;
            }

            Controls.Add(ipDnsLabel);
            Controls.Add(ipAddress);

            Controls.Add(portLabel);
            Controls.Add(portNumber);
        }

        private void portNumber_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Any character outside '0' to '9' except backspace (char 8) is marked handled and so
            // not entered: '-' is blocked, '7' passes.
            if (e.KeyChar < '0' || e.KeyChar > '9')
            {
                if (e.KeyChar != (char)8)
                {
                    e.Handled = true;
                }
            }

            // After filtering, the key press is forwarded to the panel's own OnKeyPress.
            OnKeyPress(e);
        }

        private bool isValidPortNumber(string portNumberString)
        {
            // True only for an integer from 1 to 65535. Empty, non-numeric, or Int32-overflowing
            // text gives false.
            bool retVal = false;
            try
            {
                // A null string converts to 0, which also fails the range check.
                int portNum = Convert.ToInt32(portNumberString);
                if (portNum > 0 && portNum <= 65535)
                {
                    retVal = true;
                }
            }
            catch (FormatException)
            {
            }
            catch (OverflowException)
            {
            }

            return retVal;
        }

        public override void rightMenuClick()
        {
            if (isValidPortNumber(portNumber.Text))
            {
                string ipAddressText = ipAddress.Text;
                // The text has already passed isValidPortNumber, so this conversion succeeds.
                int portNum = Convert.ToInt32(portNumber.Text);

                // The host text is passed exactly as typed, even when empty.
                PanelBaseA connectionPanel = new ConnectionPanel(new DiscoveredPrinterNetwork(ipAddressText, portNum));
                PanelManager.getInstance().Push(connectionPanel);
            }
            else
            {
                ZMsgBox.ShowError("Port number missing or invalid");
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            
            // Centers on the primary screen's working width, not the panel's: with a screen width
            // of 240 and widths of 50 + 120, leftEdge = 120 - 85 = 35.
            int leftEdge =
                Screen.PrimaryScreen.WorkingArea.Width / 2 -
                (ipDnsLabel.Width + ipAddress.Width) / 2;

            // The first row sits 10 pixels below the top of the usable area.
            int newTopEdge = getTopOfUsableArea() + 10;
            ipDnsLabel.Location = new Point(leftEdge, newTopEdge);
            ipAddress.Location = new Point(ipDnsLabel.Right, newTopEdge);

            // The port row goes directly below, with its box aligned to the IP box at
            // ipDnsLabel.Right.
            newTopEdge = ipDnsLabel.Bottom;
            portLabel.Location = new Point(leftEdge, newTopEdge);
            portNumber.Location = new Point(ipDnsLabel.Right, newTopEdge);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            MainForm.rightMenuItem.Text = "Connect";
            MainForm.rightMenuItem.Enabled = true;
        }
    }
}
