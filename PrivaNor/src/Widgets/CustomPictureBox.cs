/*
 * Provides picture boxes whose width changes go through an overridable setWidth. HancockBox draws
 * the hancock resource stretched to fill its whole size, using shared image attributes, and
 * renders a new bitmap every time its width is set.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;

namespace PrivaNor.Widgets
{
    public abstract class CustomPictureBox : PictureBox
    {
        public virtual void setWidth(int newWidth)
        {
            this.Width = newWidth;
        }
    }

    public class HancockBox : CustomPictureBox
    {
        public HancockBox(int height)
        {
            this.Height = height;
            // setWidth is virtual, so this runs HancockBox's override and renders once at the
            // default width.
            setWidth(this.Width);
            this.Image = scaleImage(this.Width, this.Height);
        }

        private Image scaleImage(int newWidth, int newHeight)
        {
            Bitmap newImage = new Bitmap(newWidth, newHeight);

            // Disposed after drawing so the bitmap can be handed to the PictureBox.
            Graphics gfx = Graphics.FromImage(newImage);

            //Draw Constant
            ImageAttributes ia = PrivaNor.Utility.ZebraImages.ZebraImageAttributes;

            //Draw Hancock without background
            Image hancock = Properties.Resources.hancock;
            gfx.DrawImage(
              hancock,
              new Rectangle(0, 0, newWidth, newHeight),
              0, 0, hancock.Width, hancock.Height,
              GraphicsUnit.Pixel,
              ia);

            //Clean Up
            gfx.Dispose();
            return newImage;
        }

        public override void setWidth(int newWidth)
        {
            base.setWidth(newWidth);
            // Every width change renders a new bitmap at the new size; the old one is disposed.
            Image old = Image;
            Image = scaleImage(this.Width, this.Height);
            if (old != null)
            {
                old.Dispose();
            }
        }
    }


}
