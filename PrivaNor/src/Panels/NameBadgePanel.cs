/*
 * Collects a first and last name and prints them as a name badge through NameBadgeBackend. The
 * fields are built in the constructor rather than in initializeStatusPanelComponents. A GridLayout
 * puts them two per row on an inner panel below the status area. Printing checks the connection
 * first, reads both names on the UI thread and then prints on a worker thread; a failure shows an
 * error and disconnects the printer.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using PrivaNor.Panels.Backend;
using PrivaNor.Utility;
using PrivaNor.Widgets;

namespace PrivaNor.Panels
{
    /// <summary>
    /// First and last name fields; the right menu item prints them on a name badge.
    /// </summary>
    public class NameBadgePanel : StatusPanelBaseA
    {
        private Panel panel;
        DataModelItem firstNameDataModelItem;
        DataModelItem lastNameDataModelItem;

        public NameBadgePanel() : base("Name Badge")
        {
            drawUserArea();
        }

        /// <summary>
        /// Sizes follow the status area's height: if it is 30 pixels, labels are 120 wide and 30
        /// tall, and text fields 150 wide.
        /// </summary>
        private Label createItemLabel(string text)
        {
            return new Label { Width = base.getTopOfUsableArea() * 4, Height = base.getTopOfUsableArea(), Text = text, ForeColor = Color.White };
        }

        private TextBox createTextBoxItemDataField(int tabIndex)
        {
            TextBox dataField = new TextBox();
            dataField.Width = base.getTopOfUsableArea() * 5;
            dataField.MaxLength = 12;
            dataField.TabStop = true;
            dataField.TabIndex = tabIndex;
            return dataField;
        }

        private void drawUserArea()
        {
            panel = new Panel();
            panel.BackColor = this.BackColor;

            // Two columns, so controls pair up as label then field in the order added.
            GridLayout layout = new GridLayout(0, 0, 2);
            Control nextControl = null;
            layout.Add(createItemLabel("First Name:"));
            nextControl = createTextBoxItemDataField(0);
            layout.Add(nextControl);
            // The DataModelItem is what rightMenuClick reads the field's text from; its change
            // listener does nothing.
            firstNameDataModelItem = new DataModelItem(nextControl, new EventHandler(nullChangeListener));
            layout.Add(createItemLabel("Last Name:"));
            nextControl = createTextBoxItemDataField(1);
            layout.Add(nextControl);
            lastNameDataModelItem = new DataModelItem(nextControl, new EventHandler(nullChangeListener));

            List<Control> controlsList = layout.GetControls();
            for (int i = 0; i < controlsList.Count; ++i)
                panel.Controls.Add(controlsList[i]);

            Controls.Add(panel);
        }

        protected override void initializeStatusPanelComponents()
        {
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (panel != null)
                panel.Bounds = new Rectangle(0, getTopOfUsableArea(), Width, Height - getTopOfUsableArea());
        }

        void nullChangeListener(Object src, EventArgs e)
        { }

        public override void rightMenuClick()
        {
            // Checked up front so an unconnected printer gets an info message instead of a worker
            // thread and an error.
            if (!PrinterController.getPrinterController().isConnected())
            {
                ZMsgBox.ShowInfo("No printer connection");
                return;
            }

            // Both names are read here on the UI thread, before the worker starts.
            string firstName = firstNameDataModelItem.Text;
            string lastName = lastNameDataModelItem.Text;
            new Thread(delegate()
            {
                using (new ZebraWaitCursor())
                {
                    try
                    {
                        new NameBadgeBackend().printNameBadge(firstName, lastName);
                    }
                    catch (Exception)
                    {
                        this.Invoke(new EventHandler(delegate
                        {
                            ZMsgBox.ShowError("No printer connection");
                        }));
                        // Closes the connection after a failed print, as ManagePanelBackend does
                        // for its tools.
                        PrinterController.getPrinterController().disconnect();
                    }
                }
            }).Start();
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            MainForm.rightMenuItem.Enabled = true;
            MainForm.rightMenuItem.Text = "Print";
        }
    }
}
