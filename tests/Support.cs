// Test helpers: printer stand-ins as peers, device links, options kept in a temporary file, and a
// UI thread that owns the program's window.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using PrivaNor;
using PrivaNor.Utility;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PrivaNor.Tests
{
    public static class StandIns
    {
        public const string Zpl = "127.0.0.12", Cpcl = "127.0.0.13", Faulty = "127.0.0.14";
        public const int Port = 9100;
        /// <summary>
        /// Each run gets its own folder, keyed by process id, so captures and options from two runs
        /// at once never share files.
        /// </summary>
        public static readonly string Folder = Path.Combine(Path.GetTempPath(), "privanor-tests-" + Process.GetCurrentProcess().Id);
        /// <summary>
        /// The list of started processes also serves as the lock that makes Start run its body once
        /// per process.
        /// </summary>
        private static readonly List<Process> processes = new List<Process>();
        private static bool started;

        public static void Start()
        {
            lock (processes)
            {
                // Callers such as Link, Clear and Connect call Start every time; after the first
                // call this flag makes it return at once.
                if (started)
                    return;
                started = true;
                Directory.CreateDirectory(Folder);
                EventHandler stop = delegate { foreach (Process p in processes) try { p.Kill(); } catch (Exception) { } };
                AppDomain.CurrentDomain.ProcessExit += stop;
                AppDomain.CurrentDomain.DomainUnload += stop;
                string formats = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "stubs", "PrinterStandIn", "formats");
                run("mono", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PrinterStandIn.exe") + " --address " + Zpl + " --language ZPL --name \"Test ZPL\" --capture " + capture(Zpl) + " --formats " + Path.Combine(formats, "zpl"));
                run("mono", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PrinterStandIn.exe") + " --address " + Cpcl + " --language CPCL --width 384 --capture " + capture(Cpcl) + " --formats " + Path.Combine(formats, "cpcl"));
                run("mono", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PrinterStandIn.exe") + " --address " + Faulty + " --language ZPL --status paper_out,head_cold --capture " + capture(Faulty));
                Environment.SetEnvironmentVariable("PRIVANOR_DISCOVERY_WAIT_MS", "1000");
                Environment.SetEnvironmentVariable("PRIVANOR_DISCOVERY_BROADCAST", "127.255.255.255");
                Environment.SetEnvironmentVariable("PRIVANOR_DISCOVERY_MULTICAST_GROUP", "127.255.255.255");
                // Each address is polled up to 100 times, 100 ms apart, so about ten seconds,
                // until a TCP connect succeeds; if one never answers, Start returns anyway and the
                // later connect fails instead.
                foreach (string address in new[] { Zpl, Cpcl, Faulty })
                    for (int i = 0; i < 100; i++)
                    {
                        try { new System.Net.Sockets.TcpClient(address, Port).Close(); break; } catch (Exception) { Thread.Sleep(100); }
                    }
            }
        }

        private static Process run(string file, string arguments)
        {
            Process p = Process.Start(new ProcessStartInfo(file, arguments) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
            processes.Add(p);
            return p;
        }

        private static string capture(string address)
        {
            return Path.Combine(Folder, "capture-" + address + ".bin");
        }

        /// <summary>A pty linked at a path and bridged to a stand-in, as the start command's links are.</summary>
        public static string Link(string name, string address)
        {
            Start();
            string path = Path.Combine(Folder, name);
            run("socat", "pty,raw,echo=0,link=" + path + ",wait-slave,ignoreeof tcp:" + address + ":" + Port);
            // This waits up to five seconds, 50 tries at 100 ms, for the link to appear, and
            // returns the path even if it never does.
            for (int i = 0; i < 50 && !File.Exists(path); i++)
                Thread.Sleep(100);
            return path;
        }

        public static void Clear(string address)
        {
            Start();
            // Truncating the capture lets a test see only what it sends itself.
            File.WriteAllText(capture(address), "");
        }

        public static string Capture(string address)
        {
            using (FileStream stream = new FileStream(capture(address), FileMode.OpenOrCreate, FileAccess.Read, FileShare.ReadWrite))
                return new StreamReader(stream, Encoding.GetEncoding("ISO-8859-1")).ReadToEnd();
        }

        /// <summary>The capture once it holds every text given (or after five seconds).</summary>
        public static string WaitFor(string address, params string[] texts)
        {
            // If the texts never all appear, the last capture is still returned, so a failing
            // assert shows what did arrive.
            string captured = "";
            for (int i = 0; i < 50; i++)
            {
                captured = Capture(address);
                if (Array.TrueForAll(texts, t => captured.Contains(t)))
                    break;
                Thread.Sleep(100);
            }
            return captured;
        }

        public static int Count(string text, string part)
        {
            int count = 0;
            // Each search resumes after the previous match, so matches do not overlap:
            // Count("aaaa", "aa") finds index 0, then index 2, and returns 2.
            for (int i = text.IndexOf(part); i != -1; i = text.IndexOf(part, i + part.Length))
                count++;
            return count;
        }

        /// <summary>Connects the shared controller to a stand-in over TCP, after clearing its capture.</summary>
        public static PrinterController Connect(string address)
        {
            Clear(address);
            // The controller is shared, so each call reconnects the same object.
            PrinterController controller = PrinterController.getPrinterController();
            controller.connectTcp(address, Port);
            Assert.True(controller.isConnected());
            return controller;
        }
    }

    /// <summary>Keeps the options in a temporary file and starts each test from the defaults.</summary>
    public class TestOptions : PrivaNorOptionsStreamFactory
    {
        public static readonly string File = Path.Combine(StandIns.Folder, "options.xml");

        public static void Fresh()
        {
            Directory.CreateDirectory(StandIns.Folder);
            // This factory is installed before the reload so that options are read from and saved
            // to the temporary file.
            instance = new TestOptions();
            // With the file gone, the reload finds no saved options and starts from the defaults.
            System.IO.File.Delete(File);
            Reload();
        }

        /// <summary>A new options instance read from the file, as at a restart.</summary>
        public static PrivaNorOptions Reload()
        {
            // Clearing the private static singleton by reflection makes GetInstance build a new
            // instance, which reads the file again.
            typeof(PrivaNorOptions).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            return PrivaNorOptions.GetInstance();
        }

        protected override TextWriter getOutputStreamLocal()
        {
            return new StreamWriter(File);
        }

        protected override TextReader getInputStreamLocal()
        {
            // Null tells the options code there is nothing saved yet.
            return System.IO.File.Exists(File) ? new StreamReader(File) : null;
        }
    }

    /// <summary>The program's window, on a thread of its own that runs its message loop.</summary>
    public static class Ui
    {
        /// <summary>
        /// Set only from the Shown handler, so once it is not null the window has been displayed
        /// and can take Invoke calls.
        /// </summary>
        private static MainForm form;

        public static MainForm Form
        {
            get
            {
                if (form == null)
                {
                    ManualResetEvent shown = new ManualResetEvent(false);
                    Thread thread = new Thread(() =>
                    {
                        MainForm created = new MainForm();
                        created.Shown += delegate { form = created; shown.Set(); };
                        Application.Run(created);
                    });
                    // WinForms needs an STA thread. As a background thread, it does not keep the
                    // test process alive after the tests end.
                    thread.SetApartmentState(ApartmentState.STA);
                    thread.IsBackground = true;
                    thread.Start();
                    // After 20 seconds without Shown, the getter returns null, and the caller's
                    // next use fails.
                    shown.WaitOne(20000);
                }
                return form;
            }
        }

        public static T Get<T>(Func<T> read)
        {
            T result = default(T);
            // Invoke blocks until the delegate has run on the UI thread, so result is set before
            // it is returned.
            Form.Invoke(new MethodInvoker(() => result = read()));
            return result;
        }

        /// <summary>Reads on the UI thread until the condition holds, for at most five seconds.</summary>
        public static bool WaitUntil(Func<bool> condition)
        {
            // This polls 50 times at 100 ms. Each check runs on the UI thread, so it sees the
            // controls as they are between messages.
            for (int i = 0; i < 50; i++)
            {
                if (Get(condition))
                    return true;
                Thread.Sleep(100);
            }
            return false;
        }
    }
}
