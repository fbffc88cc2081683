/*
 * Wraps MessageBox.Show so that error, warning and info messages each appear with a matching title
 * and icon.
 */
using System.Windows.Forms;

namespace PrivaNor.Widgets
{
    public static class ZMsgBox
    {
        public static void ShowError(string msg)
        {
            Show(msg, "Error:", MessageBoxIcon.Error);
        }

        public static void ShowWarning(string msg)
        {
            Show(msg, "Warning:", MessageBoxIcon.Warning);
        }

        public static void ShowInfo(string msg)
        {
            Show(msg, "Info:", MessageBoxIcon.Information);
        }

        /// <summary>
        /// Shows only an OK button, which is the default, and blocks until the user closes the
        /// modal box.
        /// </summary>
        public static void Show(string msg, string title, MessageBoxIcon icon)
        {
            MessageBox.Show(msg, title, MessageBoxButtons.OK, icon, MessageBoxDefaultButton.Button1);
        }
    }
}
