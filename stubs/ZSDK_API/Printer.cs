// Replacement for the printer SDK's printer classes (ZSDK_API.Printer, ZSDK_API.Sgd); see
// stubs/ZSDK_API. The commands are ZPL and CPCL as their public manuals give them, and SGD
// ("! U1 getvar" / "! U1 do") for what both languages share.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using System.Text.RegularExpressions;
using ZSDK_API.ApiException;
using ZSDK_API.Comm;
using ZSDK_API.Sgd;

namespace ZSDK_API.Sgd
{
    public static class SGD
    {
        /// <summary>Asks the printer for a setting; the answer is the value in double quotes.</summary>
        public static string GET(string setting, ZebraPrinterConnection connection)
        {
            byte[] answer = connection.SendAndWaitForResponse(
                Encoding.UTF8.GetBytes("! U1 getvar \"" + setting + "\"\r\n"), 5000, 500, isQuotedValue);
            Match value = Regex.Match(Encoding.UTF8.GetString(answer), "\"([^\"]*)\"");
            if (!value.Success)
                throw new ZebraPrinterConnectionException("No answer from printer for " + setting);
            return value.Groups[1].Value;
        }

        private static bool isQuotedValue(byte[] answer)
        {
            int quotes = 0;
            foreach (byte b in answer)
                if (b == '"')
                    quotes++;
            return quotes >= 2;
        }

        /// <summary>Runs a printer action and returns what the printer answers, up to a pause.</summary>
        public static byte[] DO(string setting, string value, ZebraPrinterConnection connection)
        {
            return connection.SendAndWaitForResponse(
                Encoding.UTF8.GetBytes("! U1 do \"" + setting + "\" \"" + value + "\"\r\n"), 5000, 500, answer => false);
        }
    }
}

namespace ZSDK_API.Printer
{
    public enum PrinterLanguage
    {
        ZPL,
        CPCL
    }

    public static class ZebraPrinterFactory
    {
        /// <summary>Asks the printer its language: "device.languages" names zpl for a ZPL printer.</summary>
        public static ZebraPrinter GetInstance(ZebraPrinterConnection connection)
        {
            string languages = SGD.GET("device.languages", connection);
            return GetInstance(languages.ToLower().Contains("zpl") ? PrinterLanguage.ZPL : PrinterLanguage.CPCL, connection);
        }

        public static ZebraPrinter GetInstance(PrinterLanguage language, ZebraPrinterConnection connection)
        {
            return new ZebraPrinter(language, connection);
        }
    }

    public class ZebraPrinter
    {
        private readonly PrinterLanguage language;
        private readonly ZebraPrinterConnection connection;

        public ZebraPrinter(PrinterLanguage language, ZebraPrinterConnection connection)
        {
            this.language = language;
            this.connection = connection;
        }

        public PrinterLanguage GetPrinterControlLanguage()
        {
            return language;
        }

        /// <summary>Parsed from the answer to ZPL's host status query ~HS.</summary>
        public PrinterStatus GetCurrentStatus()
        {
            byte[] answer = connection.SendAndWaitForResponse(Encoding.ASCII.GetBytes("~HS\r\n"), 5000, 500,
                a => Encoding.ASCII.GetString(a).Split('\x03').Length > 3);
            return PrinterStatus.Parse(Encoding.ASCII.GetString(answer));
        }

        public FormatUtil GetFormatUtil()
        {
            return new FormatUtil(language, connection);
        }

        public FileUtil GetFileUtil()
        {
            return new FileUtil(connection);
        }

        public ToolsUtil GetToolsUtil()
        {
            return new ToolsUtil(language, connection);
        }

        public GraphicsUtil GetGraphicsUtil()
        {
            return new GraphicsUtil(language, connection);
        }
    }

    public class PrinterStatus
    {
        public bool IsReadyToPrint { get; private set; }
        public bool IsPaused { get; private set; }
        public bool IsHeadOpen { get; private set; }
        public bool IsHeadTooHot { get; private set; }
        public bool IsHeadCold { get; private set; }
        public bool IsPaperOut { get; private set; }
        public bool IsRibbonOut { get; private set; }
        public bool IsReceiveBufferFull { get; private set; }

