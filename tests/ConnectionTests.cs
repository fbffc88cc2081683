/*
 * Drives PrinterController through TCP, serial, USB and Bluetooth connects, the four network
 * discovery calls, Bluetooth discovery and ScanAndPair, and checks the serial panel's layout and
 * the saved options along the way. Each test gets a fresh instance whose handlers turn every
 * controller event into a short string in events, so most asserts compare that list with the exact
 * sequence expected. The constructor calls TestOptions.Fresh and StandIns.Start before it
 * subscribes, and Dispose disconnects before it unsubscribes. Tests that need Bluetooth devices or
 * a scan source set process environment variables before they act.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using PrivaNor.ApiAdditions;
using PrivaNor.Panels;
using PrivaNor.Panels.Backend;
using PrivaNor.Utility;
using Xunit;
using ZSDK_API.Discovery;
using ZSDK_API.Printer;

namespace PrivaNor.Tests
{
    public class ConnectionTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so this field and the events list are set up
        /// again each time.
        /// </summary>
        private readonly PrinterController controller = PrinterController.getPrinterController();
        private readonly List<string> events = new List<string>();

        public ConnectionTests()
        {
            TestOptions.Fresh();
            StandIns.Start();
            controller.determiningLanguageEvent += onDeterminingLanguage;
            controller.printerReadyEvent += onReady;
            controller.printerConnectedEvent += onConnected;
            controller.printerErrorEvent += onError;
            controller.usbDllErrorEvent += onUsbError;
            controller.discoveryEvent += onDiscovery;
            controller.discoveryErrorEvent += onDiscoveryError;
        }

        /// <summary>
        /// Removing each handler added in the constructor stops the controller from writing into
        /// the events list of a finished test.
        /// </summary>
        public void Dispose()
        {
            controller.disconnect();
            controller.determiningLanguageEvent -= onDeterminingLanguage;
            controller.printerReadyEvent -= onReady;
            controller.printerConnectedEvent -= onConnected;
            controller.printerErrorEvent -= onError;
            controller.usbDllErrorEvent -= onUsbError;
            controller.discoveryEvent -= onDiscovery;
            controller.discoveryErrorEvent -= onDiscoveryError;
        }

        private void onDeterminingLanguage() { events.Add("determining"); }
        private void onReady(PrinterLanguage language) { events.Add("ready " + language); }
        private void onConnected(string name) { events.Add("connected " + name); }
        /// <summary>
        /// The message is dropped, so tests compare only that an error happened, not its text.
        /// </summary>
        private void onError(string message) { events.Add("error"); }
        private void onUsbError(string message) { events.Add("usb error"); }
        private void onDiscoveryError(string message) { events.Add("discovery error " + message); }
        /// <summary>
        /// Names are sorted before they are joined because the order in which printers come back is
        /// not fixed (NetworkDiscoverer returns the values of a Dictionary), so expected strings
        /// list them in sorted order.
        /// </summary>
        private void onDiscovery(string message, DiscoveredPrinter[] printers)
        {
            events.Add("found " + string.Join(",", printers.Select(p => PrinterDisplayNames.GetPrinterDisplayName(p)).OrderBy(a => a)));
        }

        [Theory]
        [InlineData(StandIns.Zpl, "ZPL")]
        [InlineData(StandIns.Cpcl, "CPCL")]
        public void TcpConnectDetectsLanguageThenReportsReadyAndConnected(string address, string language)
        {
            // The assert straight after the call expects connectTcp to have raised determining,
            // ready and connected, in that order, before it returns, with the address in the
            // connected event.
            controller.connectTcp(address, StandIns.Port);
            Assert.Equal(new[] { "determining", "ready " + language, "connected " + address }, events);
            Assert.Equal(language, controller.getLanguage().ToString());
        }

        [Fact]
        public void ConnectToClosedPortReportsAnError()
        {
            // Only an error is expected, with no determining event, and the controller must report
            // itself as not connected afterwards.
            controller.connectTcp(StandIns.Zpl, 9);
            Assert.Equal(new[] { "error" }, events);
            Assert.False(controller.isConnected());
        }

        [Fact]
        public void SerialConnectGoesThroughTheDeviceLink()
        {
            string port = StandIns.Link("ttyS-test", StandIns.Zpl);
            // Connecting twice through the same link must give the same three events each round;
            // events is cleared first, so each round is compared on its own.
            for (int i = 0; i < 2; i++)
            {
                events.Clear();
                controller.connectSerial(port, 9600, 8, "None", "1", "Xon/Xoff");
                Assert.Equal(new[] { "determining", "ready ZPL", "connected " + port }, events);
            }
        }

        [Fact]
        public void SerialPanelRowsStartBelowTheTallestFieldAbove()
        {
            int[] gaps = Ui.Get(() =>
            {
                using (ManualSerialConnectPanel panel = new ManualSerialConnectPanel())
                {
                    // Skip(1) leaves out the panel's first control, and the rest are read in
                    // Controls order as pairs, two controls to a row.
                    System.Windows.Forms.Control[] fields = panel.Controls.Cast<System.Windows.Forms.Control>().Skip(1).ToArray();
                    // For row r the gap is the Top of its first control less the larger Bottom of
                    // the two controls in row r-1. With six controls after the skip, rows 1 and 2
                    // give fields[2].Top - max(fields[0].Bottom, fields[1].Bottom) and
                    // fields[4].Top - max(fields[2].Bottom, fields[3].Bottom); an odd last control
                    // is not checked.
                    return Enumerable.Range(1, fields.Length / 2 - 1).Select(row => fields[2 * row].Top - Math.Max(fields[2 * row - 2].Bottom, fields[2 * row - 1].Bottom)).ToArray();
                }
            });
            // Every row must start exactly 2 pixels below the lower of the two controls above it.
            Assert.All(gaps, gap => Assert.Equal(2, gap));
        }

        [Fact]
        public void UsbConnectOpensTheDevicePathAndAMissingOneIsAUsbError()
        {
            string port = StandIns.Link("usb-test", StandIns.Cpcl);
            for (int i = 0; i < 2; i++)
            {
                events.Clear();
                controller.connectUsb(port);
                Assert.Equal(new[] { "determining", "ready CPCL", "connected " + port }, events);
            }

            events.Clear();
            // A path that does not exist must raise the USB-specific event rather than the generic
            // error, and must leave nothing connected.
            controller.connectUsb(Path.Combine(StandIns.Folder, "no-such-usb"));
            Assert.Equal(new[] { "usb error" }, events);
            Assert.False(controller.isConnected());
        }

        [Fact]
        public void BluetoothConnectPairsAndTakesThePrinterNameWhileAnUnknownMacFails()
        {
            string port = StandIns.Link("rfcomm-test", StandIns.Zpl);
            // These settings tie the address to the name "Test ZPL", which the connected event is
            // expected to carry instead of the address, and tie COM7 to the linked port.
            Environment.SetEnvironmentVariable("PRIVANOR_BT_DEVICES", "AC:3F:A4:00:00:01=Test ZPL");
            Environment.SetEnvironmentVariable("PRIVANOR_BT_COM_PORT", "COM7=" + port);
            for (int i = 0; i < 2; i++)
            {
                events.Clear();
                controller.connectBT("AC:3F:A4:00:00:01");
                Assert.Equal(new[] { "determining", "ready ZPL", "connected Test ZPL" }, events);
            }

            events.Clear();
            // An address that is not in PRIVANOR_BT_DEVICES is expected to give the generic error
            // event and nothing else.
            controller.connectBT("00:00:00:00:00:99");
            Assert.Equal(new[] { "error" }, events);
        }

        [Fact]
        public void ConnectionPanelSavesThePrinterOnceAsKnownAndLast()
        {
            for (int i = 0; i < 2; i++)
            {
                // Each round pushes a new ConnectionPanel for the same printer and waits until
                // MainPanel is on top before the next round starts.
                Ui.Get(() => { PanelManager.getInstance().Push(new ConnectionPanel(new DiscoveredPrinterNetwork(StandIns.Cpcl, StandIns.Port))); return 0; });
                Assert.True(Ui.WaitUntil(() => PanelManager.getInstance().GetTop() is MainPanel));
            }
            // The options are read back through TestOptions.Reload. Single shows that the second
            // connect added no duplicate known printer, and the last connected printer must have
            // the same address.
            PrivaNorOptions restarted = TestOptions.Reload();
            DiscoveredPrinterNetwork known = Assert.IsType<DiscoveredPrinterNetwork>(Assert.Single(restarted.GetAllKnownPrinters()));
            Assert.Equal(StandIns.Cpcl, known.Address);
            Assert.Equal(StandIns.Cpcl, restarted.LastConnectedPrinter.GetLastConnectedPrinter().Address);
        }

        [Theory]
        [InlineData("subnet")]
        [InlineData("local")]
        [InlineData("directed")]
        [InlineData("multicast")]
        public void NetworkDiscoveryFindsBothStandIns(string method)
        {
            if (method == "subnet") controller.doSubnet("127.0.0.12-13");
            if (method == "local") controller.doLocalBroadcast();
            if (method == "directed") controller.doDirectedBroadcast("127.255.255.255");
            if (method == "multicast") controller.doMulticastDiscovery(3);
            // Contains is a substring test on the first event only, so the names must appear in
            // this order, the sorted order built by onDiscovery, somewhere within it.
            Assert.Contains("found " + StandIns.Zpl + "," + StandIns.Cpcl, events[0]);
        }

        [Theory]
        [InlineData("")]
        [InlineData("127.0.0")]
        [InlineData("127.0.0.9-2")]
        [InlineData("127.0.x.*")]
        public void MalformedSubnetRangeIsReportedAsADiscoveryError(string range)
        {
            controller.doSubnet(range);
            // Single expects the failure to arrive as one discovery error event and nothing more.
            Assert.StartsWith("discovery error", Assert.Single(events));
        }

        [Fact]
        public void BluetoothDiscoveryListsTheDevicesInRange()
        {
            // Two devices are listed in the setting, and the expected event shows each as its
            // address followed by its name in brackets, in sorted order.
            Environment.SetEnvironmentVariable("PRIVANOR_BT_DEVICES", "AC:3F:A4:00:00:01=Test ZPL;AC:3F:A4:00:00:02=Other");
            controller.doBluetoothDiscovery();
            Assert.Equal(new[] { "found AC:3F:A4:00:00:01 (Test ZPL),AC:3F:A4:00:00:02 (Other)" }, events);
        }

        [Fact]
        public void ScanAndPairFindsTheScannedPrinterByNameAndReportsAnUnknownOne()
        {
            // Each scan is a line appended to the file named by PRIVANOR_SCAN_FILE; the file
            // starts empty.
            string scans = Path.Combine(StandIns.Folder, "scans.txt");
            File.WriteAllText(scans, "");
            Environment.SetEnvironmentVariable("PRIVANOR_SCAN_FILE", scans);
            Environment.SetEnvironmentVariable("PRIVANOR_BT_DEVICES", "AC:3F:A4:00:00:01=Test ZPL");
            List<string> results = new List<string>();
            // A new ScanAndPair is made for each scan, but the file keeps the earlier lines. The
            // two expected results hold only if a ScanAndPair handles lines added after it starts
            // and not those already in the file.
            foreach (string scanned in new[] { "Test ZPL", "Nobody" })
            {
                using (ScanAndPair scanAndPair = new ScanAndPair())
                {
                    scanAndPair.PrinterConnectionEstablishedEvent += p => { lock (results) results.Add(p.Address); };
                    scanAndPair.PrinterConnectionFailedEvent += m => { lock (results) results.Add(m); };
                    int before = results.Count;
                    scanAndPair.StartScanAndPairWithPrinter();
                    File.AppendAllText(scans, scanned + "\n");
                    // Polls every 100 ms for at most 50 rounds, about 5 seconds, until a new
                    // result arrives; a result that never comes shows up in the final assert
                    // rather than as a timeout.
                    for (int i = 0; i < 50 && results.Count == before; i++) Thread.Sleep(100);
                }
            }
            // The printer that is found is reported by its address, and the unknown name by the
            // text of the failure message.
            Assert.Equal(new[] { "AC:3F:A4:00:00:01", "Printer Nobody was not found" }, results);
        }

        [Fact]
        public void EachScanOnOneScreenIsHandledOnce()
        {
            string scans = Path.Combine(StandIns.Folder, "scans.txt");
            File.WriteAllText(scans, "");
            Environment.SetEnvironmentVariable("PRIVANOR_SCAN_FILE", scans);
            List<string> results = new List<string>();
            // Unlike the test above, one ScanAndPair is started twice here, once for each scan.
            using (ScanAndPair scanAndPair = new ScanAndPair())
            {
                scanAndPair.ScannedAddressEvent += s => { lock (results) results.Add(s); };
                foreach (string scanned in new[] { "First", "Second" })
                {
                    scanAndPair.StartScanAndPairWithPrinter();
                    File.AppendAllText(scans, scanned + "\n");
                    for (int i = 0; i < 50 && !results.Contains(scanned); i++) Thread.Sleep(100);
                }
                // The half-second pause before disposal gives a repeated or late event time to
                // arrive, so a scan handled twice would show up as an extra entry.
                Thread.Sleep(500);
            }
            Assert.Equal(new[] { "First", "Second" }, results);
        }

        [Fact]
        public void DisposingABluetoothUtilThatNeverPairedKeepsTheRadioCount()
        {
            // A BluetoothUtilImpl that never paired is disposed before the provider is touched.
            new ZebraPlatformUtil.BluetoothUtilImpl().Dispose();
            var radio = ZebraPlatformUtil.BluetoothProvider.GetInstance();
            ZebraPlatformUtil.BluetoothProvider.DisposeInstance();
            // A new object after a single DisposeInstance means that call released the instance
            // GetInstance gave, which is what the test name calls keeping the radio count. The
            // final DisposeInstance releases the second instance.
            Assert.NotSame(radio, ZebraPlatformUtil.BluetoothProvider.GetInstance());
            ZebraPlatformUtil.BluetoothProvider.DisposeInstance();
        }
    }
}
