/*
 * Builds a form for printing a stored label format, then sends it to the printer. The format's
 * contents are loaded and its variable fields extracted. Each field gets a label and a text box,
 * placed in a two-column grid inside a scrolling panel, and a print-quantity box goes in a footer.
 * dataItems holds one entry per variable field in varFieldNames order, with the quantity entry
 * last, and rightMenuClick relies on that index match. Printing runs on a separate thread, and
 * failures are reported back on the UI thread.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PrivaNor.Widgets;
using PrivaNor.Utility;
using System.Threading;
using System.Drawing;
using ZSDK_API.Printer;
using PrivaNor.Panels.Backend;

namespace PrivaNor.Panels
{
    public class PrintStoredFormatPanel : StatusPanelBaseA
    {
        private const int LEFT_MARGIN = 20;
        private const int TOP_MARGIN = 0;
        private FormatDescription myFormatDescription;
        private FieldDescriptionData[] varFieldNames;
        private List<DataModelItem> dataItems;

        private Panel variablesPanel;
        private Panel headerPanel;
        private Panel footerPanel;
        private Panel borderPanel;

        /// <summary>
        /// Created in the constructor, passed to every AutosizingLabel, and disposed with the
        /// panel.
        /// </summary>
        Graphics myGraphics;


        private Label createItemLabel(string text)
        {
            Label result = new AutosizingLabel(myGraphics);
            result.Text = text;
            result.ForeColor = Color.White;
            return result;
        }

        private TextBox createItemDataField( int tabIndex)
        {
            TextBox result = new TextBox();
            // Boxes are four times the status field's bottom edge wide; for example, 30 gives 120
            // pixels. This works because the status field already exists once the base constructor
            // has run.
            result.Width = this.getTopOfUsableArea()*4;
            result.TabStop = true;
            result.TabIndex = tabIndex;
            return result;
        }

        public PrintStoredFormatPanel(FormatDescription formatDescription)
            : base("Print Stored Format")
        {
            // Set only after the base constructor has returned, which is why the layout is built
            // here and not in initializeStatusPanelComponents: that hook runs while this field is
            // still null.
            this.myFormatDescription = formatDescription;
            myGraphics = this.CreateGraphics();
            drawUserArea();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            myGraphics.Dispose();
        }

        private void drawUserArea()
        {
            //Add Title label using AutoSize.

            headerPanel = new Panel();
            headerPanel.BackColor = this.BackColor;
            this.Controls.Add(headerPanel);
            addVariableFieldsLabel(headerPanel);

            //Add border panel and set color
            borderPanel = new Panel();
            borderPanel.BackColor = Color.White;
            this.Controls.Add(borderPanel);

            //Add panel with variable fields.
            variablesPanel = new Panel();
            variablesPanel.BackColor = this.BackColor;
            variablesPanel.AutoScroll = true;
            this.Controls.Add(variablesPanel);
            // The variables panel is placed in front of the white border panel and is inset 2
            // pixels at top and bottom (see OnResize), so thin white strips show above and below
            // it.
            variablesPanel.BringToFront();

            //Add item for printQuantity;
            footerPanel = new Panel();
            footerPanel.BackColor = this.BackColor;

            Control c = null;
            GridLayout gl = new GridLayout(LEFT_MARGIN, TOP_MARGIN, 2);
            // Must run before formatContents is read below.
            StoredFormatUtils.fillFormatContents(myFormatDescription);
            if( myFormatDescription.formatSource == FORMAT_SOURCE.PHONE &&
                !PrintStoredFormatPanelBackend.doesContainDownloadFormatCommand(myFormatDescription.formatContents )
            )
            {
                  //no format file on the mobile phone and no download command in the zpl file...so send it anyway
                  varFieldNames = new FieldDescriptionData[0];
            }
            else
            {
                  varFieldNames = StoredFormatUtils.extractVariablesFromContent(myFormatDescription.formatContents);                    
            }
            dataItems = new List<DataModelItem>();

            for (int j = 0; j < varFieldNames.Length; j++)
            {
                // A field with no name is shown by its number; for example, FieldNumber 3 becomes
                // "Field 3".
                string labelText = (varFieldNames[j].FieldName == null) ? ("Field " + varFieldNames[j].FieldNumber) : (varFieldNames[j].FieldName);
                gl.Add(createItemLabel(labelText));
                c = createItemDataField(j);
                gl.Add(c);
                // The no-op handler is passed because DataModelItem takes one; edits need no
                // reaction here.
                dataItems.Add(new DataModelItem(c, new EventHandler(nullChangedHandler)));
            }

            List<Control> controls = gl.GetControls();
            for (int i = 0; i < controls.Count; i++)
            {
                variablesPanel.Controls.Add(controls[i]);
            }

            addPrintQuantityField(footerPanel);
            this.Controls.Add(footerPanel);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            MainForm.rightMenuItem.Text = "Print";
            MainForm.rightMenuItem.Enabled = true;
        }

        private void addPrintQuantityField(Panel parent)
        {
            GridLayout gl = new GridLayout(LEFT_MARGIN, TOP_MARGIN, 2);
            gl.Add(createItemLabel("Print Quantity: "));
            // The tab index follows the last variable box and is also the quantity's index in
            // dataItems; for example, 3 variables give index 3.
            TextBox printQtyField = createItemDataField(varFieldNames.Length);
            // Defaults to one copy.
            printQtyField.Text = "1";
            gl.Add(printQtyField);
            dataItems.Add(new DataModelItem(printQtyField, new EventHandler(nullChangedHandler)));
            List<Control> controls = gl.GetControls();
            for (int i = 0; i < controls.Count; i++)
            {
                parent.Controls.Add(controls[i]);
            }
        }

        private void addVariableFieldsLabel(Panel parent)
        {
            Label variablesLabel = new AutosizingLabel(myGraphics);
            variablesLabel.ForeColor = Color.White;
            variablesLabel.Text = this.myFormatDescription.formatName + " :";
            parent.Controls.Add(variablesLabel);
        }

        /// <summary>
        /// Left empty because the controls depend on myFormatDescription, which is not set yet when
        /// the base constructor calls this.
        /// </summary>
        protected override void initializeStatusPanelComponents()
        {
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (this.headerPanel != null)
            {
                // The header and the footer are each as tall as the status field's bottom edge,
                // and the border fills the space between them. For example, a height of 320 with
                // top 40 gives header 40 to 80, footer 280 to 320, border 80 to 280 and variables
                // 82 to 278.
                this.headerPanel.Bounds = new Rectangle(
                                            0, getTopOfUsableArea(),
                                            this.Width,
                                            getTopOfUsableArea());
            }
            if (this.footerPanel != null)
            {
                this.footerPanel.Bounds = new Rectangle(0, this.Height - getTopOfUsableArea(),
                                            this.Width, getTopOfUsableArea());
            }
            if (this.borderPanel != null)
            {
                this.borderPanel.Bounds = new Rectangle(0, this.headerPanel.Bottom,
                this.Width, this.footerPanel.Top - this.headerPanel.Bottom);
            }
            if (this.variablesPanel != null)
            {
                this.variablesPanel.Bounds = new Rectangle(0, this.headerPanel.Bottom + 2,
                this.Width, this.footerPanel.Top - this.headerPanel.Bottom - 4);
            }
        }

        private void nullChangedHandler(object src, EventArgs e)
        {
        }

        public override void rightMenuClick()
        {
            Dictionary<int, String> vars = new Dictionary<int, String>();

            for (int i = 0; i < varFieldNames.Length; i++)
            {
                // Maps each field number to its box's text. Dictionary.Add throws on a repeated
                // key, so field numbers must be distinct.
                vars.Add(varFieldNames[i].FieldNumber, dataItems[i].Text);
            }
            try
            {
                // Non-numeric text throws FormatException and an out-of-range value throws
                // OverflowException; both are reported below. Zero and negative numbers pass this
                // step.
                int quantity = Convert.ToInt32(dataItems[varFieldNames.Length].Text);
                doPrint(myFormatDescription, vars, quantity);
            }
            catch (Exception e) when (e is FormatException || e is OverflowException)
            {
                ZMsgBox.ShowError("Please enter a valid quantity");
            }
        }

        private void doPrint(FormatDescription myFormatDescription, Dictionary<int, String> vars, int quantity)
        {
            // Printing runs on a new thread for each click so the UI stays responsive; the wait
            // cursor is shown until the work finishes or fails.
            Thread printThread = new Thread(() =>
            {
                using (var cursor = new ZebraWaitCursor())
                {
                    try
                    {
                        var printController = new PrivaNor.Panels.Backend.PrintStoredFormatPanelBackend();
                        printController.printFormat(myFormatDescription, vars, quantity);
                    }
                    catch (Exception)
                    {
                        // Invoke runs the message box on the UI thread and waits for it, so the
                        // disconnect happens only after the message has been shown.
                        this.Invoke(new EventHandler(delegate { ZMsgBox.ShowError("No printer connection"); }));
                        PrinterController.getPrinterController().disconnect();
                    }
                }
            });
            printThread.Start();
        }
	}
}