        /// <summary>
        /// The ~HS answer is three STX..ETX strings of comma-separated fields. String 1: paper
        /// out (field 1), pause (2), buffer full (5), under temperature (10), over temperature
        /// (11). String 2: head up (2), ribbon out (3).
        /// </summary>
        public static PrinterStatus Parse(string answer)
        {
            MatchCollection strings = Regex.Matches(answer, "\x02([^\x03]*)\x03");
            if (strings.Count < 2)
                throw new ZebraPrinterConnectionException("Malformed printer status");
            string[] first = strings[0].Groups[1].Value.Split(',');
            string[] second = strings[1].Groups[1].Value.Split(',');
            if (first.Length < 12 || second.Length < 4)
                throw new ZebraPrinterConnectionException("Malformed printer status");
            PrinterStatus status = new PrinterStatus
            {
                IsPaperOut = first[1].Trim() == "1",
                IsPaused = first[2].Trim() == "1",
                IsReceiveBufferFull = first[5].Trim() == "1",
                IsHeadCold = first[10].Trim() == "1",
                IsHeadTooHot = first[11].Trim() == "1",
                IsHeadOpen = second[2].Trim() == "1",
                IsRibbonOut = second[3].Trim() == "1"
            };
            status.IsReadyToPrint = !(status.IsPaperOut || status.IsPaused || status.IsReceiveBufferFull
                || status.IsHeadTooHot || status.IsHeadOpen || status.IsRibbonOut);
            return status;
        }
    }

    /// <summary>What the printer's utilities share: its language and its connection.</summary>
    public abstract class PrinterUtil
    {
        protected readonly PrinterLanguage language;
        protected readonly ZebraPrinterConnection connection;

        protected PrinterUtil(PrinterLanguage language, ZebraPrinterConnection connection)
        {
            this.language = language;
            this.connection = connection;
        }
    }

    public class FieldDescriptionData
    {
        public int FieldNumber { get; private set; }
        public string FieldName { get; private set; }

        public FieldDescriptionData(int fieldNumber, string fieldName)
        {
            FieldNumber = fieldNumber;
            FieldName = fieldName;
        }
    }

    public class FormatUtil : PrinterUtil
    {
        public FormatUtil(PrinterLanguage language, ZebraPrinterConnection connection) : base(language, connection) { }

        /// <summary>
        /// ZPL: each ^FNn once, named by its quoted prompt if it has one. CPCL: each \\ placeholder,
        /// numbered from 1, unnamed.
        /// </summary>
        public FieldDescriptionData[] GetVariableFields(string formatContents)
        {
            List<FieldDescriptionData> fields = new List<FieldDescriptionData>();
            if (language == PrinterLanguage.ZPL)
            {
                HashSet<int> seen = new HashSet<int>();
                foreach (Match m in Regex.Matches(formatContents, "\\^FN(\\d+)(?:\"([^\"]*)\")?"))
                {
                    int number = int.Parse(m.Groups[1].Value);
                    if (seen.Add(number))
                        fields.Add(new FieldDescriptionData(number, m.Groups[2].Success ? m.Groups[2].Value : null));
                }
            }
            else
            {
                int count = Regex.Matches(formatContents, Regex.Escape("\\\\")).Count;
                for (int i = 1; i <= count; i++)
                    fields.Add(new FieldDescriptionData(i, null));
            }
            return fields.ToArray();
        }

        /// <summary>The stored file's contents, as the printer returns them for "file.type".</summary>
        public byte[] RetrieveFormatFromPrinter(string formatName)
        {
            return SGD.DO("file.type", formatName, connection);
        }

        /// <summary>
        /// ZPL recalls the format with ^XF and fills each ^FN; CPCL recalls it with "! UF" followed
        /// by the values in field order.
        /// </summary>
        public void PrintStoredFormat(string formatName, Dictionary<int, string> vars, string encoding)
        {
            StringBuilder command = new StringBuilder();
            List<int> keys = new List<int>(vars.Keys);
            keys.Sort();
            if (language == PrinterLanguage.ZPL)
            {
                command.Append("^XA^XF").Append(formatName).Append("^FS\r\n");
                foreach (int key in keys)
                    command.Append("^FN").Append(key).Append("^FD").Append(vars[key]).Append("^FS\r\n");
                command.Append("^XZ\r\n");
            }
            else
            {
                command.Append("! UF ").Append(formatName).Append("\r\n");
                foreach (int key in keys)
                    command.Append(vars[key]).Append("\r\n");
            }
            connection.Write(Encoding.GetEncoding(encoding).GetBytes(command.ToString()));
        }
    }

