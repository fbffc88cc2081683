/*
 * Shows a chooser of assets with the chosen asset's description and icon, and prints a tag for it
 * on the connected printer. initializeStatusPanelComponents fills the combo box from the lookup
 * controller. The combo box's SelectedIndex then indexes the controller's assets array in the
 * change handler, in painting and in printing, so the name list and the array are used as if they
 * share one order. Changing the selection updates the description and repaints. The right menu
 * command checks the connection and hands printing to a worker thread, while OnResize lays the
 * controls out.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;
using ZSDK_API.Comm;
using ZSDK_API.Discovery;
using ZSDK_API.Printer;

using PrivaNor.Utility;
using PrivaNor.Properties;
using PrivaNor.Widgets;
using PrivaNor.Panels.Backend;

using System.Threading;

namespace PrivaNor.Panels
{
    public class AssetTagPanel : StatusPanelBaseA
    {
        private ComboBox selectedAsset;
        /// <summary>
        /// Controls placed in this order and stacked top to bottom by OnResize.
        /// </summary>
        private List<Control> optionControls = new List<Control>();
        private Label currentAssetDescription;
        private AssetTagLookupScreenController screenController;

        public AssetTagPanel() : base("Asset Tag") { }

        protected override void initializeStatusPanelComponents()
        {
            AutoScroll = true;

            // OnPaint and the handlers read screenController, so they need this method to have run
            // first.
            screenController = new AssetTagLookupScreenController();

            selectedAsset = new ComboBox();
            foreach (string name in screenController.getNamesOfAssets())
            {
                selectedAsset.Items.Add(name);
            }
            // Reads the first name, so an empty asset list would throw here.
            selectedAsset.Text = screenController.getNamesOfAssets()[0];

            selectedAsset.SelectedValueChanged += new EventHandler(selectedAsset_SelectedValueChanged);
            selectedAsset.SelectedIndex = 0;
            optionControls.Add(selectedAsset);

            currentAssetDescription = new Label();
            // Starts with the first asset's description to match the SelectedIndex of 0 set above.
            currentAssetDescription.Text = screenController.assets[0].description;
            currentAssetDescription.ForeColor = Color.White;
            optionControls.Add(currentAssetDescription);

            foreach (Control c in optionControls)
            {
                Controls.Add(c);
            }
        }

        void selectedAsset_SelectedValueChanged(object sender, EventArgs e)
        {   
            // Indices at or past the end of assets are ignored, leaving the old description and
            // icon in place.
            if (selectedAsset.SelectedIndex < screenController.assets.Length)
            {
                AssetItem currentAssetItem = screenController.assets[selectedAsset.SelectedIndex];
                currentAssetDescription.Text = currentAssetItem.description;
                // The wait cursor is held for two seconds on the UI thread, so the panel does not
                // respond during that time; Invalidate then redraws with the new asset's icon.
                using (new ZebraWaitCursor())
                {
                    //SIMULATE SOME PRINTER LOADING HERE
                    Thread.Sleep(2000);
                }
                Invalidate();
            }
        }

        public override void rightMenuClick()
        {
            // Without a connection the user gets a message and no print thread is started.
            if (!PrinterController.getPrinterController().isConnected())
            {
                ZMsgBox.ShowInfo("No printer connection");
                return;
            }
            // The index is read here on the UI thread and passed by value, so changing the
            // selection while printing does not change which asset prints.
            printAssetTag(selectedAsset.SelectedIndex);
        }
        private void printAssetTag(int assetIx)
        {
            // Printing runs on a new thread so the UI stays live. Any exception from the print
            // call is caught inside the thread, and the message box is marshalled to the UI thread
            // with Invoke. The printer is then disconnected, so the next Print reports no
            // connection.
            new Thread(() =>
            {
                using (new ZebraWaitCursor())
                {
                    try
                    {
                        AssetItem printMe = screenController.assets[assetIx];
                        screenController.printAssetTag(printMe.itemName, printMe.description, printMe.iconName, printMe.iconNameRotated);
                    }
                    catch (Exception ex)
                    {
                        Invoke(new EventHandler((sender, ea) => { ZMsgBox.ShowError("No printer connection"); return;  }));
                        PrinterController.getPrinterController().disconnect();
                    }
                }
            }).Start();
        }

        protected override void OnGotFocus(EventArgs e)
        {
                base.OnGotFocus(e);
                // The right menu item is shared through MainForm, so each panel sets its own label
                // and state when it gets focus.
                MainForm.rightMenuItem.Text = "Print";
                MainForm.rightMenuItem.Enabled = true;
        }

        public override void Cleanup()
        {
            base.Cleanup();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // Stacks optionControls from the top of the usable area with 5 pixel gaps, each as
            // wide as the client area; the blocks below then override the description's size and
            // position and the combo box's width.
            int nextOptionTop = getTopOfUsableArea();
            foreach (Control c in optionControls)
            {
                c.Top = nextOptionTop;
                c.Width = ClientRectangle.Width;
                nextOptionTop = c.Bottom + 5;
            }
            // Example: with a width of 240 the description is 192 wide and its left edge is at 120
            // - 96 = 24, placed at 85% of the client height.
            if (currentAssetDescription != null)
            {
                currentAssetDescription.Width = Width * 80 / 100;
                int descriptionVerticalPosition = ClientRectangle.Height * 85 / 100;
                currentAssetDescription.Location = new Point(Width / 2 - currentAssetDescription.Width / 2, descriptionVerticalPosition);
            }

            if (selectedAsset != null)
            {
                selectedAsset.Width = Width * 50 / 100;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The icon is looked up in the resources by the selected asset's icon name each time
            // the panel paints.
            AssetItem currentAssetItem = screenController.assets[selectedAsset.SelectedIndex];
            string iconName = currentAssetItem.iconName;
            Image image = (Image)Resources.ResourceManager.GetObject(iconName);

            e.Graphics.Clear(BackColor);
            // Example: a 240 x 300 client area gives an icon 120 pixels square whose top is at 100
            // and left edge at 10.
            int verticalStart = (ClientRectangle.Height / 3);
            int iconSize = Math.Min(ClientRectangle.Width, ClientRectangle.Height) / 2;
            e.Graphics.DrawImage(image, new Rectangle(10, verticalStart, iconSize, iconSize),
                0, 0, image.Width, image.Height, GraphicsUnit.Pixel, ZebraImages.ZebraImageAttributes);
            // Base painting runs after the clear and the icon, so anything it draws goes over
            // them.
            base.OnPaint(e);
        }
    }
}
