/*
 * Shows the demo applications as an icon list, and choosing an entry pushes a new demo panel onto
 * the PanelManager stack. selectableItems pairs a caption and icon with a delegate, and
 * ListViewBuilder turns them into the list view when the status panel components are initialized.
 * OnResize then centers the list and resizes its icons through DemoPanelSizeManager. On focus the
 * right soft key reads Exit, and pressing it unwinds every panel to the home one and then pops
 * that last panel too.
 */
namespace PrivaNor.Panels
{
    using System;
    using System.Windows.Forms;
    using System.Drawing;
    using System.Linq;

    using Backend;
    using Utility;
    using Widgets;

    public class DemoPanel : StatusPanelBaseA
    {
        private ListView listView;
        /// <summary>
        /// Supplies the centering, icon size and icon spacing that OnResize applies to the list
        /// view.
        /// </summary>
        private DemoPanelSizeManager sizeManager = new DemoPanelSizeManager();
        /// <summary>
        /// Each delegate runs when its item is chosen; Photo ID, Traffic Ticket and Name Badge push
        /// a fresh panel on every selection.
        /// </summary>
        private SelectableItem[] selectableItems = {
                                                   new SelectableItem("Photo ID", Properties.Resources.photoIdDemoButton,
                                                                      delegate
                                                                          {
                                                                              PanelBaseA photoIdPanel =
                                                                                  new PhotoIdPanel();
                                                                              
                                                                              PanelManager.getInstance().Push(
                                                                                  photoIdPanel);
                                                                          }),
                                                   new SelectableItem("Asset Tag", Properties.Resources.assetTagDemoButton,
                                                                      delegate
                                                                          {
                                                                              // The check looks only at the stack's top panel, the
                                                                              // one currently in front.
                                                                              PanelBase topPanel = PanelManager.getInstance().GetTop();
                                                                              if ( !(topPanel is AssetTagPanel) )
                                                                              {
                                                                                  // only allow one instance of an AssetTagPanel
                                                                                  // to exist
                                                                                  PanelManager.getInstance().Push(new AssetTagPanel());
                                                                              }
                                                                          }),
                                                   new SelectableItem("Traffic Ticket",
                                                                      Properties.Resources.trafficTicketDemoButton,
                                                                      delegate
                                                                          {
                                                                              PanelBaseA trafficTicketPanel = new TrafficTicketPanel();
                                                                              
                                                                              PanelManager.getInstance().Push(trafficTicketPanel);
                                                                          }),
                                                   new SelectableItem("Name Badge", Properties.Resources.nameBadgeDemoButton,
                                                                      delegate
                                                                          {
                                                                              PanelBaseA namePanel = new NameBadgePanel();

                                                                              PanelManager.getInstance().Push(namePanel);
                                                                          }),
                                               };

        public DemoPanel() : base("Demo Applications")
        {
            
        }

        protected override void initializeStatusPanelComponents()
        {
            // listView stays null until this runs, which is why OnResize checks it first.
            listView = ListViewBuilder.createListView(selectableItems);
            // The list takes the panel's background color.
            this.listView.BackColor = BackColor;
            Controls.Add(listView);
        }

        protected  override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            // Handles resizes that arrive while listView is still null.
            if (listView != null)
            {
                sizeManager.CenterListView(listView);
                // The LargeImageList icon size is reapplied on every resize, before the spacing is
                // set.
                listView.LargeImageList.ImageSize = new Size(
                    sizeManager.GetIconWidth(),
                    sizeManager.GetIconHeight());
                sizeManager.SetIconSpacing(listView);
            }
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            // Moves focus into the list so that keys navigate its items at once.
            listView.Focus();
            // rightMenuItem lives on MainForm, so each panel sets its text and Enabled state when
            // it gains focus.
            MainForm.rightMenuItem.Enabled = true;
            MainForm.rightMenuItem.Text = "Exit"; 
        }

        public override void rightMenuClick()
        {
            // There is no way to obtain a dialog result 
            // from the context menu to see if we should close the app so 
            // just try to exit each time
            PanelManager.getInstance().RewindToHome();
            // RewindToHome leaves exactly one panel on the stack; this Pop removes that one as
            // well, leaving the stack empty.
            PanelManager.getInstance().Pop();
        }
    }
}
