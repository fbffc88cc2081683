/*
 * Builds the list of printable formats when the panel's components are created and opens a
 * PrintStoredFormatPanel for the chosen one. Formats come from PrintPanelBackend under the wait
 * cursor. Each format's icon goes into the list view's image list in the same order as its row, so
 * row i shows image i. Activating a row and the Select soft key both go through
 * openSelectedFormat.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PrivaNor.Panels.Backend;
using PrivaNor.Utility;
using PrivaNor.Widgets;

namespace PrivaNor.Panels
{
    /// <summary>
    /// Lists the formats that can be printed: built-in ones, files in the labels folder and formats
    /// stored on the printer. Choosing one opens PrintStoredFormatPanel for it.
    /// </summary>
    public class PrintPanel : StatusPanelBaseA
    {
        private ListView formatsListView;
        /// <summary>
        /// Starts empty, so the list stays empty when loading the formats fails; row i of the list
        /// view is entry i here.
        /// </summary>
        private List<FormatDescription> formats = new List<FormatDescription>();

        public PrintPanel() : base("Print")
        {
        }

        protected override void initializeStatusPanelComponents()
        {
            formatsListView = new ListView();
            formatsListView.View = View.Details;
            formatsListView.FullRowSelect = true;
            formatsListView.HeaderStyle = ColumnHeaderStyle.None;
            formatsListView.BackColor = BackColor;
            formatsListView.ForeColor = Color.White;
            formatsListView.Columns.Add("Formats:", Screen.PrimaryScreen.WorkingArea.Width, HorizontalAlignment.Left);
            formatsListView.SmallImageList = new ImageList();
            formatsListView.ItemActivate += new EventHandler(formatsListView_ItemActivate);
            ListViewBuilder.HideListViewBorder(formatsListView.Handle);
            Controls.Add(formatsListView);

            fillFormatsList();
        }

        /// <summary>
        /// The list needs the printer's language, so without a connection it stays empty.
        /// </summary>
        private void fillFormatsList()
        {
            using (new ZebraWaitCursor())
            {
                try
                {
                    // Any exception is reported as a lost connection and leaves formats as it was.
                    formats = new PrintPanelBackend().GetAvailableFormatsList();
                }
                catch (Exception)
                {
                    ZMsgBox.ShowError("No printer connection");
                }
            }

            for (int i = 0; i < formats.Count; i++)
            {
                formatsListView.SmallImageList.Images.Add(formats[i].formatIcon);
                ListViewItem item = new ListViewItem(formats[i].formatName);
                // The icon for format i was just added at index i of the image list, so the
                // indices line up.
                item.ImageIndex = i;
                formatsListView.Items.Add(item);
            }
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (formatsListView != null)
            {
                formatsListView.Bounds = new Rectangle(0, getTopOfUsableArea(), Width, Height - getTopOfUsableArea());
                // Icons are square at the status area's height, e.g. 30 by 30 when
                // getTopOfUsableArea returns 30.
                formatsListView.SmallImageList.ImageSize = new Size(getTopOfUsableArea(), getTopOfUsableArea());
                formatsListView.Columns[0].Width = formatsListView.ClientRectangle.Width;
            }
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            MainForm.rightMenuItem.Text = "Select";
            MainForm.rightMenuItem.Enabled = true;
            formatsListView.Focus();
        }

        private void formatsListView_ItemActivate(object sender, EventArgs e)
        {
            openSelectedFormat();
        }

        public override void rightMenuClick()
        {
            openSelectedFormat();
        }

        private void openSelectedFormat()
        {
            // With no selected row the click does nothing.
            if (formatsListView.SelectedIndices.Count > 0)
            {
                try
                {
                    // The selected row's index picks the format, relying on rows and formats being
                    // in the same order; an exception from building the panel is shown as a lost
                    // connection.
                    PanelBaseA panel = new PrintStoredFormatPanel(formats[formatsListView.SelectedIndices[0]]);
                    PanelManager.getInstance().Push(panel);
                }
                catch (Exception)
                {
                    ZMsgBox.ShowError("No printer connection");
                }
            }
        }
    }
}
