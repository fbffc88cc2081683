// Stand-in for a label printer (a device). It listens on TCP at the address and port it is
// given, writes every byte it receives to the capture file, answers SGD queries ("! U1 getvar"),
// the host status query ~HS, the stored-file list ("file.dir") and a stored file's contents
// ("! U1 do "file.type""), keeps the formats it is sent to store (ZPL ^DF, CPCL ! DF), and
// answers discovery datagrams on UDP port 4201, unicast to its address or broadcast.
//
// PrinterStandIn --address 127.0.0.2 --port 9100 --language ZPL|CPCL --capture FILE
//   [--name "bluetooth name"] [--width DOTS] [--status ready|paused,head_open,head_too_hot,
//   paper_out,ribbon_out,buffer_full,head_cold] [--formats FOLDER of files to store at start]
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace PrinterStandIn
{
    public static class Program
    {
        private static readonly Encoding Latin1 = Encoding.GetEncoding("ISO-8859-1");
        private static readonly Dictionary<string, string> options = new Dictionary<string, string>
        {
            { "address", "127.0.0.2" }, { "port", "9100" }, { "language", "ZPL" }, { "capture", "capture.bin" },
            { "name", "PrinterStandIn" }, { "width", "576" }, { "status", "ready" }, { "formats", "" }
        };
        private static readonly Dictionary<string, string> storedFiles = new Dictionary<string, string>();
        private static readonly object captureLock = new object();

        public static void Main(string[] args)
        {
            for (int i = 0; i + 1 < args.Length; i += 2)
                options[args[i].TrimStart('-')] = args[i + 1];
            if (options["formats"] != "" && Directory.Exists(options["formats"]))
                foreach (string file in Directory.GetFiles(options["formats"]))
                    handle(File.ReadAllText(file, Latin1), Stream.Null);

            IPAddress address = IPAddress.Parse(options["address"]);
            int port = int.Parse(options["port"]);
            startDiscoveryResponder(new IPEndPoint(address, 4201), address, port);
            startDiscoveryResponder(new IPEndPoint(IPAddress.Any, 4201), address, port);

            TcpListener listener = new TcpListener(address, port);
            listener.Start();
            Console.WriteLine("Printer stand-in ({0}) on {1}:{2}, capture {3}", options["language"], address, port, options["capture"]);
            while (true)
            {
                TcpClient client = listener.AcceptTcpClient();
                new Thread(() => serve(client.GetStream())) { IsBackground = true }.Start();
            }
        }

        private static void startDiscoveryResponder(IPEndPoint bindTo, IPAddress address, int port)
        {
            Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
            socket.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);
            socket.EnableBroadcast = true;
            socket.Bind(bindTo);
            byte[] answer = Encoding.ASCII.GetBytes("PRINTER " + address + " " + port + "\n");
            new Thread(() =>
            {
                byte[] buffer = new byte[512];
                while (true)
                {
                    EndPoint from = new IPEndPoint(IPAddress.Any, 0);
                    int n = socket.ReceiveFrom(buffer, ref from);
                    if (Encoding.ASCII.GetString(buffer, 0, n).StartsWith("DISCOVER"))
                        socket.SendTo(answer, from);
                }
            }) { IsBackground = true }.Start();
        }

        private static void serve(Stream stream)
        {
            StringBuilder pending = new StringBuilder();
            byte[] buffer = new byte[4096];
            try
            {
                int n;
                while ((n = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    lock (captureLock)
                        using (FileStream capture = new FileStream(options["capture"], FileMode.Append))
                            capture.Write(buffer, 0, n);
                    pending.Append(Latin1.GetString(buffer, 0, n));
                    string rest = handle(pending.ToString(), stream);
                    pending.Clear().Append(rest);
                }
            }
            catch (IOException) { }
        }

        private static readonly Regex[] commands =
        {
            new Regex("! U1 getvar \"([^\"]*)\""),
            new Regex("! U1 do \"file\\.type\" \"([^\"]*)\""),
            new Regex("~HS"),
            new Regex("\\^XA((?:(?!\\^XZ).)*?\\^DF([^\\^~]+)(?:(?!\\^XZ).)*)\\^XZ", RegexOptions.Singleline),
            new Regex("! DF ([^\\r\\n]+)\\r?\\n(.*?PRINT\\r?\\n)", RegexOptions.Singleline)
        };

        /// <summary>Answers each complete command in the text and returns what may still grow.</summary>
        private static string handle(string text, Stream stream)
        {
            while (true)
            {
                Match first = null;
                int which = -1;
                for (int i = 0; i < commands.Length; i++)
                {
                    Match m = commands[i].Match(text);
                    if (m.Success && (first == null || m.Index < first.Index))
                    {
                        first = m;
                        which = i;
                    }
                }
                if (first == null)
                    return text.Length > 65536 ? "" : text;
                string answer = null;
                switch (which)
                {
                    case 0:
                        answer = "\"" + getvar(first.Groups[1].Value) + "\"";
                        break;
                    case 1:
                        string contents;
                        answer = storedFiles.TryGetValue(first.Groups[1].Value.ToUpperInvariant(), out contents) ? contents : "";
                        break;
                    case 2:
                        answer = hostStatus();
                        break;
                    case 3:
                        string name = first.Groups[2].Value.Trim();
                        storedFiles[(name.Contains(":") ? name : "R:" + name).ToUpperInvariant()] = first.Value;
                        break;
                    case 4:
                        storedFiles[first.Groups[1].Value.Trim().ToUpperInvariant()] = first.Groups[2].Value;
                        break;
                }
                if (answer != null)
                {
                    byte[] bytes = Latin1.GetBytes(answer);
                    stream.Write(bytes, 0, bytes.Length);
                }
                text = text.Substring(first.Index + first.Length);
            }
        }

        private static string getvar(string name)
        {
            switch (name)
            {
                case "device.languages":
                    return options["language"].ToUpperInvariant() == "ZPL" ? "zpl" : "line_print";
                case "bluetooth.friendly_name":
                    return options["name"];
                case "media.width_sense.in_dots":
                    return options["width"];
                case "file.dir":
                    StringBuilder dir = new StringBuilder();
                    foreach (KeyValuePair<string, string> file in storedFiles)
                        dir.Append(file.Key).Append(' ').Append(file.Value.Length).Append("\r\n");
                    return dir.ToString();
                default:
                    return "?";
            }
        }

        /// <summary>The three ~HS strings, with the flags that the status option names set.</summary>
        private static string hostStatus()
        {
            // Only the flags that the status option names change here; every other field is fixed,
            // where a real printer reports its current state.
            string status = options["status"];
            Func<string, string> flag = s => status.Contains(s) ? "1" : "0";
            return "\x02" + "030," + flag("paper_out") + "," + flag("paused") + ",1245,000," + flag("buffer_full")
                + ",0,0,000,0," + flag("head_cold") + "," + flag("head_too_hot") + "\x03\r\n"
                + "\x02" + "001,0," + flag("head_open") + "," + flag("ribbon_out") + ",1,2,6,0,00000000,1,000\x03\r\n"
                + "\x02" + "1234,0\x03\r\n";
        }
    }
}
