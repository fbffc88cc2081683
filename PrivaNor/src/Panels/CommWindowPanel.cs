/*
 * Sends whatever is typed in a multi-line text box to the connected printer as raw commands. The
 * text is read on the UI thread. A worker thread then sends it under the wait cursor and uses
 * Invoke to bring any failure back to the UI thread as an error message.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using PrivaNor.Utility;
using PrivaNor.Widgets;

namespace PrivaNor.Panels
{
    /// <summary>
    /// A multi-line field whose text the right menu item sends to the printer as it is.
    /// </summary>
    public class CommWindowPanel : StatusPanelBaseA
    {
        private TextBox commandText;

        public CommWindowPanel() : base("Send Commands") { }

        protected override void initializeStatusPanelComponents()
        {
            commandText = new TextBox();
            commandText.Multiline = true;
            commandText.AcceptsReturn = true;
            commandText.ScrollBars = ScrollBars.Vertical;
            commandText.TabStop = true;
            commandText.TabIndex = 0;
            Controls.Add(commandText);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (commandText != null)
            {
                commandText.Bounds = new Rectangle(0, getTopOfUsableArea(), Width, Height - getTopOfUsableArea());
            }
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            MainForm.rightMenuItem.Text = "Send";
            MainForm.rightMenuItem.Enabled = true;
            // Moves the keyboard focus into the text box so typing starts there.
            commandText.Focus();
        }

        public override void rightMenuClick()
        {
            // Read before the thread starts, because the text box belongs to the UI thread.
            string commands = commandText.Text;
            new Thread(delegate()
            {
                using (new ZebraWaitCursor())
                {
                    try
                    {
                        PrinterController.getPrinterController().sendCommand(commands);
                    }
                    catch (Exception)
                    {
                        // Unlike NameBadgePanel, a failed send only shows the message and leaves
                        // the connection as it is.
                        Invoke(new EventHandler(delegate { ZMsgBox.ShowError("No printer connection"); }));
                    }
                }
            }).Start();
        }
    }
}
