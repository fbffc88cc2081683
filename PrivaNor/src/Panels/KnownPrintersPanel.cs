/*
 * Lists the printers remembered in PrivaNorOptions and opens a ConnectionPanel for the one the
 * user picks. The list view and a "Clear History" link label are built when the status panel
 * components are initialized. A background thread reads the known printers and fills the list
 * through Invoke on the UI thread. knownPrinters and the list items share indexes, so the selected
 * index picks the DiscoveredPrinter to connect to. Clearing the history saves the emptied options
 * and reloads the list.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using ZSDK_API.Discovery;

using PrivaNor.Widgets;
using PrivaNor.Utility;
using System.Threading;

namespace PrivaNor.Panels
{
    public class KnownPrintersPanel : StatusPanelBaseA
    {
        /// <summary>
        /// Array order is the image index: 0 bluetooth, 1 network, 2 serial, 3 usb, matching
        /// mapConnectionTypeToImageIndex.
        /// </summary>
        private Bitmap[] connectionTypeIcons =
            { Properties.Resources.bt, Properties.Resources.network, Properties.Resources.serial, Properties.Resources.usb};
        private ListView knownPrintersListView;
        private AutosizingLinkLabel clearPrinterHistoryList;
        /// <summary>
        /// Parallel to the list view: item i is built from knownPrinters[i].
        /// </summary>
        private List<DiscoveredPrinter> knownPrinters;
        /// <summary>
        /// Used by the link label to measure its text, and disposed in Dispose.
        /// </summary>
        private Graphics myGraphics;

        public KnownPrintersPanel() : base("Known Printers")
        {
        
        }

        protected override void initializeStatusPanelComponents()
        {
            createKnownPrintersListView();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (knownPrintersListView != null)
            {
                // The list spans the full width and runs from the top of the usable area to 5
                // pixels above the link label; with Height 300, a top of 40 and a label height of
                // 20, its height is 300 - (40 + 20 + 5) = 235.
                knownPrintersListView.Bounds = new Rectangle(0,
                                                             getTopOfUsableArea(),
                                                             Width,
                                                             Height - (getTopOfUsableArea() + clearPrinterHistoryList.Height + 5));
                // Icons are square, with the side equal to the top-of-usable-area offset.
                knownPrintersListView.SmallImageList.ImageSize = new Size(
                    getTopOfUsableArea(), getTopOfUsableArea());
                // The single column is widened to the client width.
                knownPrintersListView.Columns[0].Width = knownPrintersListView.ClientRectangle.Width;
            }

            // set clear printer history list location
            if (clearPrinterHistoryList != null)
            {
                // Centers the label horizontally: with Width 240 and a label width of 80, x = 120
                // - 40 = 80.
                int widthCenter = Width / 2 - clearPrinterHistoryList.Width / 2;
                clearPrinterHistoryList.Bounds = new Rectangle(widthCenter, Bottom - clearPrinterHistoryList.Height, clearPrinterHistoryList.Width, clearPrinterHistoryList.Height);
            }
        }

        private void createKnownPrintersListView()
        {
            knownPrintersListView = new ListView();
            // Activating an item connects, the same as the right soft key.
            knownPrintersListView.ItemActivate += new EventHandler(knownPrintersListView_ItemActivate);
            knownPrintersListView.View = View.SmallIcon;
            knownPrintersListView.FullRowSelect = true;
            knownPrintersListView.BackColor = BackColor;
            knownPrintersListView.ForeColor = Color.White;
            knownPrintersListView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            // KeyDown lets Down on the last item move focus to the link label.
            knownPrintersListView.KeyDown += new KeyEventHandler(keyDownEvent);
            // Reading Handle forces the native window to be created before the border is hidden.
            ListViewBuilder.HideListViewBorder(knownPrintersListView.Handle);
            // Width -1 sizes the column to its content at first, and OnResize later widens it.
            knownPrintersListView.Columns.Add("Known Printers:", -1, HorizontalAlignment.Left);

            // small icon image list
            ImageList smallIcons = new ImageList();
            foreach (Bitmap icon in connectionTypeIcons)
            {
                smallIcons.Images.Add(icon);
            }
            knownPrintersListView.SmallImageList = smallIcons;

            Controls.Add(knownPrintersListView);

            // graphics used to measure the link label text
            myGraphics = CreateGraphics();
            // The label measures its text with this Graphics whenever Text is set, so the next
            // assignment also sizes it.
            clearPrinterHistoryList = new AutosizingLinkLabel(myGraphics);
            clearPrinterHistoryList.Text = "Clear History";

            Controls.Add(clearPrinterHistoryList);
            clearPrinterHistoryList.ForeColor = Color.White;
            clearPrinterHistoryList.Click += new EventHandler(clearPrinterHistoryList_Click);

            // Loading runs off the UI thread under a wait cursor; updateKnownPrintersList touches
            // the controls only through Invoke.
            Thread t = new Thread(delegate()
            {
                using (new ZebraWaitCursor())
                {
                    updateKnownPrintersList();
                }
            });
            t.Start();
        }

        private void keyDownEvent(object sender, KeyEventArgs keyEventArgs)
        {
            // Down on the last item, or on an empty list, moves focus to Clear History.
            if (keyEventArgs.KeyCode == Keys.Down && isAtBottomOfList())
            {
                clearPrinterHistoryList.Focus();
            }
        }

        private bool isAtBottomOfList()
        {
            // An empty list counts as the bottom, so Down still reaches the link.
            if (knownPrintersListView.Items.Count == 0)
                return true;

            // True only when an item is selected and it is the last one.
            return knownPrintersListView.SelectedIndices.Count > 0 && 
                knownPrintersListView.Items.Count - 1 == knownPrintersListView.Items[knownPrintersListView.SelectedIndices[0]].Index;
        }

        private void clearPrinterHistoryList_Click(object sender, EventArgs e)
        {
            // Clears the history, saves it, then reloads the list; here it is already on the UI
            // thread, so the Invoke inside runs directly.
            PrivaNorOptions.GetInstance().ClearKnownPrinters();
            PrivaNorOptions.Save();
            updateKnownPrintersList();
        }

        private void updateKnownPrintersList()
        {
            // knownPrinters is replaced before the UI update reads it inside Invoke.
            knownPrinters = PrivaNorOptions.GetInstance().GetAllKnownPrinters();

            // Invoke blocks the calling thread until the delegate has rebuilt the items on the UI
            // thread.
            Invoke(new EventHandler(delegate(object o, EventArgs a)
            {
                knownPrintersListView.Items.Clear();
                foreach (DiscoveredPrinter printer in knownPrinters)
                {
                    String printerDisplayName =
                        PrinterDisplayNames.GetPrinterDisplayName(printer);
                    ListViewItem item = new ListViewItem(printerDisplayName);
                    item.ImageIndex = mapConnectionTypeToImageIndex(printer);
                    knownPrintersListView.Items.Add(item);
                }

                // Reruns the layout after the items change.
                OnResize(new EventArgs());
            }));
        }

        private void knownPrintersListView_ItemActivate(object sender, EventArgs args)
        {
            connectToSelectedPrinter();
        }

        private int mapConnectionTypeToImageIndex(DiscoveredPrinter printer)
        {
            // Printer types not matched below keep index 0, the bluetooth icon.
            int imageIndex = 0; // default to bluetooth
            if (printer is DiscoveredPrinterBluetooth)
                imageIndex = 0;
            else if (printer is DiscoveredPrinterNetwork)
                imageIndex = 1;
            else if (printer is ApiAdditions.DiscoveredPrinterSerial)
                imageIndex = 2;
            else if (printer is ApiAdditions.DiscoveredPrinterUsb)
                imageIndex = 3;

            return imageIndex;
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            MainForm.rightMenuItem.Text = "Connect";
            MainForm.rightMenuItem.Enabled = true;
        }

        public override void rightMenuClick()
        {
            connectToSelectedPrinter();
        }

        private void connectToSelectedPrinter()
        {
            // Does nothing without a selection; the index is valid for knownPrinters because the
            // two lists are built together.
            if (knownPrintersListView.Items.Count > 0 &&
                knownPrintersListView.SelectedIndices.Count > 0)
            {
                int printerIndex = knownPrintersListView.SelectedIndices[0];
                PanelBaseA connectPanel = new ConnectionPanel(knownPrinters[printerIndex]);
                PanelManager.getInstance().Push(connectPanel);
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            // myGraphics is disposed after the base disposal.
            myGraphics.Dispose();
        }
    }
}
