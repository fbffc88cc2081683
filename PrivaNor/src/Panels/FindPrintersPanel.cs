/*
 * Shows a list of ways to find or connect to a printer. Each list item carries an action that
 * creates the matching panel and pushes it onto the PanelManager. The list is built while the base
 * constructor runs, and it is resized to fill the area below the status field. When the panel
 * gains focus, the right menu item is relabelled and disabled, and focus moves to the list.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using PrivaNor.Widgets;
using PrivaNor.Properties;
using PrivaNor.Utility;
using ZSDK_API.Util.Internal;


namespace PrivaNor.Panels
{
    public class FindPrintersPanel : StatusPanelBaseA
    {
        private ListView listView;

        public FindPrintersPanel()
            : base("Find Printers")
        {
        }

        protected override void initializeStatusPanelComponents()
        {
            // Runs from the base constructor (PanelBaseA calls initializePanelComponents, and
            // StatusPanelBaseA then calls this), so listView exists before this class's
            // constructor body runs.
            createListView();
        }

        private void createListView()
        {
            listView = ListViewBuilder.createListView(getSelectableItems());
            // PanelBaseA sets BackColor before it calls the init hook, so the list takes the
            // panel's dark colour rather than a default.
            this.listView.BackColor = this.BackColor;
            this.Controls.Add(listView);
        }

        private SelectableItem[] getSelectableItems()
        {
            List<SelectableItem> selectableItems = new List<SelectableItem>();
            selectableItems.Add( new SelectableItem("Bluetooth Auto", Resources.BluetoothAuto, () => { DiscoverBluetoothPrinters panel = new DiscoverBluetoothPrinters(); PanelManager.getInstance().Push(panel); }));
            selectableItems.Add( new SelectableItem("Bluetooth Manual", Resources.BluetoothManual, () => { ManualBluetoothConnectPanel panel = new ManualBluetoothConnectPanel(); PanelManager.getInstance().Push(panel);}));
            selectableItems.Add( new SelectableItem("Network Auto", Resources.NetworkAuto, () => { DiscoverNetworkPrinters panel = new DiscoverNetworkPrinters(); PanelManager.getInstance().Push(panel); }));
            selectableItems.Add( new SelectableItem("Network Manual", Resources.NetworkManual, () => {ManualNetworkConnectPanel panel = new ManualNetworkConnectPanel(); PanelManager.getInstance().Push(panel);}));
            selectableItems.Add( new SelectableItem("Serial Manual", Resources.SerialManual, () => { ManualSerialConnectPanel panel = new ManualSerialConnectPanel(); PanelManager.getInstance().Push(panel);}));
            selectableItems.Add( new SelectableItem("USB Manual", Resources.UsbManual, () => {ManualUsbConnectPanel panel = new ManualUsbConnectPanel(); PanelManager.getInstance().Push(panel);} ));
            // The scanner check comes first, so a device without one gets an info message and no
            // panel. If the scanner panel's constructor throws, the error box replaces the push,
            // so nothing is added to the panel stack.
            selectableItems.Add( new SelectableItem("Scan and Pair", Resources.ScanPair, () => {if (PlatformInfo.HasBarcodeScanner)
                {
                    try
                    {
                        var scanPanel = new ScanAndPairPanel();
                        PanelManager.getInstance().Push(scanPanel);
                    }
                    catch (Exception)
                    {
                        ZMsgBox.ShowError("Could not start barcode reader");
                    }
                 }
                else
                {
                    ZMsgBox.ShowInfo("Barcode scanner not present");                    
                }
            }));
            selectableItems.Add( new SelectableItem("Favorites", Resources.Favorites, () => { KnownPrintersPanel panel = new KnownPrintersPanel(); PanelManager.getInstance().Push(panel); }));

            return selectableItems.ToArray();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Skips layout if a resize arrives while the list does not exist yet.
            if (this.listView != null)
            {
                this.listView.Bounds = new Rectangle(0,getTopOfUsableArea(),this.Width,this.Height-getTopOfUsableArea());
                // Icons are sized at 1.5 times the status field's bottom edge; for example, a
                // usable area starting at 40 gives 60 by 60 icons.
                int buttonBarHeight = (getTopOfUsableArea() * 150) / 100;
                this.listView.LargeImageList.ImageSize = new Size(buttonBarHeight, buttonBarHeight);
            }
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            // This runs after the base handler has set the window title, so each time the panel is
            // focused the right menu item shows "Connect" but cannot be pressed.
            MainForm.rightMenuItem.Enabled = false;
            MainForm.rightMenuItem.Text = "Connect";
            this.listView.Focus();
        }       
    }    
}
