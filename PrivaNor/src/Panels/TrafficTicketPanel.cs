/*
 * Builds a traffic-ticket screen with a plate text box and a violation combo box at the top, a
 * "Sign Below:" label in the middle and a signature picture box at the bottom. Entering a plate
 * enables the violation list, and choosing a violation fetches a random violator on a worker
 * thread into thisViolator. Pressing the right menu item sends the violator, plate, violation and
 * signature image to TrafficTicketPanelBackend.printTicket on another worker thread, then blanks
 * the signature on touch-screen devices. OnResize lays out the panels, and the header and footer
 * must be placed before the middle panels that depend on their edges.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;

using PrivaNor.Utility;
using PrivaNor.Widgets;
using PrivaNor.Panels.Backend;


namespace PrivaNor.Panels
{
	public class TrafficTicketPanel : StatusPanelBaseA
	{
		private Panel signHereLabelPanel = null;
		private Panel headerPanel = null;
		private Panel footerPanel = null;
		private Panel borderPanel = null;
		private Graphics myGraphics;

		private ComboBox violationTypeComboBox = null;

		private DataModelItem licensePlateDataModelItem;
		private DataModelItem violationTypeDataModelItem;
	
		private CustomPictureBox pictureBox;

		/// <summary>
		/// Starts as a violator with four empty strings, so printing before any violation is chosen
		/// still has a non-null violator to pass on.
		/// </summary>
		private TrafficTicketScreenViolators thisViolator = new TrafficTicketScreenViolators("", "", "", "");
		private Label signHereLabel;


		public TrafficTicketPanel() : base("Traffic Ticket")
		{
			// Created before drawUserArea because every label made by createItemLabel receives
			// this Graphics.
			myGraphics = CreateGraphics();

			drawUserArea();
		}

        private Label createItemLabel(String text)
        {
			Label label = new AutosizingLabel(myGraphics);
			    label.Text = text;
                label.ForeColor = Color.White;
				
			return label;
        }

		private TextBox createTextBoxItemDataField(int tabIndex, int roomForField)
		{
			TextBox textBox = new TextBox();
				textBox.Width = roomForField;
				// Plate entry is capped at 10 characters.
				textBox.MaxLength = 10;
				textBox.TabStop = true;
				textBox.TabIndex = tabIndex;

			return textBox;
		}


		private ComboBox createViolationsComboBoxItemDataField(int tabIndex, int roomForField)
		{
			ComboBox comboBox = new ComboBox();
				comboBox.TabStop = true;
				comboBox.Width = roomForField;
				comboBox.TabIndex = tabIndex;

			foreach(String violation in TrafficTicketPanelBackend.VIOLATIONS)
			{
				comboBox.Items.Add(violation);
			}

	return comboBox;
		}

		protected override void Dispose(bool disposing)
		{
			pictureBox.Dispose();
			base.Dispose (disposing);
			myGraphics.Dispose();
		}

		private void drawUserArea()
		{
			drawHeader();

			Controls.Add(headerPanel);

			borderPanel = new Panel();
				borderPanel.BackColor = Color.White;
			Controls.Add(borderPanel);

			drawSignHereLabelPanel();

			Controls.Add(signHereLabelPanel);

			signHereLabelPanel.BringToFront();

			drawFooterPanel();

			Controls.Add(footerPanel);
		}

		private void drawHeader()
		{
			headerPanel = new Panel();
			headerPanel.BackColor = this.BackColor;

			GridLayout currentLayout = new GridLayout(0,0,2);

			Control componentControl = null;

			int usableWidth = Screen.PrimaryScreen.WorkingArea.Width;

			Label plateLabel = createItemLabel("Plate #");

				currentLayout.Add(plateLabel);

			// Field width is the screen width minus the label width minus a 5% margin, so for a
			// 480-wide screen and a 60-wide label: 420 - 24 = 396.
			int roomForField = usableWidth - plateLabel.Width;
			int rightMargin = (int) (usableWidth * .05);

			componentControl = createTextBoxItemDataField(0, (roomForField - rightMargin));

				currentLayout.Add(componentControl);

			licensePlateDataModelItem = new DataModelItem(componentControl, new EventHandler(plateNumberChangedListener));

			Label violationLabel = createItemLabel("Violation");

				currentLayout.Add(violationLabel);

			int roomForViolationCombo = usableWidth - violationLabel.Width;

			violationTypeComboBox = createViolationsComboBoxItemDataField(1, (roomForViolationCombo - rightMargin));

				// Stays disabled until plateNumberChangedListener sees a non-empty plate.
				violationTypeComboBox.Enabled = false;

			currentLayout.Add(violationTypeComboBox);

			violationTypeDataModelItem = new DataModelItem(violationTypeComboBox, new EventHandler(violationTypeChangedListener));

			// The grid layout only arranges the controls; they reach the screen only once copied
			// into headerPanel here.
			List<Control> results = currentLayout.GetControls();

			int i;

			for(i = 0; i < results.Count; i++)
			{
				headerPanel.Controls.Add(results[i]);
			}
		}

		private void drawSignHereLabelPanel()
		{
			signHereLabelPanel = new Panel();
			signHereLabelPanel.BackColor = this.BackColor;

			signHereLabelPanel.AutoScroll = true;

			signHereLabel = createItemLabel("Sign Below:");
				
				signHereLabel.Dock = DockStyle.Bottom;

			signHereLabelPanel.Controls.Add(signHereLabel);
		}
		
		private void drawFooterPanel()
		{
			footerPanel = new Panel();
				footerPanel.BackColor = this.BackColor;
			
				// Touch screens get a SignatureBox six times getTopOfUsableArea() in size; other
				// devices get a HancockBox at twice that.
				if(PlatformUtil.hasTouchScreenSupport())
				{
					pictureBox = new SignatureBox(getTopOfUsableArea() * 6);
				}
				else
				{
					pictureBox = new HancockBox(getTopOfUsableArea() * 2);
				}

			footerPanel.Controls.Add(pictureBox);
		}
		protected override void initializeStatusPanelComponents()
		{
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize (e);

			// Header and footer are placed first because the border and label panels below are
			// sized from headerPanel.Bottom and footerPanel.Top.
			if(headerPanel!=null)
				headerPanel.Bounds = new Rectangle(0, getTopOfUsableArea(), Width, (int) (getTopOfUsableArea() * 2.5));

			if(footerPanel!=null)
			{
				pictureBox.setWidth(Width);

				int height = pictureBox.Height;

				// Footer is pinned to the bottom of the working area using the height the picture
				// box has after setWidth.
				footerPanel.Bounds = new Rectangle(0, Screen.PrimaryScreen.WorkingArea.Height - height, Width, height);
			}

			// The border panel starts 2 pixels below the header and the label panel 4 pixels
			// below. With the label panel in front, a 2-pixel white strip shows between them; for
			// example, header bottom 100 and footer top 400 put the border at y=102, height 298,
			// and the label panel at y=104, height 296.
			if(borderPanel!=null)
				borderPanel.Bounds = new Rectangle(0, headerPanel.Bottom + 2, Width, footerPanel.Top - headerPanel.Bottom - 2);

			if(signHereLabelPanel!=null)
				signHereLabelPanel.Bounds = new Rectangle(0, headerPanel.Bottom + 4, Width, footerPanel.Top - headerPanel.Bottom - 4);
		}

		private void violationTypeChangedListener(Object src, EventArgs e)
		{
			// Runs off the UI thread, so the 1.5-second pause and the backend lookup do not block
			// input.
			Thread displayViolatorThread = new Thread(delegate () 
			{
				using(new ZebraWaitCursor())
				{
					ZSDK_API.Util.Internal.Sleeper.Sleep(1500);

					// Replaces the violator that rightMenuClick later prints.
					thisViolator = TrafficTicketPanelBackend.getRandomViolator();

					ZMsgBox.Show(thisViolator.ToString(),"Violator Info", MessageBoxIcon.Information);
				}
			});

			displayViolatorThread.Start();
		}

		private void plateNumberChangedListener(Object src, EventArgs e)
		{
			violationTypeComboBox.Enabled = licensePlateDataModelItem.Text.Length > 0;
		}

		private void nullChangeListener(Object src, EventArgs e) {}

		public override void rightMenuClick()
		{
			PrinterController pc = PrinterController.getPrinterController();

			if(!(pc.isConnected()))
			{
				ZMsgBox.ShowInfo("No printer connection");
			}
			else
			{
				// Values are read now on the UI thread and handed to printTicket, so later edits
				// do not change this print job.
				printTicket(thisViolator, licensePlateDataModelItem.Text, violationTypeDataModelItem.Text, pictureBox.Image);
			}
		}

		private void clearSignatureBox()
		{
			if(PlatformUtil.hasTouchScreenSupport())
			{
				EventHandler clearImage = delegate
				{
					using (Graphics g = Graphics.FromImage(pictureBox.Image))
					{
						g.Clear(Color.White);
					}
					pictureBox.Invalidate();
				};
		
				// Invoke moves the clearing onto the UI thread because it is called from the print
				// worker thread.
				Invoke(clearImage);
			}
		}

		private void printTicket(TrafficTicketScreenViolators violator, String plateNum, String violationType, Image image)
		{
			Thread printTicketThread = new Thread(delegate () 
			{
				using(new ZebraWaitCursor())
				{
					try
					{
						// Any exception here is shown as "No printer connection" on the UI thread
						// and drops the shared printer connection; the signature is cleared
						// whether or not printing succeeded.
						TrafficTicketPanelBackend.printTicket(violator, plateNum, violationType, image);
					}
					catch(Exception)
					{
						Invoke(new EventHandler(delegate {ZMsgBox.ShowError("No printer connection");}));

						PrinterController pc = PrinterController.getPrinterController();

						pc.disconnect();
					}
					finally
					{
						clearSignatureBox();
					}
				}
			});

			printTicketThread.Start();
		}

		protected override void OnGotFocus(EventArgs e)
		{
			base.OnGotFocus(e);

			// Points the shared right menu item at printing while this panel has focus.
			MainForm.rightMenuItem.Text = "Print";
			MainForm.rightMenuItem.Enabled = true;
		}
	}
}
