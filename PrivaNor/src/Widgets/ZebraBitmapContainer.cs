/*
 * Shows a row of square icons above a one-line label and sizes itself to the screen's working
 * width. Nothing is laid out until rescale is called. Icon size and spacing are worked out from
 * 70% of the screen width, capped at one sixth of the screen per icon, and the container shrinks
 * or grows to fit the icons.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace PrivaNor.Widgets
{
    public class ZebraBitmapContainer : UserControl
    {
        private PictureBox[] icons;
        private Label label;

        private const int DEFAULT_VIEWABLE_SCREEN_RATIO = 70;
        private const int MAX_BUTTON_WIDTH_TO_SCREEN_RATIO = 6;

        public ZebraBitmapContainer(params PictureBox[] buttons)
        {
            icons = new PictureBox[buttons.Length];
            // Copies the passed array, so later changes to the caller's array do not affect the
            // layout.
            Array.Copy(buttons, icons, icons.Length);
            foreach(PictureBox b in icons)
            {
                this.Controls.Add(b);
            }

            createToolTipTextLabel();
            TabStop = false;
        }

        private void createToolTipTextLabel()
        {
            label = new Label();
            label.TextAlign = ContentAlignment.MiddleCenter;
            label.ForeColor = Color.White;
            label.Text = "Connecting to printer ...";
            float size = label.Font.Size;
            // The label font is one point smaller than the default.
            size--;
            label.Font = new Font(label.Font.Name, size, label.Font.Style);
            this.Controls.Add(label);
        }

        public void rescale()
        {
            rescaleToolbar();
            rescaleLabel();
        }

        private void rescaleToolbar()
        {
            // With no icons the toolbar is not resized, and rescaleLabel puts the label at the
            // top.
            if (icons.Length > 0)
            {
                // For example, a working width of 480 with 4 icons gives 336 / 4 = 84, which is
                // capped at 480 / 6 = 80; the icons take 320 pixels and the spacing is (336 - 320)
                // / 5 = 3.
                int scaledImageWidth = GetScaledImageWidth(Screen.PrimaryScreen.WorkingArea.Width, icons.Length);
                int totalWidthOfButtons = scaledImageWidth * icons.Length;
                int spaceBetweenIcons = GetSpacingBetweenIcons(totalWidthOfButtons, GetAllowableScreenWidthForControl(Screen.PrimaryScreen.WorkingArea.Width));
                SetHorizontalPositionOfButtonInContainer(scaledImageWidth, spaceBetweenIcons);
                // Gaps come only between icons. In that example the icons sit at 0, 83, 166 and
                // 249, and the container is 320 + 3 * 3 = 329 wide.
                int totalWidthOfContainer = totalWidthOfButtons + spaceBetweenIcons * (icons.Length - 1);
                ResizeToSpaceTakenUpByButtons(totalWidthOfContainer);
            }
        }

        private void ResizeToSpaceTakenUpByButtons(int totalWidthOfButtons)
        {
            this.Width = totalWidthOfButtons;
            // Icons are square, so the height is the scaled icon width plus the label.
            this.Height = icons[0].Height + label.Height; //account for label height
        }

        private void SetHorizontalPositionOfButtonInContainer(int scaledImageWidth, int spaceBetweenIcons)
        {
            int currentLocation = 0;
            foreach(PictureBox image in icons)
            {
                image.Size = new Size(scaledImageWidth, scaledImageWidth);  //// Image size is the ScaledImageWidth * ScaledImageWidth
                image.Location = new Point(currentLocation, 0);
                currentLocation += spaceBetweenIcons + image.Width;
            }
        }

        private int GetSpacingBetweenIcons(int totalWidthOfButtons, int allowableScreenWidthForControl)
        {
            int totalAvailableSpace = allowableScreenWidthForControl - totalWidthOfButtons;
            // If the icons overflow the allowed width, the spacing is clamped to zero instead of
            // going negative.
            totalAvailableSpace = Math.Max(0, totalAvailableSpace);
            int result = totalAvailableSpace / (icons.Length + 1); //Account for padding between the last icon and the edge of the screen
            return result;
        }

        private int GetScaledImageWidth(int screenWidth, int totalNumberOfButtons)
        {
            int scaledWidth = 0;
            int maxWidth = screenWidth / MAX_BUTTON_WIDTH_TO_SCREEN_RATIO;
            scaledWidth = GetAllowableScreenWidthForControl(screenWidth) / totalNumberOfButtons;
            if (scaledWidth > maxWidth)
            {
                scaledWidth = maxWidth;
            }
            
            return scaledWidth;
        }

        private static int GetAllowableScreenWidthForControl(int screenWidth)
        {
            return screenWidth * DEFAULT_VIEWABLE_SCREEN_RATIO / 100;
        }

        private void rescaleLabel()
        {
            label.Width = this.Width;
            // Places the label directly under the icons and makes it the container's full width.
            label.Top = (icons.Length > 0) ? icons[0].Height : 0;
        }

        public string LabelText
        {
            get { return label.Text; }
            set { label.Text = value; }
        }
    }
}
