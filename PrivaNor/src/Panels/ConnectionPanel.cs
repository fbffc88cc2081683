/*
 * Shows a three-icon progress screen while a printer connection is made, and leaves it when the
 * connection succeeds or fails. The constructor connects on a separate thread, using the transport
 * that matches the discovered printer's type. The shared PrinterController reports progress
 * through events that the panel subscribes to in addEventHandlers and drops in Dispose. The
 * handlers swap icons and label text through Invoke. On success the printer is saved as known and
 * the panel stack is rewound after a pause; errors show a message and pop the panel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System.Linq;
using System.IO;
using PrivaNor.Utility;
using PrivaNor.Panels;
using ZSDK_API.Discovery;
using ZSDK_API.Printer;
using PrivaNor.Widgets;
using PrivaNor.ApiAdditions;
using Microsoft.WindowsCE.Forms;
using ZSDK_API.Util.Internal;
using System.Media;


namespace PrivaNor.Panels
{
    public class ConnectionPanel : PanelBaseA
    {
        private const int SCREEN_FINISHED_SUCCESS_PAUSE = 1500;
        private PictureBox connectedIcon;
        private PictureBox determiningLanguageIcon;
        private PictureBox printerReadyIcon;
        private ZebraBitmapContainer bitmapContainer;
        /// <summary>
        /// This is a shared singleton that outlives the panel, which is why the handlers are
        /// removed on dispose.
        /// </summary>
        private PrinterController printerController = PrinterController.getPrinterController();
        private DiscoveredPrinter printerToConnectTo;
        private bool prevRightMenuItemEnabledState;
        private bool prevLeftMenuItemEnabledState;
        private System.Threading.Timer finishedTimer;
        /// <summary>
        /// Computed once per panel from the device registry; when true, alternate icon resources
        /// and a sound are used.
        /// </summary>
        private bool ee = enableEE();

        public ConnectionPanel(DiscoveredPrinter printer)
        {
            printerToConnectTo = printer;
            // The connect calls run here so the panel's thread is not blocked, and results come
            // back only through the controller's events. A printer of any other type gets no
            // connect call and raises no event.
            Thread connectionBlocker = new Thread(delegate()
            {
                if (printer is DiscoveredPrinterBluetooth)
                {
                    printerController.connectBT(printer.Address);
                }
                else if (printer is DiscoveredPrinterNetwork)
                {
                    printerController.connectTcp(printer.Address, ((DiscoveredPrinterNetwork)printer).Port);
                }
                else if (printer is DiscoveredPrinterSerial)
                {
                    DiscoveredPrinterSerial serialPrinter = (DiscoveredPrinterSerial)printer;
                    printerController.connectSerial(serialPrinter.Address, serialPrinter.BaudRate, serialPrinter.DataBits, serialPrinter.Parity, serialPrinter.StopBits, serialPrinter.Handshake);
                }
                else if (printer is DiscoveredPrinterUsb)
                {
                    printerController.connectUsb(printer.Address);
                }
            });
            connectionBlocker.Start();
        }

        protected override void initializePanelComponents()
        {
            Name = "ConnectionScreen";
            Text = "Connection Screen";
            createConnectionButtons();
            addEventHandlers();
            startEE();
        }

        private void determiningLanguageEvent()
        {
            // Invoke runs the change on the panel's thread, since the event can be raised from the
            // connection thread.
            this.Invoke(new EventHandler(delegate
            {
                bitmapContainer.LabelText = "Determining Printer Language";
                determiningLanguageIcon.Image = PrivaNor.Properties.Resources.printerlanguage;
                if (ee)
                {
                    determiningLanguageIcon.Image = PrivaNor.Properties.Resources.m2;
                }
            }));
        }

        private void printerReadyEvent(PrinterLanguage language)
        {
            this.Invoke(new EventHandler(delegate
            {
                bitmapContainer.LabelText = language.ToString() + " Printer ready";
                // CPCL gets its own ready icon, and every other language gets the ZPL one.
                printerReadyIcon.Image = language == PrinterLanguage.CPCL ? PrivaNor.Properties.Resources.printerreadycpcl : PrivaNor.Properties.Resources.printerreadyzpl;
                if (ee)
                {
                    printerReadyIcon.Image = PrivaNor.Properties.Resources.m3;
                }
            }));
        }

        private void printerConnectedEvent(string connectionName)
        {
            // A Bluetooth entry is rebuilt with the connection name the controller reported, so
            // the saved known printer carries that name rather than the discovered one.
            if (printerToConnectTo is DiscoveredPrinterBluetooth)
            {
                printerToConnectTo = new DiscoveredPrinterBluetooth(printerToConnectTo.Address, connectionName);
            }
            PrivaNor.Utility.PrivaNorOptions.GetInstance().AddKnownPrinter(printerToConnectTo);
            // One-shot timer: it fires once after 1500 ms, and an infinite period disables repeats,
            // so the ready state stays visible briefly. The callback runs on a thread-pool thread,
            // which is why goBackToPreviousScreen uses Invoke. The field keeps the timer from being
            // collected before it fires.
            finishedTimer = new System.Threading.Timer(new System.Threading.TimerCallback(goBackToPreviousScreen), null, SCREEN_FINISHED_SUCCESS_PAUSE, Timeout.Infinite);
        }

        private void printerErrorEvent(string errorMessage)
        {
            // The errorMessage argument is not shown; this handler always shows a fixed text,
            // unlike usbDllErrorEvent.
            ZMsgBox.ShowError("Error connecting to printer");
            this.Invoke(new EventHandler(delegate
            {
                PanelManager.getInstance().Pop();
            }));
        }

        private void usbDllErrorEvent(string errorMessage)
        {
            // The controller's message is shown as is before the panel is popped.
            ZMsgBox.ShowError(errorMessage);
            this.Invoke(new EventHandler(delegate
            {
                PanelManager.getInstance().Pop();
            }));
        }

        private void createConnectionButtons()
        {
            // Icons sit in the container in the order connected, language, ready. The last two
            // start in their not-ready images and are swapped by the event handlers, while the
            // connected image is set only here.
            connectedIcon = new PictureBox();
            connectedIcon.Image = PrivaNor.Properties.Resources.connected;
            if (ee)
            {
                connectedIcon.Image = PrivaNor.Properties.Resources.m1;
            }
            connectedIcon.SizeMode = PictureBoxSizeMode.StretchImage;

            determiningLanguageIcon = new PictureBox();
            determiningLanguageIcon.Image = PrivaNor.Properties.Resources.printerlanguageunknown;
            determiningLanguageIcon.SizeMode = PictureBoxSizeMode.StretchImage;

            printerReadyIcon = new PictureBox();
            printerReadyIcon.Image = PrivaNor.Properties.Resources.printernotready;
            printerReadyIcon.SizeMode = PictureBoxSizeMode.StretchImage;

            bitmapContainer = new ZebraBitmapContainer(new PictureBox[] { connectedIcon, determiningLanguageIcon, printerReadyIcon });
            bitmapContainer.BackColor = this.BackColor;
            Controls.Add(bitmapContainer);
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            // The container may not exist yet if a resize comes in before the components are
            // built.
            if (bitmapContainer != null)
            {
                bitmapContainer.rescale();
                // Centres the container in the working area: for a width of 240 and a container
                // 180 wide, Left is 120 - 90 = 30.
                bitmapContainer.Left = Screen.PrimaryScreen.WorkingArea.Width / 2 - bitmapContainer.Width / 2;
                bitmapContainer.Top = Screen.PrimaryScreen.WorkingArea.Height / 2 - bitmapContainer.Height / 2;
            }
        }

        private void addEventHandlers()
        {
            printerController.determiningLanguageEvent += new DeterminingLanguageEvent(determiningLanguageEvent);
            printerController.printerReadyEvent += new PrinterReadyEvent(printerReadyEvent);
            printerController.printerConnectedEvent += new PrinterConnectedEvent(printerConnectedEvent);
            printerController.printerErrorEvent += new ErrorEvent(printerErrorEvent);
            printerController.usbDllErrorEvent += new ErrorEvent(usbDllErrorEvent);
        }

        private void removeEventHandlers()
        {
            // A new delegate compares equal to the subscribed one when target and method match, so
            // these lines remove the earlier subscriptions.
            printerController.determiningLanguageEvent -= new DeterminingLanguageEvent(determiningLanguageEvent);
            printerController.printerReadyEvent -= new PrinterReadyEvent(printerReadyEvent);
            printerController.printerConnectedEvent -= new PrinterConnectedEvent(printerConnectedEvent);
            printerController.printerErrorEvent -= new ErrorEvent(printerErrorEvent);
            printerController.usbDllErrorEvent -= new ErrorEvent(usbDllErrorEvent);
        }

        protected override void Dispose(bool disposing)
        {
            removeEventHandlers();
            base.Dispose(disposing);
        }

        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);
            // The current states are saved before both menu items are disabled, so OnLostFocus can
            // restore whatever they were.
            prevRightMenuItemEnabledState = MainForm.rightMenuItem.Enabled;
            prevLeftMenuItemEnabledState = MainForm.leftMenuItem.Enabled;
            MainForm.rightMenuItem.Enabled = false;
            MainForm.leftMenuItem.Enabled = false;
        }

        protected override void OnLostFocus(EventArgs e)
        {
            MainForm.rightMenuItem.Enabled = prevRightMenuItemEnabledState;
            MainForm.leftMenuItem.Enabled = prevLeftMenuItemEnabledState;
            base.OnLostFocus(e);
        }

        private static bool enableEE()
        {
            // Any failure, such as a missing or non-string registry value, returns false and
            // leaves the alternate resources off.
            try
            {
                String ver = (String)PlatformInfo.GetWindowsRegistryValue("Ident", "Name");
                // True only when the device name, upper-cased, contains this fixed marker.
                if (ver.ToUpper().Contains("NOPLACELIKEHOME"))
                    return true;
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private void startEE()
        {
            if (ee)
            {
                // PlaySync blocks until playback ends, so it gets its own thread.
                Thread soundThread = new Thread(new ThreadStart(delegate{
                    var soundStream = new MemoryStream(global::PrivaNor.Properties.Resources.ee);
                    var player = new SoundPlayer(soundStream);
                    player.PlaySync();
                    // The player is disposed on the same thread once playback has finished.
                    player.Dispose();}));
                soundThread.Start();
            }
        }

        private void goBackToPreviousScreen(object state)
        {
            this.Invoke(new EventHandler(delegate
            {
                // Success leaves the screen with Rewind, while the error handlers use Pop.
                PrivaNor.Utility.PanelManager.getInstance().Rewind();
            }));
        }
    }
}
