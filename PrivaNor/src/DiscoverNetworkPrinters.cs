/*
 * Builds the printer-discovery screen: a method selector, one input panel for each method that
 * needs input, and a list of found printers. The Discover soft key (rightMenuClick) disables
 * itself, clears the list and asks the printer controller to run the chosen discovery. The
 * controller answers through discoveryEvent, which fills the list, or through one of its error
 * events; each of these answers re-enables the key. The list rows and the
 * discoveredNetworkPrinters field are filled in the same order, so a row index picks the matching
 * printer when an item is activated. Activating an item opens a connection panel for that printer.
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
using ZSDK_API.Comm;


namespace PrivaNor
{
	public class DiscoverNetworkPrinters : Panels.StatusPanelBaseA
	{
		private ComboBox discoveryMethodComboBox;
		private Panel selectionPanel;
		private Panel multicastPanel;
		private Panel subnetPanel;
		private Panel directBroadPanel;
		private TextBox numHopsTextBox;
		private TextBox subnetTextBox;
		private TextBox directBroadTextBox;
		private ListView discoveredPrinters;
		/// <summary>
		/// Parallel to the list view's items: entry i is the printer shown at row i, and the whole
		/// list is replaced with a new one on each discovery result.
		/// </summary>
		List<DiscoveredPrinterNetwork> discoveredNetworkPrinters;

		private PrinterController printerController = PrinterController.getPrinterController();

		public DiscoverNetworkPrinters() : base("Find Printers")
		{

		}

		protected override void initializeStatusPanelComponents()
		{
			// The three input panels must exist before createSelectionPanel runs, because setting
			// the combo box's SelectedIndex there fires comboBox_SelectedValueChanged, which sets
			// their visibility.
			createMulticastPanel();
			createDirectBroadPanel();
			createSubnetPanel();
			createListView();
			createSelectionPanel();
			addEventHandlers();
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);
			// The right soft key is shared through MainForm, so each focus gain relabels it for
			// this screen and re-enables it.
			MainForm.rightMenuItem.Enabled = true;
			MainForm.rightMenuItem.Text = "Discover";
		}

		/// <summary>
		/// Subscribing makes the controller hold references to this panel's handlers until
		/// removeEventHandlers takes them off again.
		/// </summary>
		private void addEventHandlers()
		{
			printerController.printerErrorEvent += new ErrorEvent(printerController_printerErrorEvent);
			printerController.discoveryEvent += new DiscoveryEventHandler(discoveryEvent);
			printerController.discoveryErrorEvent += new ErrorEvent(printerController_discoveryErrorEvent);
		}

		private void removeEventHandlers()
		{
			printerController.printerErrorEvent -= new ErrorEvent(printerController_printerErrorEvent);
			printerController.discoveryEvent -= new DiscoveryEventHandler(discoveryEvent);
			printerController.discoveryErrorEvent -= new ErrorEvent(printerController_discoveryErrorEvent);
		}

		/// <summary>
		/// Unsubscribing first keeps the controller from calling back into a disposed panel;
		/// removing with a new delegate works because delegates with the same target and method
		/// compare equal.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			removeEventHandlers();
			base.Dispose(disposing);
		}

		private void createSelectionPanel()
		{
			selectionPanel = new Panel();
			selectionPanel.BackColor = this.BackColor;

			// Method:
			Label methodLabel = new Label();
			methodLabel.Text = "Method: ";
			methodLabel.ForeColor = Color.White;
			methodLabel.Size = new Size(50, methodLabel.Height);

			// Method dropdown
			discoveryMethodComboBox = new ComboBox();
			discoveryMethodComboBox.Items.Add("Multicast");
			discoveryMethodComboBox.Items.Add("Directed Broadcast");
			discoveryMethodComboBox.Items.Add("Local Broadcast");
			discoveryMethodComboBox.Items.Add("Subnet Search");
			discoveryMethodComboBox.SelectedValueChanged +=new EventHandler(comboBox_SelectedValueChanged);
			discoveryMethodComboBox.Size = new Size(130, discoveryMethodComboBox.Height);
			discoveryMethodComboBox.Location = new Point(55, 0);
			// Setting index 0 (Multicast) after the handler is attached shows the hops panel and
			// hides the other two when the screen is first built.
			discoveryMethodComboBox.SelectedIndex = 0;

			// add the controls
			selectionPanel.Controls.Add(methodLabel);
			selectionPanel.Controls.Add(discoveryMethodComboBox);

			this.Controls.Add(selectionPanel);
		}

		private void createMulticastPanel()
		{
			multicastPanel = createNewpanel();

			// Hops
			Label hopsLabel = new Label();
			hopsLabel.Text = "Hops: ";
			hopsLabel.ForeColor = Color.White;
			hopsLabel.Size = new Size(35, hopsLabel.Height);

			// Hops text box
			numHopsTextBox = new TextBox();
			numHopsTextBox.Text = "5";
			numHopsTextBox.Size = new Size(30, numHopsTextBox.Height);
			numHopsTextBox.Location = new Point(40, 0);
			// Three characters at most, so with the digit-only filter the hop count is empty or a
			// value from 0 to 999.
			numHopsTextBox.MaxLength = 3;
			numHopsTextBox.KeyPress +=new KeyPressEventHandler(numericValueOnly_KeyPress);

			// add the controls
			multicastPanel.Controls.Add(hopsLabel);
			multicastPanel.Controls.Add(numHopsTextBox);

			this.Controls.Add(multicastPanel);
		}

		private void createDirectBroadPanel()
		{
			directBroadPanel = createNewpanel();

			// Range:
			Label rangeLabel = new Label();
			rangeLabel.Text = "Range: ";
			rangeLabel.ForeColor = Color.White;
			rangeLabel.Size = new Size(40, rangeLabel.Height);

			// Direct broad text box
			directBroadTextBox = new TextBox();
			directBroadTextBox.Size = new Size(115, directBroadTextBox.Height);
			directBroadTextBox.Location = new Point(45, 0);
			directBroadTextBox.Text = ".255";
			directBroadTextBox.KeyPress +=new KeyPressEventHandler(restrict_KeyPress);
			directBroadTextBox.MaxLength = 16;

			// add the controls
			directBroadPanel.Controls.Add(rangeLabel);
			directBroadPanel.Controls.Add(directBroadTextBox);

			this.Controls.Add(directBroadPanel);
		}

		private void createSubnetPanel()
		{
			subnetPanel = createNewpanel();

			// Subnet:
			Label subnetLabel = new Label();
			subnetLabel.Text = "Subnet: ";
			subnetLabel.ForeColor = Color.White;
			subnetLabel.Size = new Size(40, subnetLabel.Height);

			// Subnet text box
			subnetTextBox = new TextBox();
			subnetTextBox.Size = new Size(115, subnetTextBox.Height);
			subnetTextBox.Location = new Point(45, 0);
			// Starts from the search range saved in the options.
			subnetTextBox.Text = PrivaNorOptions.GetInstance().IpSearchRange;
			subnetTextBox.KeyPress +=new KeyPressEventHandler(restrict_KeyPress);
			subnetTextBox.MaxLength = 16;

			// add the control
			subnetPanel.Controls.Add(subnetLabel);
			subnetPanel.Controls.Add(subnetTextBox);

			this.Controls.Add(subnetPanel);
		}

		private Panel createNewpanel()
		{
			return new Panel()
			{
				BackColor = this.BackColor,
					Visible = true
			};
		}

		/// <summary>
		/// Marks every key handled except the digits 0 to 9 and backspace (char 8), so typing 'a'
		/// leaves the text unchanged. The event is then also passed to the panel's own OnKeyPress.
		/// </summary>
		private void numericValueOnly_KeyPress(object sender, KeyPressEventArgs e)
		{
			if(e.KeyChar < '0' || e.KeyChar > '9')
			{
				if(!(e.KeyChar == (char)8))
				{
					e.Handled = true;
				}
			}

			base.OnKeyPress(e);
		}

		/// <summary>
		/// Same filter as numericValueOnly_KeyPress, but it also lets '-', '.' and '*' through, so
		/// text such as 10.0.0.* can be typed.
		/// </summary>
		private void restrict_KeyPress(object sender, KeyPressEventArgs e)
		{
			if(e.KeyChar < '0' || e.KeyChar > '9')
			{
				if(!(e.KeyChar == (char)8 ||
					e.KeyChar == '-' ||
					e.KeyChar == '.' ||
					e.KeyChar == '*'))
				{
					e.Handled = true;
				}
			}

			base.OnKeyPress(e);
		}

		private void createListView()
		{
			discoveredPrinters = new ListView();
			discoveredPrinters.ItemActivate +=new EventHandler(discoveredPrinters_ItemActivate);
			discoveredPrinters.BackColor = this.BackColor;
			discoveredPrinters.ForeColor = Color.White;
			discoveredPrinters.FullRowSelect = true;
			discoveredPrinters.HeaderStyle = ColumnHeaderStyle.None;
			discoveredPrinters.View = View.Details;
			// A single column with no header, as wide as the screen; OnResize later sets it to the
			// list's client width.
			discoveredPrinters.Columns.Add("Discovered Printers:", Screen.PrimaryScreen.WorkingArea.Width,
			HorizontalAlignment.Left);
			ListViewBuilder.HideListViewBorder(discoveredPrinters.Handle);
			discoveredPrinters.KeyDown +=new KeyEventHandler(keyDownEvent);

			// set the icon for list view
			ImageList images = new ImageList();
			// Every item uses image index 0, which is this network icon.
			images.Images.Add(Properties.Resources.network);
			discoveredPrinters.SmallImageList = images;
			this.Controls.Add(discoveredPrinters);
		}

		/// <summary>
		/// Pressing Up on the first row, or with nothing selected, moves focus back to the method
		/// combo box.
		/// </summary>
		private void keyDownEvent(object sender, KeyEventArgs keyEventArgs)
		{
			if(keyEventArgs.KeyCode == Keys.Up && isAtTopOfList())
			{
				discoveryMethodComboBox.Focus();
			}
		}

		private bool isAtTopOfList()
		{
			return discoveredPrinters.SelectedIndices.Count == 0 ||
				discoveredPrinters.SelectedIndices[0] <= 0;
		}

		/// <summary>
		/// Lays the screen out from top to bottom: the selection panel 5 pixels below the usable
		/// top, the three option panels on one shared row 10 pixels lower, and the list filling the
		/// rest of the height. Each panel is centered on the screen width. For example, on a
		/// 240-pixel-wide screen the 185-pixel selection panel (55 + 130) gets centerX = 120 - 92 =
		/// 28.
		/// </summary>
		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			int currentY;
			int centerX;

			// selection panel
			var screen = Screen.PrimaryScreen.WorkingArea;
			centerX = screen.Width/2 - selectionPanel.Width/2;
			selectionPanel.Location = new Point(centerX, getTopOfUsableArea() + 5);
			selectionPanel.Size = new Size(discoveryMethodComboBox.Left +
				discoveryMethodComboBox.Width, discoveryMethodComboBox.Height);
			currentY = selectionPanel.Top + selectionPanel.Height + 10;

			// multicast panel
			centerX = screen.Width/2 - multicastPanel.Width/2;
			multicastPanel.Location = new Point(centerX, currentY);
			multicastPanel.Size = new Size(numHopsTextBox.Left + numHopsTextBox.Width, 
				numHopsTextBox.Height);

			// direct broad panel
			centerX = screen.Width/2 - directBroadPanel.Width/2;
			directBroadPanel.Location = new Point(centerX, currentY);
			directBroadPanel.Size = new Size(directBroadTextBox.Left + directBroadTextBox.Width,
				directBroadTextBox.Height);

			// subnet panel
			centerX = screen.Width/2 - subnetPanel.Width/2;
			subnetPanel.Location = new Point(centerX, currentY);
			subnetPanel.Size = new Size(subnetTextBox.Left + subnetTextBox.Width,
				subnetTextBox.Height);
			// All three option panels share this row and each is as tall as its text box, so the
			// subnet panel's bottom marks where the list starts even while another panel is
			// visible.
			currentY = subnetPanel.Bottom;

			// list view
			discoveredPrinters.Location = new Point(0, currentY);
			discoveredPrinters.Size = new Size(Screen.PrimaryScreen.WorkingArea.Width,
			this.Height - currentY);
			// Icons become a square whose side equals the top of the usable area.
			discoveredPrinters.SmallImageList.ImageSize = 
				new Size(getTopOfUsableArea(), getTopOfUsableArea());
			discoveredPrinters.Columns[0].Width = 
				discoveredPrinters.ClientRectangle.Width;
		}

		/// <summary>
		/// Index 2 (Local Broadcast) takes no input, so all three option panels are hidden for it.
		/// </summary>
		private void comboBox_SelectedValueChanged(object sender, EventArgs e)
		{
			if(discoveryMethodComboBox.SelectedIndex == 0)
			{
				multicastPanel.Visible = true;
				directBroadPanel.Visible = false;
				subnetPanel.Visible = false;
			}
			else if(discoveryMethodComboBox.SelectedIndex == 1)
			{
				multicastPanel.Visible = false;
				directBroadPanel.Visible = true;
				subnetPanel.Visible = false;
			}
			else if(discoveryMethodComboBox.SelectedIndex == 2)
			{
				multicastPanel.Visible = false;
				directBroadPanel.Visible = false;
				subnetPanel.Visible = false;
			}
			else if(discoveryMethodComboBox.SelectedIndex == 3)
			{
				multicastPanel.Visible = false;
				directBroadPanel.Visible = false;
				subnetPanel.Visible = true;
			}
		}

		/// <summary>
		/// Invoke runs the update on the thread that owns the controls; a printer error only
		/// re-enables the Discover key that rightMenuClick disabled.
		/// </summary>
		private void printerController_printerErrorEvent(string errorMessage)
		{
			Invoke(new EventHandler((object sender, EventArgs e) =>
				{
					MainForm.rightMenuItem.Enabled = true;
				}
			));
		}

		/// <summary>
		/// Like the printer-error handler, but it also shows the controller's message to the user.
		/// </summary>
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
			Array.Sort(printers, (DiscoveredPrinter one, DiscoveredPrinter two) => 
				{ return one.Address.CompareTo(two.Address); });
			discoveredNetworkPrinters = new List<DiscoveredPrinterNetwork>();
			Invoke(new EventHandler((object sender, EventArgs e) =>
				{
					foreach(DiscoveredPrinter printer in printers)
					{
						var item = new ListViewItem(printer.Address);
						item.ImageIndex = 0;
						discoveredPrinters.Items.Add(item);
						// Each result is cast to DiscoveredPrinterNetwork so that its Port is
						// available when the item is activated.
						discoveredNetworkPrinters.Add((DiscoveredPrinterNetwork)printer);
					}
					MainForm.rightMenuItem.Enabled = true;
					// Running the layout again resizes the list and its column after the items are
					// added.
					this.OnResize(new EventArgs());
				}
			));
			if(printers.Length == 0)
			{
				ZMsgBox.ShowInfo("No printers found");
			}
		}

		/// <summary>
		/// Clears the previous results and disables the Discover key until a discovery result or
		/// error re-enables it. The new thread hands the work straight back through Invoke, so the
		/// controller calls and the wait cursor run on the thread that owns the controls. For
		/// multicast, empty hops text makes Convert.ToInt32 throw. The catch also covers failures
		/// inside doMulticastDiscovery; it shows an error and re-enables the key itself.
		/// </summary>
		public override void rightMenuClick()
		{
			discoveredPrinters.Items.Clear();
			MainForm.rightMenuItem.Enabled = false;

			new Thread(()=> 
				{
					Invoke(new EventHandler((object sender, EventArgs e) =>
						{
							using(new ZebraWaitCursor())
							{
								if(discoveryMethodComboBox.SelectedIndex == 0)
								{
									try
								{
									int hops = Convert.ToInt32(numHopsTextBox.Text);
									printerController.doMulticastDiscovery(hops);
								}
								catch(Exception)
								{
									ZMsgBox.ShowError("Error performing multicast discovery");
									MainForm.rightMenuItem.Enabled = true;
								}
								}
								else if(discoveryMethodComboBox.SelectedIndex == 1)
								{
									string ip = directBroadTextBox.Text;
									printerController.doDirectedBroadcast(ip);
								}
								else if(discoveryMethodComboBox.SelectedIndex == 2)
								{
									printerController.doLocalBroadcast();
								}
								else if(discoveryMethodComboBox.SelectedIndex == 3)
								{
									string ipSearchRange = subnetTextBox.Text;
									printerController.doSubnet(ipSearchRange);
								}
							}
						}
					));
				}).Start();
		}

		private void discoveryEvent(string message, DiscoveredPrinter[] discoveredPrinters)
		{
			updateListView(discoveredPrinters);
		}

		/// <summary>
		/// Row index and list index match because updateListView adds both in the same order. When
		/// UsePrintingPort is set, a PrintingPort that parses as an integer replaces the discovered
		/// port; a value such as "abc" raises FormatException, and the discovered port is kept. A
		/// connection panel for the resulting address and port is then pushed onto the panel stack.
		/// </summary>
		private void discoveredPrinters_ItemActivate(object sender, EventArgs e)
		{
			//get the printer that was selected
			var printerAddress = discoveredNetworkPrinters[
				discoveredPrinters.SelectedIndices[0]].Address;
			var port = discoveredNetworkPrinters[
				discoveredPrinters.SelectedIndices[0]].Port;

			// if we have a setting to specify the printing port, 
			// it will override what we get from discovery
			if(PrivaNorOptions.GetInstance().UsePrintingPort)
			{
				try
				{
					port = Convert.ToInt32(PrivaNorOptions.GetInstance().PrintingPort);
				}
				catch(System.FormatException)
				{
					//do nothing, not an integer port value to be used for printing
				}
			}

			PanelBaseA connectionPanel = new ConnectionPanel(
					new DiscoveredPrinterNetwork(printerAddress, port));
			PanelManager.getInstance().Push(connectionPanel);
		}
	}
}
