/*
 * Builds the home screen: a list of icons, each pushing a new panel onto the PanelManager stack,
 * and a status label kept just above the bottom stripes image. initializePanelComponents
 * subscribes to the shared PrinterController's connect, disconnect and error events, and Dispose
 * unsubscribes. Each handler uses Invoke to set the label text and left menu state on the UI
 * thread. OnGotFocus restores the right menu to Exit when this panel is back on top of the stack.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PrivaNor.Properties;
using PrivaNor.Utility;
using PrivaNor.Widgets;

namespace PrivaNor.Panels
{
    public class MainPanel : PanelBaseA
    {
        #region Public methods

        public MainPanel() {}

        #endregion

        #region Private definitions

        /// <summary>
        /// Matches the signature of updateUI so the call can be routed through Control.Invoke.
        /// </summary>
        private delegate void StatusEventHandler(string message);

        private MainPanelSizeManager sizeManager = new MainPanelSizeManager();
        private Label connectionLabel;
        private PrinterController printerController;

        /// <summary>
        /// Each delegate creates its panel only when the item is chosen, so opening the same screen
        /// twice pushes two separate instances.
        /// </summary>
        private SelectableItem[] selectableItems =
                {
                    new SelectableItem("Find", Resources.FindButton, delegate() { PanelBaseA panel = new FindPrintersPanel(); PanelManager.getInstance().Push(panel); }),
                    new SelectableItem("Print", Resources.PrintButton, delegate() { PanelBaseA panel = new PrintPanel(); PanelManager.getInstance().Push(panel); }),
                    new SelectableItem("Manage", Resources.ManageButton, delegate() { PanelBaseA panel = new ManagePanel(); PanelManager.getInstance().Push(panel); }),
                    new SelectableItem("Options", Resources.OptionsButton, delegate() { PanelBaseA panel = new OptionsPanel(); PanelManager.getInstance().Push(panel); }),
                    new SelectableItem("Demos", Resources.DemoButton, delegate() { PanelBaseA panel = new DemoPanel(); PanelManager.getInstance().Push(panel); })                    
                };
        private ListView listView;

        #endregion

        /// <summary>
        /// The controller is stored before addEventHandlers runs, because the subscriptions go
        /// through that field. The label shows the no-connection text until an event changes it.
        /// </summary>
        protected override void initializePanelComponents()
        {
            printerController = PrinterController.getPrinterController();

            this.Name = "MainPanel";
            this.Text = "PrivaNor";
            createListView();
            createConnectionLabel();

            addEventHandlers();
        }

        private void createConnectionLabel()
        {
            connectionLabel = new Label();
            connectionLabel.TextAlign = ContentAlignment.TopCenter;
            connectionLabel.ForeColor = Color.White;
            connectionLabel.Text = "Status: No Printer Connection";

            this.Controls.Add(connectionLabel);
        }

        private void createListView()
        {
            listView = ListViewBuilder.createListView(selectableItems);
            listView.BackColor = this.BackColor;
            listView.TabStop = false;
            this.Controls.Add(listView);
        }

        /// <summary>
        /// Invoke runs updateUI on the thread that owns this panel and waits for it to finish, so
        /// printer events raised on other threads can safely change the label.
        /// </summary>
        private void updateStatus(string message)
        {            
            this.Invoke(new StatusEventHandler(updateUI), new object[] { message });
        }

        private void updateUI(string message)
        {
            connectionLabel.Text = message;
        }

        #region Event handlers

        /// <summary>
        /// Layout is skipped while listView has not been created yet. After that, the list is
        /// centered and the icon size and spacing come from the size manager.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (listView != null)
            {
                sizeManager.CenterListView(listView);
                listView.LargeImageList.ImageSize = new Size(sizeManager.GetIconWidth(), sizeManager.GetIconHeight());
                sizeManager.SetIconSpacing(listView);           
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Each read of a resource bitmap makes a new one, so both are disposed below.
            Bitmap head = Resources.zebraHead;
            Bitmap stripes = Resources.ZebraStripes;
            e.Graphics.DrawImage(head, 0, 0);
            e.Graphics.DrawImage(stripes, 0, this.Height - stripes.Height);
            stripes.Dispose();
            head.Dispose();
            // The label is repositioned on every paint, so it follows changes in panel height.
            positionLabel();
        }

        private void positionLabel()
        {
            connectionLabel.Width = Screen.PrimaryScreen.WorkingArea.Width; // not the panel, but the whole screen
            Bitmap stripes = Resources.ZebraStripes;
            // Puts the label's bottom edge on the stripes' top edge. For example, with Height 320,
            // stripes 40 high and a label 20 high, the label sits at y 260.
            int locationY = this.Height - stripes.Height - connectionLabel.Height;
            stripes.Dispose();
            connectionLabel.Location = new Point(0, locationY);
        }

        /// <summary>
        /// Only when PanelManager's top panel is this one does the right menu become Exit. Focus
        /// then goes to the list so key presses reach the icons.
        /// </summary>
        protected override void OnGotFocus(EventArgs e)
        {
            // If this panel has the focus back from control then enable the Exit option
            if (PanelManager.getInstance().GetTop() == this)
            {
                MainForm.rightMenuItem.Enabled = true;
                MainForm.rightMenuItem.Text = "Exit";
            }

            base.OnGotFocus(e);
            listView.Focus();
        }

        /// <summary>
        /// Enables the third entry of the left menu once a printer connects; the disconnect and
        /// error handlers disable it again.
        /// </summary>
        private void printerConnectionEvent(string printerAddress)
        {
            updateStatus("Connected to " + printerAddress);
            // Self contained delegate function.
            this.Invoke(new EventHandler(delegate(object src, EventArgs e)
                {
                    MainForm.leftMenuItem.MenuItems[2].Enabled = true;
                }
                )
            );          
        }

        private void printerDisconnectionEvent()
        {
            updateStatus("Not connected");
            // Self contained delegate function.
            this.Invoke(new EventHandler(delegate(object src, EventArgs e)
            {
                MainForm.leftMenuItem.MenuItems[2].Enabled = false;
            }
                )
            );   
        }

        /// <summary>
        /// The error text is not displayed; the label and menu return to the same state as after a
        /// disconnect.
        /// </summary>
        private void printerErrorEvent(string errorMessage)
        {
            updateStatus("Not connected");
            // Self contained delegate function.
            this.Invoke(new EventHandler(delegate(object src, EventArgs e)
            {
                MainForm.leftMenuItem.MenuItems[2].Enabled = false;
            }
                )
            );   
        }

        private void addEventHandlers()
        {
            // While subscribed, the controller's events hold references to this panel, until
            // Dispose removes them.
            printerController.printerConnectedEvent +=new PrinterConnectedEvent(printerConnectionEvent);
            printerController.printerErrorEvent += new ErrorEvent(printerErrorEvent);
            printerController.printerDisconnectedEvent +=new PrinterDisconnectedEvent(printerDisconnectionEvent);
        }

        private void removeEventHandlers()
        {
            // Removing with new delegate instances works because delegates with the same target
            // and method compare equal.
            printerController.printerConnectedEvent -= new PrinterConnectedEvent(printerConnectionEvent);
            printerController.printerErrorEvent -= new ErrorEvent(printerErrorEvent);
            printerController.printerDisconnectedEvent -= new PrinterDisconnectedEvent(printerDisconnectionEvent);
        }

        /// <summary>
        /// Unsubscribes before the base disposal, so controller events no longer reach a disposed
        /// panel.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            removeEventHandlers();

            base.Dispose(disposing);
        }

        #endregion
    }
}
