using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using PrivaNor.Panels;
using PrivaNor.Panels.Backend;
using PrivaNor.Utility;
using Xunit;

namespace PrivaNor.Tests
{
    public class PrintTests : System.IDisposable
    {
        private readonly PrintStoredFormatPanelBackend backend = new PrintStoredFormatPanelBackend();

        public PrintTests()
        {
            TestOptions.Fresh();
        }

        public void Dispose()
        {
            PrinterController.getPrinterController().disconnect();
        }

        /// <summary>
        /// Numbers the texts from 1 in order; for example, values("Bob", "Main St") gives {1: Bob,
        /// 2: Main St}.
        /// </summary>
        private static Dictionary<int, string> values(params string[] texts)
        {
            Dictionary<int, string> vars = new Dictionary<int, string>();
            for (int i = 0; i < texts.Length; i++)
                vars.Add(i + 1, texts[i]);
            return vars;
        }

        private static FormatDescription format(string name, FORMAT_SOURCE source, string contents)
        {
            // A null contents stays null, as for formats kept on the printer; any other text is
            // stored as UTF-8 bytes.
            return new FormatDescription(name, source, null) { formatContents = contents == null ? null : Encoding.UTF8.GetBytes(contents) };
        }

        [Theory]
        [InlineData(StandIns.Zpl, "E:ADDRESS.ZPL", "^XA^XFE:ADDRESS.ZPL^FS\r\n^FN1^FDBob^FS\r\n^FN2^FDMain St^FS\r\n^XZ")]
        [InlineData(StandIns.Cpcl, "ADDRESS.FMT", "! UF ADDRESS.FMT\r\nBob\r\nMain St\r\n")]
        public void AFormatOnThePrinterIsRecalledWithItsValuesQuantityTimes(string address, string name, string expected)
        {
            StandIns.Connect(address);
            backend.printFormat(format(name, FORMAT_SOURCE.PRINTER, null), values("Bob", "Main St"), 2);
            // The second wait string is one copy, then CRLF, then the start of another, so waiting
            // ends only once the second copy has begun. Count then confirms exactly two copies for
            // quantity 2.
            Assert.Equal(2, StandIns.Count(StandIns.WaitFor(address, expected, expected + "\r\n" + expected.Substring(0, 4)), expected));
        }

        [Theory]
        [InlineData(StandIns.Zpl, "^XA^DFE:SHIP.ZPL^FS^FO10,10^FN1\"To\"^FS^XZ", "^XA^XFE:SHIP.ZPL^FS\r\n^FN1^FDAnn^FS")]
        [InlineData(StandIns.Cpcl, "! DF SHIP.FMT\r\n! 0 200 200 100 1\r\nT 4 0 10 10 \\\\\r\nPRINT\r\n", "! UF SHIP.FMT\r\nAnn\r\n")]
        public void AFileWithADownloadCommandIsStoredThenRecalled(string address, string contents, string expected)
        {
            StandIns.Connect(address);
            backend.printFormat(format("ship", FORMAT_SOURCE.PHONE, contents), values("Ann"), 1);
            string captured = StandIns.WaitFor(address, expected);
            // The stored format's text must appear before the recall that uses it.
            Assert.True(captured.IndexOf(contents) < captured.IndexOf(expected), captured);
            // The printer then lists the format, proving it was stored and not only printed.
            Assert.Contains(PrinterController.getPrinterController().getListOfPrinterFormatNames(), n => n.Contains("SHIP."));
        }

        [Theory]
        [InlineData(StandIns.Zpl, "^FN12^FDAda^FS\r\n^FN11^FDLovelace^FS\r\n^XZ")]
        [InlineData(StandIns.Cpcl, "T 4 0 26 190 Ada\r\nT 4 0 26 250 Lovelace\r\n")]
        public void ABuiltInFormatIsMergedWithItsValuesAndSentQuantityTimes(string address, string expected)
        {
            StandIns.Connect(address);
            FormatDescription name = new FormatDescription("NAME", FORMAT_SOURCE.CANNED, null);
            // The built-in text depends on the connected language, so it is filled after
            // connecting.
            StoredFormatUtils.fillFormatContents(name);
            var fields = StoredFormatUtils.extractVariablesFromContent(name.formatContents);
            Dictionary<int, string> vars = new Dictionary<int, string>();
            foreach (var field in fields)
                vars.Add(field.FieldNumber, field.FieldNumber == fields[0].FieldNumber ? "Ada" : "Lovelace");

            backend.printFormat(name, vars, 2);
            // Built-in copies follow each other with no CRLF between them, unlike the recalled
            // formats above.
            Assert.Equal(2, StandIns.Count(StandIns.WaitFor(address, expected, expected + expected.Substring(0, 4)), expected));
        }

