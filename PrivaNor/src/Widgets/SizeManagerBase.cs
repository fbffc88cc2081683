using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace PrivaNor.Widgets
{
    /// <summary>
    /// Subclasses set the ten resolution fields in initializeResolutions. The base constructor
    /// calls it before any derived constructor body runs, so overrides must not rely on state set
    /// there.
    /// </summary>
    public abstract class SizeManagerBase
    {
        private int NUMBER_OF_BUTTONS;

        protected Resolution W800_H480;
        protected Resolution W640_H480;
        protected Resolution W480_H800;
        protected Resolution W480_H640;
        protected Resolution W480_H480;
        protected Resolution W320_H320;
        protected Resolution W320_H240;
        protected Resolution W240_H320;
        protected Resolution W240_H240;
        protected Resolution W176_H220;
        protected abstract void initializeResolutions();

        #region Structures

        [DllImport("coredll.dll", EntryPoint = "SendMessage", SetLastError = false, CharSet = CharSet.Auto)]
        public static extern int SendMessage(IntPtr hWnd, int Msg, int wParam, int lParam);

        #endregion Structures

        /// <summary>
        /// Creates a new instance of this class and sets the spacing..
        /// </summary>
        /// <param name="numberOfButtons">Number of buttons to be placed on listview</param>
        public SizeManagerBase(int numberOfButtons)
        {
            this.NUMBER_OF_BUTTONS = numberOfButtons;
            // Runs after NUMBER_OF_BUTTONS is stored, so an override may read the button count.
            this.initializeResolutions();
        }

        /// <summary>
        /// Gets the Resolution enumeration value that best matches
        /// the device's resolution.<br />
        /// Returns the 320x240 value by default.
        /// </summary>
        /// <returns>Resolution enumeration value</returns>
        private Resolution getScreenResolution()
        {
            // Any width or height not listed below falls back to W320_H240. For example, a 480x272
            // screen gets the 320x240 sizes.
            Resolution result = W320_H240;

            // The screen is re-read on every call, so each getter follows the current orientation.
            // Two getters called around a rotation can return values for different resolutions.
            switch (Screen.PrimaryScreen.Bounds.Width)
            {
                case 800:
                    result = W800_H480;
                    break;
                case 640:
                    result = W640_H480;
                    break;
                case 480:
                    switch (Screen.PrimaryScreen.Bounds.Height)
                    {
                        case 640:
                            result = W480_H640;
                            break;
                        case 480:
                            result = W480_H480;
                            break;
                        case 800:
                            result = W480_H800;
                            break;
                    }
                    break;
                case 320:
                    switch (Screen.PrimaryScreen.Bounds.Height)
                    {
                        case 240:
                            result = W320_H240;
                            break;
                        case 320:
                            result = W320_H320;
                            break;
                    }
                    break;
                case 240:
                    switch (Screen.PrimaryScreen.Bounds.Height)
                    {
                        case 240:
                            result = W240_H240;
                            break;
                        case 320:
                            result = W240_H320;
                            break;
                    }
                    break;
                case 176:
                    result = W176_H220;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Sets spacing between icons. Must call ListView.Refresh() for change to take
        /// effect.
        /// </summary>
        /// <param name="listView">List view whose icon spacing will be adjusted</param>
        public void SetIconSpacing(ListView listView)
        {
            // lParam packs two 16-bit halves. The low word is icon width plus spacing, and 65536
            // puts 1 in the high word. On 320x240 with the demo sizes this sends 65536 + 40 + 12 =
            // 65588.
            SendMessage(listView.Handle, 0x1035, 0, 65536 + this.GetIconWidth() + this.GetHorizontalInterIconSpacing());
            listView.Refresh();
        }

        /// <summary>
        /// Sets the listview to be centered horizontally and vertically.<br />
        /// Also sets the sizes according to the resolution of the device.
        /// </summary>
        /// <param name="listView">listview to have its size adjusted</param>
        public void CenterListView(ListView listView)
        {
            listView.Width = this.GetWidthOfControl();
            listView.Height = this.GetHeightOfControl();
            // Centred on the working area, not the full bounds. Integer division drops odd pixels:
            // a 218-wide list in a 320 area gets Left = 160 - 109 = 51.
            listView.Top = Screen.PrimaryScreen.WorkingArea.Height / 2 - listView.Height / 2;
            listView.Left = Screen.PrimaryScreen.WorkingArea.Width / 2 - listView.Width / 2;
        }

        public int GetIconWidth()
        {
            return this.getScreenResolution().IconWidth;
        }

        public int GetIconHeight()
        {
            return this.GetIconWidth(); // Use GetIconWidth for Height as well because the icons are squares
        }

        public int GetHeightOfControl()
        {
            return this.getScreenResolution().ControlHeight;
        }

        public int GetHorizontalInterIconSpacing()
        {
            return this.getScreenResolution().HorizontalSpacing;
        }

        public int GetListViewMagicPaddingNumber()
        {
            return this.getScreenResolution().Padding;
        }

        public int GetWidthOfControl()
        {
            // The width is one icon plus its spacing per button, plus padding. With four buttons
            // on 320x240 this is (40 + 12) * 4 + 10 = 218.
            return ((this.GetIconWidth() + this.GetHorizontalInterIconSpacing()) * this.NUMBER_OF_BUTTONS) + this.GetListViewMagicPaddingNumber();
        }
    }
}
