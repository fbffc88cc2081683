using System;
using System.Drawing;
using PrivaNor.Panels.Backend;
using PrivaNor.Utility;
using Xunit;

namespace PrivaNor.Tests
{
    public class DemoTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so this reset runs before every test method.
        /// </summary>
        public DemoTests()
        {
            TestOptions.Fresh();
        }

        public void Dispose()
        {
            // Disconnecting after every test keeps one test's connection from carrying into the
            // next.
            PrinterController.getPrinterController().disconnect();
        }

        [Theory]
        [InlineData(StandIns.Zpl, "^XA^XFR:NAME.ZPL^FS\r\n^FN11^FDTuring^FS\r\n^FN12^FDAlan^FS\r\n^XZ")]
        [InlineData(StandIns.Cpcl, "T270 5 2 196 30 Alan\r\nT270 5 2 144 30 Turing\r\n")]
        public void NameBadgePrintsBothNames(string address, string expected)
        {
            StandIns.Connect(address);
            new NameBadgeBackend().printNameBadge("Alan", "Turing");
            Assert.Contains(expected, StandIns.WaitFor(address, expected));
        }

        [Theory]
        [InlineData(StandIns.Zpl, "^FN12^FDABC123^FS|^FN13^FDSpeeding^FS|^FN14^FD|^FO25,402^GFA,7200,7200,72,|^XZ")]
        [InlineData(StandIns.Cpcl, "T 5 1 75 89 Speeding|T 5 0 64 210 ABC123|T 5 0 64 290 |EG 43 104 26 804 |PRINT")]
        public void TrafficTicketPrintsPlateViolationViolatorAndSignature(string address, string parts)
        {
            StandIns.Connect(address);
            // The violator is random, so its last name is checked near the end instead of being
            // part of a fixed expected string.
            TrafficTicketScreenViolators violator = TrafficTicketPanelBackend.getRandomViolator();
            using (Bitmap signature = new Bitmap(240, 80))
            {
                using (Graphics g = Graphics.FromImage(signature))
                {
                    // A white image with one black line gives the signature some non-white pixels,
                    // which the regex below needs as a nonzero hex digit after the image header.
                    g.Clear(Color.White);
                    g.DrawLine(new Pen(Color.Black, 3), 10, 40, 200, 40);
                }
                TrafficTicketPanelBackend.printTicket(violator, "ABC123", "Speeding", signature);
            }
            // WaitFor is handed every part, and each part is then checked on its own because the
            // parts need not be adjacent.
            string captured = StandIns.WaitFor(address, parts.Split('|'));
            foreach (string part in parts.Split('|'))
                Assert.Contains(part, captured);
            Assert.Contains(violator.lastName, captured);
            Assert.Matches("(GFA,7200,7200,72,|EG 43 104 26 804 )[0-9A-F]*[1-9A-F]", captured);
        }

        [Theory]
        [InlineData(StandIns.Zpl, "^FO375,120^GFA,5000,5000,25,|^FDWrench^FS|^FDSteel Wrench, knurled adjust^FS|^XZ")]
        [InlineData(StandIns.Cpcl, "EG 25 200 160 320 |T270 5 1 287 29 Wrench|VB 128 1 30 46 34 510 Wrench|PRINT")]
        public void AssetTagPrintsTheChosenToolWithItsPicture(string address, string parts)
        {
            StandIns.Connect(address);
            AssetTagLookupScreenController controller = new AssetTagLookupScreenController();
            // Array.IndexOf maps the name's position in getNamesOfAssets onto assets, so both must
            // list items in the same order; a missing name gives -1 and the indexing throws.
            AssetItem wrench = controller.assets[Array.IndexOf(controller.getNamesOfAssets(), "Wrench")];
            controller.printAssetTag(wrench.itemName, wrench.description, wrench.iconName, wrench.iconNameRotated);
            string captured = StandIns.WaitFor(address, parts.Split('|'));
            foreach (string part in parts.Split('|'))
                Assert.Contains(part, captured);
        }

        [Theory]
        [InlineData(StandIns.Zpl, "^FDGrace^FS|^FDHopper^FS|^FDA,Grace Hopper^FS|^XZ")]
        [InlineData(StandIns.Cpcl, "TEXT 5 0 192 30 Grace|TEXT 5 0 192 65 Hopper|MA,Grace Hopper|PRINT")]
        public void PhotoIdPrintsTheNamesAndThePicture(string address, string parts)
        {
            StandIns.Connect(address);
            using (Bitmap photo = new Bitmap(60, 80))
            {
                using (Graphics g = Graphics.FromImage(photo))
                    g.Clear(Color.Black);
                PhotoIdPanelBackend.printPhotoIdLabel("Grace", "Hopper", photo);
            }
            string captured = StandIns.WaitFor(address, parts.Split('|'));
            foreach (string part in parts.Split('|'))
                Assert.Contains(part, captured);
            // An all-black photo must produce image data that starts with FFFF right after either
            // header.
            Assert.Matches("(\\^GFA,[0-9,]+|EG [0-9 ]+)FFFF", captured);
        }
    }
}