        [Theory]
        [InlineData(StandIns.Zpl, "^XA^FO10,10^FDCafé^FS^XZ", "^XA^FO10,10^FDCafé^FS^FN1^FDZoë^FS\r\n^XZ\r\n")]
        [InlineData(StandIns.Cpcl, "! 0 200 200 100 1\r\nT 4 0 10 10 Café \\\\\r\nPRINT\r\n", "! 0 200 200 100 1\r\nT 4 0 10 10 Café Zoë\r\nPRINT\r\n\r\n")]
        public void ABuiltInFormatWithAccentsIsMergedWhole(string address, string contents, string expected)
        {
            StandIns.Connect(address);
            backend.printFormat(format("accents", FORMAT_SOURCE.CANNED, contents), values("Zoë"), 1);
            // The merged text goes out as UTF-8 bytes, and reading those bytes as Latin-1 turns é
            // into two characters. The expected string is converted the same way so it matches the
            // capture.
            string sent = Encoding.GetEncoding("ISO-8859-1").GetString(Encoding.UTF8.GetBytes(expected));
            PrinterController.getPrinterController().sendCommand("~END");
            // Requiring the merged text right before the ~END sentinel proves that the whole merge
            // was sent, accents and trailing CRLF included, and that nothing followed it.
            Assert.Contains(sent + "~END", StandIns.WaitFor(address, "~END"));
        }

        [Fact]
        public void BuiltInZplFieldsCarryTheirPromptsAndCpclFieldsTheirOrder()
        {
            StandIns.Connect(StandIns.Zpl);
            FormatDescription ticket = new FormatDescription("TICKET", FORMAT_SOURCE.CANNED, null);
            StoredFormatUtils.fillFormatContents(ticket);
            // ZPL fields carry their own numbers and prompt names, listed from 16 down to 11.
            Assert.Equal(new[] { "16 Address", "15 Last Name", "14 First Name", "13 Citation", "12 Plate", "11 Priors" },
                StoredFormatUtils.extractVariablesFromContent(ticket.formatContents).Select(f => f.FieldNumber + " " + f.FieldName));

            StandIns.Connect(StandIns.Cpcl);
            // Refilling after switching to CPCL yields fields numbered 1 to 6 in sequence.
            StoredFormatUtils.fillFormatContents(ticket);
            Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, StoredFormatUtils.extractVariablesFromContent(ticket.formatContents).Select(f => f.FieldNumber));
        }

        [Theory]
        [InlineData(StandIns.Zpl, "^XA^FO10,10^FDPlain^FS^XZ")]
        [InlineData(StandIns.Cpcl, "! 0 200 200 100 1\r\nT 4 0 10 10 Plain\r\nPRINT")]
        public void AFileWithoutADownloadCommandIsSentOnceAsItIs(string address, string contents)
        {
            StandIns.Connect(address);
            // Without a download command the file is sent as it is: once despite quantity 3, and
            // without the value.
            backend.printFormat(format("plain", FORMAT_SOURCE.PHONE, contents), values("ignored"), 3);
            string captured = StandIns.WaitFor(address, contents);
            Assert.Equal(1, StandIns.Count(captured, contents));
            Assert.DoesNotContain("ignored", captured);
        }

        [Fact]
        public void ZplMergeWithoutAnEndOfFormatSendsNothing()
        {
            StandIns.Connect(StandIns.Zpl);
            // The content lacks ^XZ, so the merge finds no end of format and the value must not
            // reach the printer.
            backend.printFormat(format("broken", FORMAT_SOURCE.CANNED, "^XA^FN1\"x\"^FS"), values("lost"), 1);
            PrinterController.getPrinterController().sendCommand("~END");
            Assert.DoesNotContain("lost", StandIns.WaitFor(StandIns.Zpl, "~END"));
        }

