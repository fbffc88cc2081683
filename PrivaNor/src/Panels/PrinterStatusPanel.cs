/*
 * Shows a scrollable list of printer status lines, with a header caption and a footer giving the
 * time of the last refresh. The constructor builds the four panels and runs a first refresh; the
 * right menu item, relabeled Refresh on focus, runs it again. Each refresh asks a new
 * PrinterStatusPanelBackend for the current items and rebuilds the list as colored labels stacked
 * top to bottom. One Graphics object made from the panel is shared by every AutosizingLabel and
 * released in Dispose.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using PrivaNor.Panels.Backend;
using PrivaNor.Widgets;
using PrivaNor.Properties;

namespace PrivaNor.Panels
{
    public class PrinterStatusPanel : StatusPanelBaseA
    {
        private const int LEFT_MARGIN = 20;
        private const int TOP_MARGIN = 0;

        // Main section
        private Panel statusItemPanel;

        // Top section
        private Panel headerPanel;

        // Bottom section
        private Panel footerPanel;

        // Border panel
        private Panel borderPanel;
        
        // Last refresh time
        private DataModelItem  timeStamp;

        /// <summary>
        /// Created in the constructor and kept for the panel's lifetime; every AutosizingLabel here
        /// is handed it, and it is disposed only after base.Dispose.
        /// </summary>
        private Graphics myGraphics;

        private Label createItemLabel(string text)
        {
            Label label = new AutosizingLabel(myGraphics);
            label.Text = text;
            label.ForeColor = Color.White;
            return label;
        }

        private TextBox createItemDataField()
        {
            TextBox newItem = new TextBox();
            newItem.Width = 80;
            newItem.TabStop = false;
            return newItem;
        }

        public PrinterStatusPanel() : base("Printer Status")
        {
            // Order matters: the Graphics must exist before drawUserArea makes labels, and
            // drawUserArea must create statusItemPanel and timeStamp before doRefresh uses them.
            myGraphics = CreateGraphics();

            drawUserArea();

            doRefresh();
        }

        private void drawUserArea()
        {
            headerPanel = new Panel();
            headerPanel.BackColor = BackColor;
            Controls.Add(headerPanel);

            addPrinterStatusLabel(headerPanel);

            borderPanel = new Panel();
            borderPanel.BackColor = Color.White;
            Controls.Add(borderPanel);

            statusItemPanel = new Panel();
            statusItemPanel.BackColor = BackColor;
            statusItemPanel.AutoScroll = true;
            Controls.Add(statusItemPanel);
            // Brought to the front so the list draws over the white border panel, which spans the
            // same region.
            statusItemPanel.BringToFront();

            footerPanel = new Panel();
            footerPanel.BackColor = BackColor;
            addTimestampField(footerPanel);
            Controls.Add(footerPanel);            
        }

        private void addPrinterStatusLabel(Panel parent)
        {
            Label printerStatusLabel = new AutosizingLabel(myGraphics);
            printerStatusLabel.ForeColor = Color.White;
            printerStatusLabel.Text = "Printer Status:";
            parent.Controls.Add(printerStatusLabel);
        }



        private void addTimestampField(Panel parent)
        {
            GridLayout layout = new GridLayout(LEFT_MARGIN, TOP_MARGIN, 2);
            layout.Add(createItemLabel("Last Refresh: "));

            Label stampLabel = createItemLabel("");
            layout.Add(stampLabel);

            // Wraps the empty value label so doRefresh can set the time through timeStamp.Text;
            // the change handler does nothing.
            timeStamp = new DataModelItem(stampLabel, new EventHandler(nullChangedHandler));

            // The layout only places the controls; they are added to the parent here.
            List<Control> controlsInUse = layout.GetControls();
            for (int i = 0; i < controlsInUse.Count; i++)
            {
                parent.Controls.Add(controlsInUse[i]);
            }
        }

        protected override void initializeStatusPanelComponents()
        {
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            myGraphics.Dispose();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            if (headerPanel != null)
            {
                // Header and footer each use getTopOfUsableArea() as their height, and the header
                // starts that far down. The border and list read the header and footer bounds, so
                // they are set after them. The list sits 2 px inside the white border panel at top
                // and bottom, leaving a white line above and below it. With 30 and a 300 px panel:
                // header 30-60, footer 270-300, border 60-270, list 62-268.
                headerPanel.Bounds = new Rectangle(0, getTopOfUsableArea(), Width, getTopOfUsableArea());
            }

            if (footerPanel != null)
            {
                footerPanel.Bounds = new Rectangle(0, Height - getTopOfUsableArea(), Width, getTopOfUsableArea());
            }

            if (borderPanel != null)
            {
                borderPanel.Bounds = new Rectangle(0, headerPanel.Bottom, Width, footerPanel.Top - headerPanel.Bottom);
            }

            if (statusItemPanel != null)
            {
                statusItemPanel.Bounds = new Rectangle(0, headerPanel.Bottom + 2, Width, footerPanel.Top - headerPanel.Bottom - 4);
            }
        }

        private void nullChangedHandler(object src, EventArgs e) { }

        public override void rightMenuClick()
        {
            doRefresh();
        }

        private void doRefresh()
        {
            refreshStatusItems();
            // The time is shown in the current culture's short time format.
            timeStamp.Text = DateTime.Now.ToShortTimeString();
        }

        private void refreshStatusItems()
        {
            // Old labels are disposed first, which removes them, so each refresh replaces the list
            // instead of appending to it.
            while (statusItemPanel.Controls.Count > 0)
                statusItemPanel.Controls[0].Dispose();
            // A new backend is made on every refresh; an empty list leaves the panel blank.
            List<StatusGuiItem> newItems = new PrinterStatusPanelBackend().getNewStatus();

            foreach (StatusGuiItem current in newItems)
            {
                Label localLabel = new AutosizingLabel(myGraphics);
                localLabel.Text = current.myMsg;
                localLabel.ForeColor = current.myColor;

                // The first label keeps its default top; each later one starts at the bottom of
                // the label added just before it.
                if (statusItemPanel.Controls.Count > 0)
                {
                    Control previous = statusItemPanel.Controls[statusItemPanel.Controls.Count - 1];
                    localLabel.Top = previous.Bottom;
                }
                statusItemPanel.Controls.Add(localLabel);
            }
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);

            // Relabels the shared right menu item so its text matches rightMenuClick, which
            // refreshes.
            MainForm.rightMenuItem.Text = "Refresh";
            MainForm.rightMenuItem.Enabled = true;
        }
    }
}
