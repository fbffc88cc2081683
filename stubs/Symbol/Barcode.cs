// Stand-in for the handheld's barcode scanner (Symbol.Barcode, Symbol.Results). A scan is the
// next line appended to the file that the setting PRIVANOR_SCAN_FILE names; without that
// setting there is no scanner and the Reader cannot be created.
using System;
using System.IO;
using System.Threading;

namespace Symbol
{
    public enum Results
    {
        SUCCESS,
        CANCELED,
        FAILURE
    }
}

namespace Symbol.Barcode
{
    public enum ReaderDataTypes
    {
        Text
    }

    public enum ReaderDataLengths
    {
        MaximumLabel = 2710
    }

    public class ReaderData
    {
        public Symbol.Results Result { get; internal set; }
        public string Text { get; internal set; }

        public ReaderData(ReaderDataTypes type, ReaderDataLengths length)
        {
            Result = Symbol.Results.CANCELED;
            Text = "";
        }
    }

    /// <summary>
    /// This Reader has no Dispose, unlike the Symbol library's Reader, which is disposed to release
    /// the scanner.
    /// </summary>
    public class Reader
    {
        private readonly string scanFile;
        private long readPosition;
        private bool enabled;
        private ReaderData pending;
        private ReaderData completed;
        public event EventHandler ReadNotify;
        public ReaderActions Actions { get; private set; }

        public Reader()
        {
            scanFile = Environment.GetEnvironmentVariable("PRIVANOR_SCAN_FILE");
            if (string.IsNullOrEmpty(scanFile))
                throw new InvalidOperationException("No barcode scanner");
            readPosition = File.Exists(scanFile) ? new FileInfo(scanFile).Length : 0;
            Actions = new ReaderActions(this);
        }

        public ReaderData GetNextReaderData()
        {
            return completed;
        }

        internal void Enable(bool on)
        {
            enabled = on;
        }

        /// <summary>Waits on a thread for the next line written to the scan file.</summary>
        internal void Read(ReaderData data)
        {
            if (!enabled)
                throw new InvalidOperationException("Reader not enabled");
            pending = data;
            new Thread(() =>
            {
                while (enabled && pending == data)
                {
                    string line = nextLine();
                    if (line != null)
                    {
                        data.Text = line;
                        data.Result = Symbol.Results.SUCCESS;
                        completed = data;
                        pending = null;
                        EventHandler handler = ReadNotify;
                        if (handler != null)
                            handler(this, EventArgs.Empty);
                        return;
                    }
                    Thread.Sleep(200);
                }
            }) { IsBackground = true }.Start();
        }

        private string nextLine()
        {
            if (!File.Exists(scanFile))
                return null;
            using (FileStream stream = new FileStream(scanFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                stream.Seek(readPosition, SeekOrigin.Begin);
                string rest = new StreamReader(stream).ReadToEnd();
                int end = rest.IndexOf('\n');
                if (end < 0)
                    return null;
                readPosition += System.Text.Encoding.UTF8.GetByteCount(rest.Substring(0, end + 1));
                return rest.Substring(0, end).Trim();
            }
        }
    }

    public class ReaderActions
    {
        private readonly Reader reader;

        internal ReaderActions(Reader reader)
        {
            this.reader = reader;
        }

        public void Enable()
        {
            reader.Enable(true);
        }

        public void Disable()
        {
            reader.Enable(false);
        }

        public void Read(ReaderData data)
        {
            reader.Read(data);
        }
    }
}
