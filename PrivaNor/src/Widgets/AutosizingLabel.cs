/*
 * A label that resizes itself to its text whenever Text is set, measuring with the Graphics passed
 * to its constructor.
 */
using System.Windows.Forms;
using System.Drawing;

namespace PrivaNor.Widgets
{
    public class AutosizingLabel : Label
    {
        private Graphics myGraphics;
        public AutosizingLabel(Graphics g)
        {
            myGraphics = g;
        }

        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;

                autosizeControl();
            }
        }

        private void autosizeControl()
        {
            SizeF sizeOfText = myGraphics.MeasureString(Text, this.Font);
            // Truncates the measured size and adds 10 pixels of width: text measuring 73.6 by 14.8
            // gives an 83 by 14 label.
            this.Width = (int)sizeOfText.Width + 10;
            this.Height = (int)sizeOfText.Height;
        }
    }
}
