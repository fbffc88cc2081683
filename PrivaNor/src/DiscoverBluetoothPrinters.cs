/*
 * Runs Bluetooth discovery through the shared PrinterController and shows the printers it finds. A
 * right-menu click clears the list and disables Discover. The controller's discoveryEvent or
 * discoveryErrorEvent then either fills the list or shows the error, and both turn the item back
 * on. These handlers are subscribed when the components are built and unsubscribed in Dispose. The
 * list view rows and discoveredBluetoothPrinters are filled in the same loop, so a row's index is
 * also its printer's index, which item activation uses to open a ConnectionPanel.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using PrivaNor.Utility;
using PrivaNor.Widgets;
using PrivaNor.Panels;
using ZSDK_API.Discovery;


namespace PrivaNor
{
	/// <summary>
	/// Panel that runs Bluetooth discovery through the shared printer controller, lists the
	/// printers found and opens a connection panel for the one activated.
	/// </summary>
	public class DiscoverBluetoothPrinters : Panels.StatusPanelBaseA
	{
		private ListView discoveredPrinters;
		/// <summary>
		/// Kept parallel to the list view's rows: entry i is the printer shown in row i.
		/// </summary>
		List<DiscoveredPrinterBluetooth> discoveredBluetoothPrinters = new List<DiscoveredPrinterBluetooth>();

		private PrinterController printerController = PrinterController.getPrinterController();

		public DiscoverBluetoothPrinters() : base("Find Printers")
		{

		}

		protected override void initializeStatusPanelComponents()
		{
			createListView();
			addEventHandlers();
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			MainForm.rightMenuItem.Enabled = true;
			MainForm.rightMenuItem.Text = "Discover";
		}

		private void addEventHandlers()
		{
			printerController.discoveryEvent += new DiscoveryEventHandler(discoveryEvent);
			printerController.discoveryErrorEvent += new ErrorEvent(printerController_discoveryErrorEvent);
		}

		private void removeEventHandlers()
		{
			// A new delegate for the same method and target compares equal to the one added, so -=
			// detaches it.
			printerController.discoveryEvent -= new DiscoveryEventHandler(discoveryEvent);
			printerController.discoveryErrorEvent -= new ErrorEvent(printerController_discoveryErrorEvent);
		}

		protected override void Dispose(bool disposing)
		{
			removeEventHandlers();
			base.Dispose(disposing);
		}

		private void createListView()
		{
			discoveredPrinters = new ListView();
			discoveredPrinters.ItemActivate += new EventHandler(discoveredPrinters_ItemActivate);
			discoveredPrinters.BackColor = this.BackColor;
			discoveredPrinters.ForeColor = Color.White;
			discoveredPrinters.FullRowSelect = true;
			discoveredPrinters.HeaderStyle = ColumnHeaderStyle.None;
			discoveredPrinters.View = View.Details;
			discoveredPrinters.Columns.Add("Discovered Printers:", Screen.PrimaryScreen.WorkingArea.Width,
			HorizontalAlignment.Left);
			ListViewBuilder.HideListViewBorder(discoveredPrinters.Handle);

			// set the icon for list view
			ImageList images = new ImageList();
			images.Images.Add(Properties.Resources.bt);
			discoveredPrinters.SmallImageList = images;
			this.Controls.Add(discoveredPrinters);
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			if(discoveredPrinters != null)
			{
				discoveredPrinters.Bounds = new Rectangle(0, getTopOfUsableArea(), Width, Height - getTopOfUsableArea());
				// Icons stay square at the list's top offset, e.g. 30 by 30 when
				// getTopOfUsableArea returns 30.
				discoveredPrinters.SmallImageList.ImageSize = new Size(getTopOfUsableArea(), getTopOfUsableArea());
				discoveredPrinters.Columns[0].Width = discoveredPrinters.ClientRectangle.Width;
			}
		}

		private void printerController_discoveryErrorEvent(string errorMessage)
		{
			Invoke(new EventHandler((object sender, EventArgs e) =>
				{
					MainForm.rightMenuItem.Enabled = true;
					ZMsgBox.ShowError(errorMessage);
				}
			));
		}

		private void updateListView(DiscoveredPrinter[] printers)
		{
			// Replaced rather than appended to, matching the Items.Clear in rightMenuClick, so
			// indices restart at 0 for the new results.
			discoveredBluetoothPrinters = new List<DiscoveredPrinterBluetooth>();
			Invoke(new EventHandler((object sender, EventArgs e) =>
				{
					foreach(DiscoveredPrinter printer in printers)
					{
						var item = new ListViewItem(PrinterDisplayNames.GetPrinterDisplayName(printer));
						item.ImageIndex = 0;
						discoveredPrinters.Items.Add(item);
						// The cast assumes each printer from this discovery is a
						// DiscoveredPrinterBluetooth; any other type throws InvalidCastException.
						discoveredBluetoothPrinters.Add((DiscoveredPrinterBluetooth)printer);
					}
					MainForm.rightMenuItem.Enabled = true;
					// Re-applies the bounds, icon size and column width now that the rows are in
					// place.
					this.OnResize(new EventArgs());
				}
			));
			if(printers.Length == 0)
			{
				ZMsgBox.ShowInfo("No printers found");
			}
		}

		/// <summary>
		/// Discover stays disabled until the result or the error handler turns it back on.
		/// </summary>
		public override void rightMenuClick()
		{
			discoveredPrinters.Items.Clear();
			MainForm.rightMenuItem.Enabled = false;

			new Thread(()=>
				{
					// The thread only marshals the call back with Invoke, so the click handler
					// returns first and discovery then runs on the UI thread under the wait
					// cursor.
					Invoke(new EventHandler((object sender, EventArgs e) =>
						{
							using(new ZebraWaitCursor())
							{
								printerController.doBluetoothDiscovery();
							}
						}
					));
				}).Start();
		}

		private void discoveryEvent(string message, DiscoveredPrinter[] discoveredPrinters)
		{
			updateListView(discoveredPrinters);
		}

		private void discoveredPrinters_ItemActivate(object sender, EventArgs e)
		{
			// SelectedIndices[0] is the activated row, which is the same position in
			// discoveredBluetoothPrinters.
			PanelBaseA connectionPanel = new ConnectionPanel(
					discoveredBluetoothPrinters[discoveredPrinters.SelectedIndices[0]]);
			PanelManager.getInstance().Push(connectionPanel);
		}
	}
}
