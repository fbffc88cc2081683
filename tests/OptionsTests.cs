/*
 * Exercises PrivaNorOptions: its defaults, how it persists across a reload, the printer history
 * and last-printer record, and how options feed the network panels and language detection.
 * TestOptions.Fresh starts each test from defaults. TestOptions.Reload yields the instance a
 * restart would see, so assertions after it check what was persisted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PrivaNor.ApiAdditions;
using PrivaNor.Panels;
using PrivaNor.Utility;
using Xunit;
using ZSDK_API.Discovery;
using ZSDK_API.Printer;

namespace PrivaNor.Tests
{
    public class OptionsTests
    {
        public OptionsTests()
        {
            TestOptions.Fresh();
        }

        [Fact]
        public void DefaultsHoldWhenNoFileExists()
        {
            PrivaNorOptions options = PrivaNorOptions.GetInstance();
            Assert.Equal("\\My Documents\\labels", options.LabelsDirectory);
            Assert.Equal("6101", options.PrintingPort);
            Assert.False(options.UsePrintingPort);
            Assert.Equal("", options.IpSearchRange);
            Assert.True(options.SavePrinterHistory);
            Assert.Equal(PrivaNorOptions.RetrieveLabelsLocation.Both, options.RetrieveLabelsFrom);
            Assert.Equal(PrivaNorOptions.PrinterLanguageDetection.Auto, options.DetectPrinterLanguage);
            Assert.False(options.ConnectOnStartup);
            Assert.Empty(options.GetAllKnownPrinters());
            Assert.Null(options.LastConnectedPrinter.GetLastConnectedPrinter());
        }

        [Fact]
        public void EverySettingSurvivesSaveAndRestart()
        {
            PrivaNorOptions options = PrivaNorOptions.GetInstance();
            options.LabelsDirectory = "/tmp/labels";
            options.PrintingPort = "9100";
            options.UsePrintingPort = true;
            options.IpSearchRange = "127.0.0.*";
            options.SavePrinterHistory = false;
            options.RetrieveLabelsFrom = PrivaNorOptions.RetrieveLabelsLocation.Printer;
            options.DetectPrinterLanguage = PrivaNorOptions.PrinterLanguageDetection.CPCL;
            options.ConnectOnStartup = true;
            // Save is called explicitly, and the reload below checks that each property was
            // written.
            PrivaNorOptions.Save();

            PrivaNorOptions restarted = TestOptions.Reload();
            Assert.Equal("/tmp/labels", restarted.LabelsDirectory);
            Assert.Equal("9100", restarted.PrintingPort);
            Assert.True(restarted.UsePrintingPort);
            Assert.Equal("127.0.0.*", restarted.IpSearchRange);
            Assert.False(restarted.SavePrinterHistory);
            Assert.Equal(PrivaNorOptions.RetrieveLabelsLocation.Printer, restarted.RetrieveLabelsFrom);
            Assert.Equal(PrivaNorOptions.PrinterLanguageDetection.CPCL, restarted.DetectPrinterLanguage);
            Assert.True(restarted.ConnectOnStartup);
        }

        [Fact]
        public void HistoryKeepsEachPrinterOnceOfEveryTypeAndClears()
        {
            PrivaNorOptions options = PrivaNorOptions.GetInstance();
            DiscoveredPrinter[] printers =
            {
                new DiscoveredPrinterBluetooth("AC:3F:A4:00:00:01", "Test ZPL"),
                new DiscoveredPrinterNetwork("127.0.0.12", 9100),
                new DiscoveredPrinterSerial("/dev/ttyUSB9", 9600, 8, "None", "1", "Xon/Xoff"),
                new DiscoveredPrinterUsb("/dev/usb/lp9")
            };
            // Every printer is added twice, and the duplicate must not show up in the history.
            foreach (DiscoveredPrinter printer in printers)
            {
                options.AddKnownPrinter(printer);
                options.AddKnownPrinter(printer);
            }
            options.AddKnownPrinter(new DiscoveredPrinterNetwork("127.0.0.12", 6101));

            // No Save call comes before this reload, so AddKnownPrinter is expected to persist the
            // history by itself.
            PrivaNorOptions restarted = TestOptions.Reload();
            // Display names show a Bluetooth printer as its address plus its friendly name in
            // brackets, and a network printer by its address alone, without the port.
            Assert.Equal(new[] { "AC:3F:A4:00:00:01 (Test ZPL)", "127.0.0.12", "127.0.0.12", "/dev/ttyUSB9", "/dev/usb/lp9" },
                restarted.GetAllKnownPrinters().ConvertAll(PrinterDisplayNames.GetPrinterDisplayName));

            restarted.ClearKnownPrinters();
            // Clearing is saved explicitly before the final reload.
            PrivaNorOptions.Save();
            Assert.Empty(TestOptions.Reload().GetAllKnownPrinters());
        }

        [Fact]
        public void HistoryOffStillRemembersTheLastPrinter()
        {
            PrivaNorOptions options = PrivaNorOptions.GetInstance();
            // With history off, nothing goes into the list, yet the serial printer and its
            // settings are still kept as the last connected printer.
            options.SavePrinterHistory = false;
            options.AddKnownPrinter(new DiscoveredPrinterSerial("/dev/ttyUSB9", 19200, 8, "Even", "2", "None"));

            PrivaNorOptions restarted = TestOptions.Reload();
            Assert.Empty(restarted.GetAllKnownPrinters());
            DiscoveredPrinterSerial last = Assert.IsType<DiscoveredPrinterSerial>(restarted.LastConnectedPrinter.GetLastConnectedPrinter());
            Assert.Equal("/dev/ttyUSB9", last.Address);
            Assert.Equal(19200, last.BaudRate);
            Assert.Equal("Even", last.Parity);

            // Adding another printer replaces the last-connected record, here with a USB printer.
            restarted.AddKnownPrinter(new DiscoveredPrinterUsb("/dev/usb/lp9"));
            Assert.Equal("/dev/usb/lp9", Assert.IsType<DiscoveredPrinterUsb>(TestOptions.Reload().LastConnectedPrinter.GetLastConnectedPrinter()).Address);
            // Only the concrete printer kinds are accepted; a base DiscoveredPrinter is rejected
            // with ArgumentException.
            Assert.Throws<ArgumentException>(() => PrivaNorOptions.GetInstance().AddKnownPrinter(new DiscoveredPrinter("x")));
        }

        [Fact]
        public void ThePrintingPortAndTheSearchRangePrefillTheNetworkPanels()
        {
            PrivaNorOptions options = PrivaNorOptions.GetInstance();
            options.UsePrintingPort = true;
            options.PrintingPort = "6101";
            options.IpSearchRange = "127.0.0.*";
            // The recursive lambda must be declared before it is assigned so its body can call
            // itself. It collects TextBox texts at any depth and does not descend into the text
            // boxes themselves.
            Func<Control, List<string>> texts = null;
            texts = c => c.Controls.Cast<Control>().SelectMany(child => child is TextBox ? new List<string> { child.Text } : texts(child)).ToList();
            // Each panel is built and disposed inside one Ui.Get call, and only its texts leave
            // that call.
            Func<Func<Control>, List<string>> textsOfNew = create => Ui.Get(() => { using (Control panel = create()) return texts(panel); });

            Assert.Contains("6101", textsOfNew(() => new ManualNetworkConnectPanel()));
            Assert.Contains("127.0.0.*", textsOfNew(() => new DiscoverNetworkPrinters()));
            options.UsePrintingPort = false;
            // With UsePrintingPort off, the stored port no longer prefills the manual connect
            // panel.
            Assert.DoesNotContain("6101", textsOfNew(() => new ManualNetworkConnectPanel()));
        }

        [Theory]
        [InlineData(PrivaNorOptions.PrinterLanguageDetection.ZPL, StandIns.Cpcl, PrinterLanguage.ZPL)]
        [InlineData(PrivaNorOptions.PrinterLanguageDetection.CPCL, StandIns.Zpl, PrinterLanguage.CPCL)]
        public void AForcedLanguageSkipsDetection(PrivaNorOptions.PrinterLanguageDetection forced, string address, PrinterLanguage expected)
        {
            PrivaNorOptions.GetInstance().DetectPrinterLanguage = forced;
            PrinterController controller = StandIns.Connect(address);
            Assert.Equal(expected, controller.getLanguage());
            // No device.languages query in the traffic shows that detection was skipped.
            Assert.DoesNotContain("device.languages", StandIns.Capture(address));
            controller.disconnect();
        }
    }
}
