/*
 * Adds a status field at the top of every derived panel before running the derived panel's own
 * init hook. getTopOfUsableArea returns the status field's bottom edge, below which subclasses
 * place their controls. It is valid only once the base constructor has run.
 */
using System;
using System.Windows.Forms;
using PrivaNor.Widgets;

namespace PrivaNor.Panels
{
    public abstract class StatusPanelBaseA : PanelBaseA
    {
        private ZebraStatusField statusField;

        protected abstract void initializeStatusPanelComponents();

        public StatusPanelBaseA(String title) : base(title) { }

        public StatusPanelBaseA() : base() { }

        protected override void initializePanelComponents()
        {
            statusField = new ZebraStatusField();
            statusField.BackColor = this.BackColor;
            Controls.Add(statusField);

            initializeStatusPanelComponents();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (statusField != null)
            {
                statusField.rescale();
            }
        }

        protected int getTopOfUsableArea()
        {
            return statusField.Bottom;
        }
    }
}
