/*
 * Holds one selectable menu entry: its text, its icon redrawn onto a solid background, and the
 * callback run when the entry is chosen.
 */
using System.Drawing;
using System.Drawing.Imaging;
using PrivaNor.Utility;

namespace PrivaNor.Widgets
{
    public class SelectableItem
    {
        public delegate void OnSelectionDelegate();

        private OnSelectionDelegate selectionDelegate;
        
        public string text;
        public Image image;

        public SelectableItem(string text, Bitmap icon, OnSelectionDelegate selectionDelegate)
        {
            this.text = text;
            this.image = addTransparency(icon);
            this.selectionDelegate = selectionDelegate;
        }

        private Image addTransparency(Bitmap srcBitmap)
        {
            // The copy has the source's size. The source is drawn through the shared
            // ImageAttributes over a fill of MainForm.zebraHeadSudoBlack, so any see-through parts
            // of the icon show that colour.
            Bitmap destBitmap = new Bitmap(srcBitmap.Width, srcBitmap.Height);
            Graphics g = Graphics.FromImage(destBitmap);
            using (SolidBrush background = new System.Drawing.SolidBrush(MainForm.zebraHeadSudoBlack))
                g.FillRectangle(background, 0, 0, destBitmap.Width, destBitmap.Height);

            ImageAttributes imageAttributes = ZebraImages.ZebraImageAttributes;
            g.DrawImage(srcBitmap, new Rectangle(0, 0, srcBitmap.Width, srcBitmap.Height),
                            0, 0, srcBitmap.Width,
                            srcBitmap.Height,
                            GraphicsUnit.Pixel,
                            imageAttributes);
            g.Dispose();
            return destBitmap;
        }

        public void onSelection()
        {
            // A null delegate passed to the constructor makes this call throw
            // NullReferenceException.
            this.selectionDelegate();
        }
    }
}