        [Fact]
        public void FormatNamesComeFromTheDownloadCommands()
        {
            Assert.Equal("E:LABEL.ZPL", backend.retrieveFormatNameFromZplContent("^XA^DFE:LABEL.ZPL^FS^XZ"));
            Assert.Equal("", backend.retrieveFormatNameFromZplContent("^XA^FDx^FS^XZ"));
            // CPCL names come from the ! DF line whether it ends in CRLF, LF or the end of the
            // text, or from the line after 0000 in the CISDFCRC16 form. With no download command
            // the result is empty.
            Assert.Equal("SHIP.FMT", backend.retrieveFormatNameFromCpclContent("! DF SHIP.FMT\r\n! 0 200 200 10 1\r\n"));
            Assert.Equal("SHIP.FMT", backend.retrieveFormatNameFromCpclContent("! DF SHIP.FMT\n! 0 200 200 10 1\n"));
            Assert.Equal("SHIP.FMT", backend.retrieveFormatNameFromCpclContent("! DF SHIP.FMT"));
            Assert.Equal("B.FMT", backend.retrieveFormatNameFromCpclContent("! CISDFCRC16\r\n0000\r\nB.FMT\r\n0010\r\n"));
            Assert.Equal("", backend.retrieveFormatNameFromCpclContent("! 0 200 200 10 1\r\nPRINT\r\n"));
        }

        [Theory]
        [InlineData(PrivaNorOptions.RetrieveLabelsLocation.Both, "4x6,NAME,TEST,TICKET,mine.zpl,E:ADDRESS.ZPL")]
        [InlineData(PrivaNorOptions.RetrieveLabelsLocation.Phone, "4x6,NAME,TEST,TICKET,mine.zpl")]
        [InlineData(PrivaNorOptions.RetrieveLabelsLocation.Printer, "E:ADDRESS.ZPL")]
        public void TheFormatListTakesTheSourcesTheOptionNames(PrivaNorOptions.RetrieveLabelsLocation from, string expected)
        {
            string labels = Path.Combine(StandIns.Folder, "labels");
            Directory.CreateDirectory(labels);
            File.WriteAllText(Path.Combine(labels, "mine.zpl"), "^XA^XZ");
            PrivaNorOptions.GetInstance().LabelsDirectory = labels;
            PrivaNorOptions.GetInstance().RetrieveLabelsFrom = from;
            StandIns.Connect(StandIns.Zpl);

            List<FormatDescription> formats = new PrintPanelBackend().GetAvailableFormatsList();
            // SHIP formats stored by other tests and names starting with R: are filtered out. The
            // phone's built-ins come first, then the labels folder file, then the printer's
            // formats.
            Assert.Equal(expected, string.Join(",", formats.Select(f => f.formatName).Where(n => !n.Contains("SHIP") && !n.StartsWith("R:"))));
        }

        [Fact]
        public void AQuantityBeyondTheIntegerRangeIsAskedForAgain()
        {
            StandIns.Connect(StandIns.Zpl);
            string shown = null;
            MainForm form = Ui.Form;
            // A dialog from the panel would block the Ui.Get call below, so a background thread
            // checks every 100 ms, for about 5 seconds at most, records the title of any other
            // open form and closes it.
            new Thread(() =>
            {
                for (int i = 0; i < 50 && shown == null; i++)
                {
                    Thread.Sleep(100);
                    form.BeginInvoke(new MethodInvoker(() =>
                    {
                        foreach (Form open in Application.OpenForms.Cast<Form>().Where(f => f != form).ToArray())
                        {
                            shown = open.Text;
                            open.Close();
                        }
                    }));
                }
            }) { IsBackground = true }.Start();
            Ui.Get(() =>
            {
                using (PrintStoredFormatPanel panel = new PrintStoredFormatPanel(new FormatDescription("NAME", FORMAT_SOURCE.CANNED, null)))
                {
                    // The last TextBox among the panel's grandchildren receives a quantity above
                    // int.MaxValue (2147483647).
                    panel.Controls.Cast<Control>().SelectMany(c => c.Controls.Cast<Control>()).OfType<TextBox>().Last().Text = "99999999999";
                    panel.rightMenuClick();
                }
                return 0;
            });
            Assert.Equal("Error:", shown);
        }

        [Fact]
        public void WithoutAConnectionTheListCannotBeMade()
        {
            PrinterController.getPrinterController().disconnect();
            // Any exception type is accepted, because only the failure itself matters.
            Assert.ThrowsAny<System.Exception>(() => new PrintPanelBackend().GetAvailableFormatsList());
        }
    }
}