    public class FileUtil
    {
        private readonly ZebraPrinterConnection connection;

        public FileUtil(ZebraPrinterConnection connection)
        {
            this.connection = connection;
        }

        /// <summary>
        /// The stored files whose extension is one of those given; "file.dir" lists one file a line,
        /// its name first.
        /// </summary>
        public string[] RetrieveFileNames(string[] extensions)
        {
            List<string> names = new List<string>();
            foreach (string line in SGD.GET("file.dir", connection).Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                string name = line.Trim().Split(' ')[0];
                string extension = name.Substring(name.LastIndexOf('.') + 1);
                if (Array.Exists(extensions, e => e.Equals(extension, StringComparison.OrdinalIgnoreCase)))
                    names.Add(name);
            }
            return names.ToArray();
        }
    }

    public class ToolsUtil : PrinterUtil
    {
        public ToolsUtil(PrinterLanguage language, ZebraPrinterConnection connection) : base(language, connection) { }

        public void PrintConfigurationLabel()
        {
            send("~WC\r\n", "! U1 do \"device.printconfig\" \"\"\r\n");
        }

        public void Reset()
        {
            send("~JR\r\n", "! U1 do \"device.reset\" \"\"\r\n");
        }

        public void RestoreDefaults()
        {
            send("^XA^JUF^XZ\r\n", "! U1 do \"device.restore_defaults\" \"all\"\r\n");
        }

        public void Calibrate()
        {
            send("~JC\r\n", "! U1 do \"media.calibrate\" \"\"\r\n");
        }

        private void send(string zpl, string cpcl)
        {
            connection.Write(Encoding.ASCII.GetBytes(language == PrinterLanguage.ZPL ? zpl : cpcl));
        }
    }

    public class GraphicsUtil : PrinterUtil
    {
        public GraphicsUtil(PrinterLanguage language, ZebraPrinterConnection connection) : base(language, connection) { }

        public void PrintImage(string imageFilePath, int x, int y, int width, int height, bool insideFormat)
        {
            using (Bitmap image = new Bitmap(imageFilePath))
                PrintImage(image, x, y, width, height, insideFormat);
        }

        /// <summary>
        /// Scales the image to width x height (a size of 0 or less keeps the image's own), makes
        /// it one bit deep (dark pixels print) and sends it at x,y: ZPL as ^GFA, CPCL as EG. Outside
        /// a format it is wrapped in a label of its own.
        /// </summary>
        public void PrintImage(Bitmap image, int x, int y, int width, int height, bool insideFormat)
        {
            int w = width > 0 ? width : image.Width;
            int h = height > 0 ? height : image.Height;
            int bytesPerRow = (w + 7) / 8;
            StringBuilder hex = new StringBuilder();
            using (Bitmap scaled = new Bitmap(w, h))
            {
                using (Graphics g = Graphics.FromImage(scaled))
                {
                    g.Clear(Color.White);
                    g.InterpolationMode = InterpolationMode.HighQualityBicubic;
                    g.DrawImage(image, 0, 0, w, h);
                }
                for (int row = 0; row < h; row++)
                {
                    for (int b = 0; b < bytesPerRow; b++)
                    {
                        int bits = 0;
                        for (int bit = 0; bit < 8; bit++)
                        {
                            int col = b * 8 + bit;
                            if (col < w && scaled.GetPixel(col, row).GetBrightness() < 0.5f)
                                bits |= 0x80 >> bit;
                        }
                        hex.Append(bits.ToString("X2"));
                    }
                }
            }
            string command;
            if (language == PrinterLanguage.ZPL)
            {
                int total = bytesPerRow * h;
                command = "^FO" + x + "," + y + "^GFA," + total + "," + total + "," + bytesPerRow + "," + hex + "^FS\r\n";
                if (!insideFormat)
                    command = "^XA\r\n" + command + "^XZ\r\n";
            }
            else
            {
                command = "EG " + bytesPerRow + " " + h + " " + x + " " + y + " " + hex + "\r\n";
                if (!insideFormat)
                    command = "! 0 200 200 " + (y + h) + " 1\r\n" + command + "PRINT\r\n";
            }
            connection.Write(Encoding.ASCII.GetBytes(command));
        }
    }
}
