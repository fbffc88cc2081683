using System;
using System.Drawing;
using System.Linq;
using PrivaNor.Panels.Backend;
using PrivaNor.Utility;
using Xunit;

namespace PrivaNor.Tests
{
    public class ManageTests : IDisposable
    {
        public ManageTests()
        {
            TestOptions.Fresh();
        }

        public void Dispose()
        {
            PrinterController.getPrinterController().disconnect();
        }

        [Theory]
        [InlineData(StandIns.Zpl, "~WC|~JR|^XA^JUF^XZ|~JC")]
        [InlineData(StandIns.Cpcl, "\"device.printconfig\"|\"device.reset\"|\"device.restore_defaults\" \"all\"|\"media.calibrate\"")]
        public void EachToolSendsItsCommandInThePrintersLanguage(string address, string commands)
        {
            StandIns.Connect(address);
            ManagePanelBackend backend = new ManagePanelBackend();
            // executeWithWaitCursor returns a thread, and joining each one before starting the
            // next keeps the four commands in a known order on the wire.
            ManagePanelBackend.executeWithWaitCursor(backend.printConfigLabel).Join();
            ManagePanelBackend.executeWithWaitCursor(backend.resetPrinter).Join();
            ManagePanelBackend.executeWithWaitCursor(backend.defaultPrinter).Join();
            ManagePanelBackend.executeWithWaitCursor(backend.calibrateMedia).Join();

            string[] expected = commands.Split('|');
            string captured = StandIns.WaitFor(address, expected);
            // Each entry is the command's first index in the capture. A -1 flags a missing
            // command, and the array equalling its sorted copy proves call order: positions 0, 5,
            // 9, 20 pass, but 0, 9, 5, 20 fail.
            int[] positions = expected.Select(c => captured.IndexOf(c)).ToArray();
            Assert.DoesNotContain(-1, positions);
            Assert.Equal(positions.OrderBy(p => p), positions);
        }

        [Fact]
        public void SendCommandsDeliversTheTypedText()
        {
            StandIns.Connect(StandIns.Cpcl);
            PrinterController.getPrinterController().sendCommand("! U1 setvar \"device.languages\" \"zpl\"");
            // The expected text shows that sendCommand appends CRLF to the typed command.
            Assert.Contains("! U1 setvar \"device.languages\" \"zpl\"\r\n", StandIns.WaitFor(StandIns.Cpcl, "setvar"));
        }

        [Fact]
        public void StatusOfAReadyPrinterSaysReady()
        {
            StandIns.Connect(StandIns.Zpl);
            StatusGuiItem item = Assert.Single(new PrinterStatusPanelBackend().getNewStatus());
            Assert.Equal("Printer is ready to print", item.myMsg);
            Assert.Equal(Color.LimeGreen, item.myColor);
        }

        [Fact]
        public void StatusOfAFaultyPrinterListsItsFaultsInOrderAndColour()
        {
            StandIns.Connect(StandIns.Faulty);
            // Each status item is rendered as its message plus its colour name, so the text, the
            // colour and the order of every fault are compared at once.
            Assert.Equal(new[] { "The paper is out Red", "The head is cold Yellow" },
                new PrinterStatusPanelBackend().getNewStatus().Select(i => i.myMsg + " " + i.myColor.Name));
        }

        [Fact]
        public void StatusWithoutAConnectionIsAnError()
        {
            PrinterController.getPrinterController().disconnect();
            StatusGuiItem item = Assert.Single(new PrinterStatusPanelBackend().getNewStatus());
            Assert.Equal("Error retrieving printer status", item.myMsg);
        }

        [Fact]
        public void ToolsWithoutAConnectionThrowTheConnectionError()
        {
            PrinterController.getPrinterController().disconnect();
            // The status panel reports a message when there is no connection, but the tools let
            // the connection exception escape.
            Assert.Throws<ZSDK_API.ApiException.ZebraPrinterConnectionException>(() => new ManagePanelBackend().resetPrinter());
        }
    }
}
