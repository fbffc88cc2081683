using System;
using System.Windows.Forms;
using System.Drawing;
using PrivaNor.Utility;

namespace PrivaNor.Panels
{
    /// <summary>
    /// Base for full-screen panels. It fills its parent and shows its title on the top-level form
    /// whenever it gets focus.
    /// </summary>
    public abstract class PanelBaseA : UserControl, PanelBase
    {
        protected abstract void initializePanelComponents();

        private String panelTitle = "PrivaNor";

        public PanelBaseA()
            : base()
        {
            this.Dock = DockStyle.Fill;
            this.BackColor = MainForm.zebraHeadSudoBlack;

            TabStop = false;
            // This abstract call runs from the base constructor. Overrides see derived field
            // initializers, but not values assigned in derived constructor bodies.
            initializePanelComponents();
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        }

        public PanelBaseA(String panelTitle)
            : this()
        {
            // The title is assigned after the components exist and only takes effect at the next
            // OnGotFocus.
            this.panelTitle = panelTitle;
        }

        public virtual void BringPanelToFront()
        {
            this.BringToFront();
            // Under Mono the focus goes on to a child control and the panel's own OnGotFocus,
            // which sets the title and the menu items, is not raised: raise it here.
            if (!this.Focus())
                OnGotFocus(EventArgs.Empty);
        }

        public virtual void Cleanup()
        {
            // The panel is removed from MainForm before it is disposed.
            MainForm.RemovePanel(this);
            this.Dispose();
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            this.TopLevelControl.Text = panelTitle;
        }

        public virtual void rightMenuClick()
        {
            //Optional, derived classes can implement meaningful behavior.
            //Default is no-op.
        }
    }
}
