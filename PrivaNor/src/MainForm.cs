using System;
using System.Drawing;
using System.Windows.Forms;
using PrivaNor.Panels;
using PrivaNor.Utility;
using ZSDK_API.Discovery;

namespace PrivaNor
{
    /// <summary>
    /// The full-screen window. Panels are stacked in it by PanelManager; the soft-key menu has the
    /// "Menu" item on the left and, on the right, an item whose text the top panel sets and whose
    /// click goes to that panel.
    /// </summary>
    public class MainForm : Form
    {
        public static Color zebraHeadSudoBlack = Color.FromArgb(28, 28, 28);
        public static MenuItem leftMenuItem;
        public static MenuItem rightMenuItem;

        private static MainForm instance;

        public MainForm()
        {
            instance = this;
            this.Text = "PrivaNor";
            this.BackColor = zebraHeadSudoBlack;
            this.FormBorderStyle = FormBorderStyle.None;
            this.StartPosition = FormStartPosition.Manual;
            this.Bounds = Screen.PrimaryScreen.Bounds;
            this.WindowState = FormWindowState.Maximized;

            leftMenuItem = new MenuItem("Menu");
            leftMenuItem.MenuItems.Add(new MenuItem("Back", delegate { if (PanelManager.getInstance().Count() > 1) PanelManager.getInstance().Pop(); }));
            leftMenuItem.MenuItems.Add(new MenuItem("Home", delegate { PanelManager.getInstance().RewindToHome(); }));
            // The third entry; MainPanel enables it only while a printer is connected.
            leftMenuItem.MenuItems.Add(new MenuItem("Disconnect", delegate { PrinterController.getPrinterController().disconnect(); }) { Enabled = false });
            leftMenuItem.MenuItems.Add(new MenuItem("About", delegate { PanelManager.getInstance().Push(new AboutPanel()); }));
            rightMenuItem = new MenuItem("Exit", new EventHandler(rightMenuItem_Click));
            this.Menu = new MainMenu(new MenuItem[] { leftMenuItem, rightMenuItem });

            PanelManager.getInstance().Push(new MainPanel());
        }

        public static void AddPanel(Control panel)
        {
            instance.Controls.Add(panel);
        }

        public static void RemovePanel(Control panel)
        {
            instance.Controls.Remove(panel);
        }

        /// <summary>
        /// The top panel acts first; the program ends when the item read "Exit" or when no panel is
        /// left.
        /// </summary>
        private void rightMenuItem_Click(object sender, EventArgs e)
        {
            bool exit = rightMenuItem.Text == "Exit";
            PanelBase top = PanelManager.getInstance().GetTop();
            if (top != null)
            {
                top.rightMenuClick();
            }
            if (exit || PanelManager.getInstance().Count() == 0)
            {
                Close();
            }
        }

        /// <summary>
        /// Once the window exists the top panel takes the focus, and, when the option is on, the
        /// last connected printer is connected again.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            PanelManager.getInstance().GetTop().BringPanelToFront();

            DiscoveredPrinter lastPrinter = PrivaNorOptions.GetInstance().LastConnectedPrinter.GetLastConnectedPrinter();
            if (PrivaNorOptions.GetInstance().ConnectOnStartup && lastPrinter != null)
            {
                PanelManager.getInstance().Push(new ConnectionPanel(lastPrinter));
            }
        }
    }
}
