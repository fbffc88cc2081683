/*
 * Shows the printer management screen as an icon list. Four items run ManagePanelBackend actions
 * through executeWithWaitCursor, and two push new panels onto the PanelManager stack. On each
 * resize the list fills the area below the status header, and its icons are scaled from that
 * header's height.
 */
using System.Drawing;
using System.Windows.Forms;
using PrivaNor.Panels.Backend;
using PrivaNor.Properties;
using PrivaNor.Utility;
using PrivaNor.Widgets;

namespace PrivaNor.Panels
{
    public class ManagePanel : StatusPanelBaseA
    {
        #region Public methods

        public ManagePanel() : base("Manage Printer") { }

        #endregion

        #region Private definitions

        /// <summary>
        /// The delegates read the static backend when clicked, not when this array is built, so
        /// they use the instance most recently set in initializeStatusPanelComponents.
        /// </summary>
        private SelectableItem[] selectableItems =
                {
                    new SelectableItem("Print Configuration", Resources.PrintConfigLabel, delegate() { ManagePanelBackend.executeWithWaitCursor(delegate() { backend.printConfigLabel(); }); }),
                    new SelectableItem("Reset Printer",Resources.ResetPrinter, delegate() { ManagePanelBackend.executeWithWaitCursor(delegate() { backend.resetPrinter(); }); }),
                    new SelectableItem("Default Printer",Resources.DefaultPrinter, delegate() { ManagePanelBackend.executeWithWaitCursor(delegate() { backend.defaultPrinter(); }); }),
                    new SelectableItem("Calibrate Media",Resources.Calibrate, delegate() { ManagePanelBackend.executeWithWaitCursor(delegate() { backend.calibrateMedia(); }); }),
                    new SelectableItem("Send Commands",Resources.SendCommands, delegate() { PanelBaseA panel = new CommWindowPanel(); PanelManager.getInstance().Push(panel); }),
                    new SelectableItem("View Status",Resources.ViewStatus, delegate() { PanelBaseA panel = new PrinterStatusPanel(); PanelManager.getInstance().Push(panel); }),
                };

        private ListView listView;

        /// <summary>
        /// Because it is static, every ManagePanel shares one backend, and each newly initialized
        /// panel replaces it.
        /// </summary>
        private static ManagePanelBackend backend;

        #endregion

        protected override void initializeStatusPanelComponents()
        {
            backend = new ManagePanelBackend();

            createListView();
        }

        private void createListView()
        {
            listView = ListViewBuilder.createListView(selectableItems);
            listView.BackColor = this.BackColor;
            this.Controls.Add(listView);
        }

        #region Event handlers

        protected override void OnResize(System.EventArgs e)
        {
            base.OnResize(e);

            if (listView != null)
            {
                listView.Bounds = new Rectangle(
                    0,
                    getTopOfUsableArea(),
                    this.Width,
                    this.Height - getTopOfUsableArea()
                );

                // Icons are 150% of the header offset, in integer math: an offset of 40 gives 60,
                // and an offset of 33 gives 49.
                int saveIconSize = (getTopOfUsableArea() * 150)/100;
                listView.LargeImageList.ImageSize = new Size(saveIconSize, saveIconSize);
            }
        }

        /// <summary>
        /// Sets the right menu back to Exit on every focus, because ManualSerialConnectPanel
        /// relabels it Connect.
        /// </summary>
        protected override void OnGotFocus(System.EventArgs e)
        {
            base.OnGotFocus(e);

            listView.Focus();
            MainForm.rightMenuItem.Text = "Exit";
            MainForm.rightMenuItem.Enabled = true;
        }

        #endregion
    }
}
