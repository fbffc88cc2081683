/*
 * A link label that resizes itself to fit its text, measured with the Graphics passed in, whenever
 * Text is set or the control is scaled.
 */
using System.Windows.Forms;
using System.Drawing;

namespace PrivaNor.Widgets
{
    public class AutosizingLinkLabel : LinkLabel
    {
        private Graphics myGraphics;

        public AutosizingLinkLabel(Graphics g)
        {
            myGraphics = g;
        }

        public override string Text
        {
            get { return base.Text; }
            set
            {
                base.Text = value;
                autosizeControl();
            }
        }

        private void autosizeControl()
        {
            SizeF textSize = myGraphics.MeasureString(Text, Font);
            // The width is truncated to whole pixels plus 10 pixels of padding.
            Width = (int)textSize.Width + 10;
            Height = (int)textSize.Height;
        }

        protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
        {
            base.ScaleControl(factor, specified);
            autosizeControl();
        }
    }
}
