/*
 * Shows an About screen: a logo image drawn centered near the top, with a label beneath it holding
 * text from AboutInfoGenerator. While the panel has focus it takes over the main form's two menu
 * items. It disables the left one and turns the right one into Close, then puts back their saved
 * state when focus leaves. Choosing Close calls Pop on the PanelManager singleton.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using PrivaNor.Utility;
using PrivaNor.Panels.Backend;
using PrivaNor.Properties;

namespace PrivaNor.Panels
{
    public class AboutPanel : PanelBaseA
    {
        private Label aboutTextLabel;

        /// <summary>
        /// Menu item state saved in OnGotFocus and written back in OnLostFocus; until OnGotFocus
        /// first runs, these hold false, false and null.
        /// </summary>
        private bool prevLeftMenuItemState;
        private bool prevRightMenuItemState;
        private string prevRightMenuItemText;

        /// <summary>
        /// Gap in pixels above the logo; the label starts this far down plus the logo height.
        /// </summary>
        private readonly int topMargin = 10;

        public AboutPanel() : base("About")
        {
        }

        protected override void initializePanelComponents()
        {
            AboutInfoGenerator aboutInfoGenerator = new AboutInfoGenerator();
            aboutTextLabel = new Label();
            aboutTextLabel.ForeColor = Color.White;
            // The label takes the panel's background so it blends with the area OnPaint clears.
            aboutTextLabel.BackColor = BackColor;
            aboutTextLabel.Text = aboutInfoGenerator.GetAboutDialogText();
            aboutTextLabel.TextAlign = ContentAlignment.TopCenter;
            Controls.Add(aboutTextLabel);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);

            // Each value is saved before it is overwritten, so OnLostFocus can put back exactly
            // what was set before this panel took focus.
            prevLeftMenuItemState = MainForm.leftMenuItem.Enabled;
            MainForm.leftMenuItem.Enabled = false;

            prevRightMenuItemState = MainForm.rightMenuItem.Enabled;
            MainForm.rightMenuItem.Enabled = true;

            prevRightMenuItemText = MainForm.rightMenuItem.Text;
            MainForm.rightMenuItem.Text = "Close";
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);

            // Skips layout until the label exists. The label is 80% of the panel width and
            // centered: a 240 px panel gives a 192 px label at x = 120 - 96 = 24, starting below
            // the logo and filling the rest of the height.
            if (aboutTextLabel != null)
            {
                aboutTextLabel.Width = Width * 80 / 100;
                aboutTextLabel.Height = Height - (topMargin + Resources.ZebraHeadWithBorder.Height);
                aboutTextLabel.Location = new System.Drawing.Point(Width / 2 - aboutTextLabel.Width / 2, topMargin + Resources.ZebraHeadWithBorder.Height);
            }

        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Image zebraHead = Resources.ZebraHeadWithBorder;

            // Clears to the background, then draws the whole logo at its own size, centered
            // horizontally at topMargin, using the shared ZebraImageAttributes; base.OnPaint runs
            // last so Paint handlers draw on top.
            e.Graphics.Clear(this.BackColor);

            e.Graphics.DrawImage(	zebraHead, 
                                    new Rectangle() { X = this.Width / 2 - zebraHead.Width / 2, 
                                                      Y = topMargin, 
                                                      Width = zebraHead.Width, 
                                                      Height = zebraHead.Height },
                                    0,
                                    0,
                                    zebraHead.Width,
                                    zebraHead.Height,
                                    GraphicsUnit.Pixel,
                                    ZebraImages.ZebraImageAttributes);

            base.OnPaint(e);
        }

        protected override void OnLostFocus(EventArgs e)
        {
            // Restores the three values saved in OnGotFocus before the base handler runs.
            MainForm.leftMenuItem.Enabled = prevLeftMenuItemState;
            MainForm.rightMenuItem.Enabled = prevRightMenuItemState;
            MainForm.rightMenuItem.Text = prevRightMenuItemText;
            base.OnLostFocus(e);
        }

        public override void rightMenuClick()
        {
            PanelManager.getInstance().Pop();
        }
    }
}
