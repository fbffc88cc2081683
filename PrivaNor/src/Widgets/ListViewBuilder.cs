using System;
using System.Windows.Forms;
using System.Drawing;
using System.Runtime.InteropServices;

namespace PrivaNor.Widgets
{
    /// <summary>
    /// Builds a borderless large-icon ListView. Tapping an entry calls that entry's
    /// SelectableItem.onSelection.
    /// </summary>
    public class ListViewBuilder
    {
        private const int GWL_STYLE = -16;
        private const int WS_BORDER = 0x00800000;
        private const int SWP_NOSIZE = 0x0001;
        private const int SWP_NOMOVE = 0x0002;
        private const int SWP_FRAMECHANGED = 0x0020;

        // The style includes things like the "sortable" capabilities of the ListView
        [DllImport("coredll.dll")]
        private static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        // Sets the "style" of the ListView.. we strip out the border style with this function
        [DllImport("coredll.dll")]
        private static extern void SetWindowLong(IntPtr hwnd, int nIndex, int dwNewLong);

        // required to call with SWP_FRAMECHANGED to force window to redraw with new style
        [DllImport("coredll.dll")]
        static extern bool SetWindowPos(
            IntPtr hwnd,                // window handle
            IntPtr hWndInsertAfter,     // placement-order handle
            int x,                                      // horizontal position
            int y,                                      // vertical position
            int cx,                                     // width
            int cy,                                     // height
            int uflags);

        /// <summary>
        /// Keeps the SelectableItem with its row so the activation handler can call back into it.
        /// </summary>
        private class SelectableListViewItem : ListViewItem
        {
            private SelectableItem selectedItem;
            public SelectableListViewItem(SelectableItem item) : base (item.text)
            {
                this.selectedItem = item;
            }

            public void onSelection()
            {
                selectedItem.onSelection();
            }
        }

        /// <summary>
        /// Needs at least one item, because Items[0] is selected at the end and an empty array
        /// throws there.
        /// </summary>
        static public ListView createListView(SelectableItem[] selectableItems)
        {
            // Create a ListView control to hold the connection options
            ListView listView = new ListView();

            // hook to be notified when items are selected
            listView.ItemActivate += new EventHandler(listView_ItemActivate);

            // Set the ListView Selection Mode to one-click
            listView.Activation = ItemActivation.OneClick;

            // Set the View mode so the items can contain icons
            listView.View = View.LargeIcon;

            // hide the icky border around the list
            HideListViewBorder(listView.Handle);

			listView.ForeColor = Color.White;
            listView.HeaderStyle = ColumnHeaderStyle.Nonclickable;
            listView.Font = new Font("Trebuchet MS", 7.5f, FontStyle.Bold);

            ImageList images = new ImageList();
            for (int i = 0; i < selectableItems.Length; i++)
            {
                ListViewItem item = new SelectableListViewItem(selectableItems[i]);
                images.Images.Add(selectableItems[i].image);
                // Image i belongs to item i only because both are added in the same loop, one each
                // per pass.
                item.ImageIndex = i;
                listView.Items.Add(item);
            }

            listView.LargeImageList = images;

            // Select the first option
            listView.Items[0].Selected = true;
            // Focused is set as well as Selected, because the activation handler reads
            // FocusedItem.
            listView.Items[0].Focused = true;

            return listView;
        }

        // Called when a ListView item is activated
        public static void listView_ItemActivate(object sender, EventArgs args)
        {
            ListView sendingListView = (ListView)sender;

            // Every row must be a SelectableListViewItem, which holds only for lists built by
            // createListView. If no item has focus, this is null and the call below throws.
            SelectableListViewItem item = (SelectableListViewItem)sendingListView.FocusedItem;
            item.onSelection();
        }


        /// <summary>
        /// SWP_NOMOVE and SWP_NOSIZE make SetWindowPos ignore the zero position and size arguments.
        /// Only the frame is recomputed, with flags 0x0023.
        /// </summary>
        static public void HideListViewBorder(IntPtr handle)
        {
            // Get ListView Styles
            int styles = GetWindowLong(handle, GWL_STYLE);
            // Turn off the WS_BORDER style
            styles &= ~WS_BORDER;
            // Set ListView Styles
            SetWindowLong(handle, GWL_STYLE, styles);
            // Refresh the ListView
            SetWindowPos(handle, IntPtr.Zero, 0, 0, 0, 0, SWP_NOMOVE | SWP_NOSIZE | SWP_FRAMECHANGED);
        }
        
    }
}
