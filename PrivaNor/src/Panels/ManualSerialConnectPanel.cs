/*
 * Collects serial settings through six combo boxes and opens a connection panel with them.
 * initializeStatusPanelComponents lays out label and combo pairs in a GridLayout, wraps each combo
 * in a DataModelItem and adds the layout's controls to the panel. On focus the right menu is
 * relabeled Connect. Clicking it converts baud rate and data bits to integers and pushes a
 * ConnectionPanel for a DiscoveredPrinterSerial built from the selected texts.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using PrivaNor.Utility;
using PrivaNor.Widgets;
using PrivaNor.ApiAdditions;
using System.Windows.Forms;
using System.IO.Ports;

namespace PrivaNor.Panels
{
    public class ManualSerialConnectPanel : StatusPanelBaseA
    {
        private DataModelItem port;
        private DataModelItem baud;
        private DataModelItem dataBits;
        private DataModelItem stopBits;
        private DataModelItem parity;
        private DataModelItem flowControl;

        /// <summary>
        /// The defaults passed below are positions in these arrays, so inserting an entry shifts
        /// which value is preselected.
        /// </summary>
        private static string[] BAUD_CHOICES = { "110", "300", "600", "1200", "2400", "4800", "9600", "14400", "19200", "28800", "38400", "57600", "115200" };
        private static string[] DATA_BIT_CHOICES = { "7", "8" };
        private static string[] STOP_BIT_CHOICES = { "1", "2" };
        private static string[] PARITY_CHOICES = { "None", "Odd", "Even" };  // No marks or spaces allowed
        private static string[] FLOW_CONTROL_CHOICES = { "None", "Xon/Xoff", "CTS/RTS" };

        private Label createItemLabel(string text)
        {
            Label label = new Label();
            label.Text = text;
            label.Width = 80;
            label.ForeColor = Color.White;
            return label;
        }

        /// <summary>
        /// defaultIndex must be a valid index into choices, unless choices is empty.
        /// </summary>
        private ComboBox createItemDataField(int tabIndex, string[] choices, int defaultIndex)
        {
            // An empty choices array leaves the box with no selection and ignores defaultIndex.
            // Otherwise an out-of-range defaultIndex throws when choices is indexed.
            ComboBox comboBox = new ComboBox();
            foreach (string choice in choices)
            {
                comboBox.Items.Add(choice);
            }

            if (choices.Length > 0)
            {
                comboBox.SelectedItem = choices[defaultIndex];
                comboBox.SelectedIndex = defaultIndex;
            }

            comboBox.Width = 80;
            comboBox.TabStop = true;
            comboBox.TabIndex = tabIndex;

            return comboBox;
        }

        public ManualSerialConnectPanel() : base("RS-232 Connect") {}

        protected override void initializeStatusPanelComponents()
        {
            this.AutoScroll = true;

            Control control = null;   // Re-used

            GridLayout layout = new GridLayout(20, 30, 2);

            // Port
            layout.Add(createItemLabel("Port: "));
            // Port choices are read from the machine's serial ports when the panel is built. If
            // there are none, the port box is empty and its Text stays empty.
            control = createItemDataField(0, SerialPort.GetPortNames(), 0);
            layout.Add(control);
            // Each DataModelItem gets the no-op nullChangedHandler as its change handler.
            port = new DataModelItem(control, nullChangedHandler);

            // Baud Rate
            layout.Add(createItemLabel("Baud Rate: "));
            control = createItemDataField(1, BAUD_CHOICES, 6);  // Default to 9600
            layout.Add(control);
            baud = new DataModelItem(control, nullChangedHandler);
            
            // Data Bits
            layout.Add(createItemLabel("Data Bits: "));
            control = createItemDataField(2, DATA_BIT_CHOICES, 1);  // Default to 8
            layout.Add(control);
            dataBits = new DataModelItem(control, nullChangedHandler);

            // Stop Bits
            layout.Add(createItemLabel("Stop Bits: "));
            control = createItemDataField(3, STOP_BIT_CHOICES, 0);
            layout.Add(control);
            stopBits = new DataModelItem(control, nullChangedHandler);
            
            // Parity
            layout.Add(createItemLabel("Parity: "));
            control = createItemDataField(4, PARITY_CHOICES, 0);
            layout.Add(control);
            parity = new DataModelItem(control, nullChangedHandler);
            
            // Flow Control
            layout.Add(createItemLabel("Flow Control: "));
            control = createItemDataField(5, FLOW_CONTROL_CHOICES, 1);  // Default to Xon/Xoff
            layout.Add(control);
            flowControl = new DataModelItem(control, nullChangedHandler);

            // Done.
            List<Control> controls = layout.GetControls();            
            // Controls are added in the order GetControls returns them; the tab order comes from
            // the TabIndex values 0 to 5 set above.
            for (int i = 0; i < controls.Count; i++)
            {
                this.Controls.Add(controls[i]);
            }
        }

        private void nullChangedHandler(object src, EventArgs e)
        {
            // This panel has no data change listeners.
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);

            //Make the Back button say "Connect"
            MainForm.rightMenuItem.Text = "Connect";
            MainForm.rightMenuItem.Enabled = true;
        }

        /// <summary>
        /// Convert.ToInt32 throws on a non-numeric baud or data bits text. The catch then shows an
        /// error instead of pushing a panel.
        /// </summary>
        public override void rightMenuClick()
        {
            try
            {
                int baudRate = Convert.ToInt32(baud.Text);
                int dataBits = Convert.ToInt32(this.dataBits.Text);
                
                // Port, parity, stop bits and flow control are passed as their displayed texts,
                // such as "None" or "Xon/Xoff", with no conversion.
                PanelBaseA connectionPanel = new ConnectionPanel(new DiscoveredPrinterSerial(port.Text, baudRate, dataBits, parity.Text, stopBits.Text, flowControl.Text));

                PanelManager.getInstance().Push(connectionPanel);                
            }
            catch (Exception)
            {
                // We should know no better by now, but just in case...
                ZMsgBox.ShowError("Could not create connection panel");
            }            

        }
    }
}
