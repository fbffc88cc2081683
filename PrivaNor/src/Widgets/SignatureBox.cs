/*
 * A picture box that captures freehand drawing. Mouse down records a start point, each move while
 * the button is held draws a 2-pixel black line from the last point into an off-screen bitmap
 * shown as Image, and mouse up stops drawing. setWidth rebuilds that bitmap and its Graphics at
 * the current size, and the constructor calls it so graphics exists before any move event draws.
 */
using System.Drawing;
using System.Windows.Forms;

namespace PrivaNor.Widgets
{
    public class SignatureBox : CustomPictureBox
    {
        private delegate void GenericEventHandler();
        
        private bool isMouseDown;
        /// <summary>
        /// -1 means no point yet; mouse down sets a real point before any line is drawn.
        /// </summary>
        private int lastPointX = -1, lastPointY = -1;
        private Bitmap bitmap;
        private Graphics graphics;
        private Pen pen;

        public SignatureBox(int height)
        {
            Height = height;
            // Builds the first bitmap using the height just set.
            setWidth(Width);

            pen = new Pen(Color.Black, 2f);
            MouseMove += onMouseMove;
            MouseDown += onMouseDown;
            MouseUp += onMouseUp;
        }
        private void onMouseDown(object sender, MouseEventArgs e)
        {
            isMouseDown = true;
            lastPointX = e.X;
            lastPointY = e.Y;
        }

        private void onMouseMove(object sender, MouseEventArgs e)
        {
            if (isMouseDown)
            {
                graphics.DrawLine(pen, lastPointX, lastPointY, e.X, e.Y);
                // Invalidates the control so the new line segment is repainted.
                base.Invalidate();
                lastPointX = e.X;
                lastPointY = e.Y;
            }
        }

        private void onMouseUp(object sender, MouseEventArgs e)
        {
            isMouseDown = false;
        }

        public override void setWidth(int newWidth)
        {
            base.setWidth(newWidth);
            // Any width change replaces the bitmap with a blank white one, discarding whatever
            // signature was drawn. The old bitmap and its Graphics are disposed.
            Bitmap old = bitmap;
            if (graphics != null)
            {
                graphics.Dispose();
            }
            bitmap = new Bitmap(Width, Height);
            graphics = Graphics.FromImage(bitmap);
            graphics.Clear(Color.White);
            Image = bitmap;
            if (old != null)
            {
                old.Dispose();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (graphics != null)
            {
                graphics.Dispose();
            }
            if (pen != null)
            {
                pen.Dispose();
            }
            base.Dispose(disposing);
            // The bitmap is disposed after the base disposal.
            if (bitmap != null)
            {
                bitmap.Dispose();
            }
        }
    }
}
