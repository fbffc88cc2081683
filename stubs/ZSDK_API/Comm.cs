// Replacement for the printer SDK's connections (ZSDK_API.Comm); see stubs/ZSDK_API.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using ZSDK_API.ApiException;
using ZSDK_API.Comm.Internal.ThirdPartyBluetooth;
using ZSDK_API.Util.Internal;
using ZSDK_API.Util.Internal.ZebraPlatformUtil;

namespace ZSDK_API.Comm
{
    /// <summary>
    /// A byte stream to a printer. A reader thread collects what the printer sends, so a query
    /// can wait for its answer with a time limit whatever the stream. The reader hands what it
    /// reads to the connection that owns the stream now: a read on a device file cannot be
    /// interrupted, so such a device stays open and a later connection to it takes it over.
    /// </summary>
    public abstract class ZebraPrinterConnection
    {
        private static readonly Dictionary<Stream, ZebraPrinterConnection> owners = new Dictionary<Stream, ZebraPrinterConnection>();
        private Stream stream;
        private Thread reader;
        private readonly List<byte> received = new List<byte>();

        protected abstract Stream OpenStream();

        protected virtual void CloseStream()
        {
            stream.Close();
        }

        /// <summary>True when the stream stays open after Close, for the next connection.</summary>
        protected virtual bool KeepsStreamOpen
        {
            get { return false; }
        }

        public void Open()
        {
            if (stream != null)
                return;
            try
            {
                stream = OpenStream();
            }
            catch (ZebraException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new ZebraPrinterConnectionException("Could not connect to printer: " + e.Message, e);
            }
            Stream reading = stream;
            lock (owners)
            {
                bool alreadyRead = owners.ContainsKey(reading);
                owners[reading] = this;
                if (alreadyRead)
                    return;
            }
            reader = new Thread(() => readLoop(reading)) { IsBackground = true };
            reader.Start();
        }

        /// <summary>Runs until the stream fails or is closed; a serial read times out now and then to check.</summary>
        private static void readLoop(Stream reading)
        {
            byte[] buffer = new byte[4096];
            while (true)
            {
                int n;
                try
                {
                    n = reading.Read(buffer, 0, buffer.Length);
                }
                catch (TimeoutException)
                {
                    n = 0;
                }
                catch (Exception)
                {
                    n = -1;
                }
                ZebraPrinterConnection owner;
                lock (owners)
                {
                    if (n < 0 || !owners.TryGetValue(reading, out owner))
                        return;
                }
                if (owner != null && n > 0)
                {
                    lock (owner.received)
                    {
                        for (int i = 0; i < n; i++)
                            owner.received.Add(buffer[i]);
                        Monitor.PulseAll(owner.received);
                    }
                }
            }
        }

        public void Close()
        {
            if (stream == null)
                return;
            try
            {
                if (!KeepsStreamOpen)
                    CloseStream();
            }
            catch (Exception e)
            {
                throw new ZebraPrinterConnectionException(e.Message, e);
            }
            finally
            {
                lock (owners)
                {
                    if (KeepsStreamOpen)
                        owners[stream] = null;
                    else
                        owners.Remove(stream);
                }
                stream = null;
            }
            // The reader is gone before a new connection to the same device can open it.
            if (reader != null && reader != Thread.CurrentThread)
                reader.Join(2000);
        }

        public bool IsConnected()
        {
            return stream != null;
        }

        public void Write(byte[] data)
        {
            if (stream == null)
                throw new ZebraPrinterConnectionException("The connection is not open");
            try
            {
                stream.Write(data, 0, data.Length);
                stream.Flush();
            }
            catch (Exception e)
            {
                throw new ZebraPrinterConnectionException("Error writing to printer: " + e.Message, e);
            }
        }

        /// <summary>
        /// Drops what came before, sends the query and collects the answer until isComplete holds,
        /// the printer has been silent for quietMs after answering, or timeoutMs has passed.
        /// </summary>
        public byte[] SendAndWaitForResponse(byte[] query, int timeoutMs, int quietMs, Func<byte[], bool> isComplete)
        {
            lock (received)
                received.Clear();
            Write(query);
            DateTime deadline = DateTime.Now.AddMilliseconds(timeoutMs);
            lock (received)
            {
                while (DateTime.Now < deadline)
                {
                    int countBefore = received.Count;
                    if (countBefore > 0 && isComplete(received.ToArray()))
                        break;
                    int wait = countBefore > 0 ? quietMs : (int)Math.Max(1, (deadline - DateTime.Now).TotalMilliseconds);
                    Monitor.Wait(received, wait);
                    if (countBefore > 0 && received.Count == countBefore)
                        break;
                }
                byte[] answer = received.ToArray();
                received.Clear();
                return answer;
            }
        }
    }

    public class TcpPrinterConnection : ZebraPrinterConnection
    {
        private readonly string address;
        private readonly int port;
        private TcpClient client;

        public TcpPrinterConnection(string address, int port)
        {
            this.address = address;
            this.port = port;
        }

        protected override Stream OpenStream()
        {
            client = new TcpClient();
            client.Connect(address, port);
            return client.GetStream();
        }

        protected override void CloseStream()
        {
            client.Close();
        }
    }

    public class SerialPrinterConnection : ZebraPrinterConnection
    {
        private readonly SerialPort serialPort;

        public SerialPrinterConnection(string port, int baudRate, int dataBits, Parity parity, StopBits stopBits, Handshake handshake)
        {
            serialPort = new SerialPort(port, baudRate, parity, dataBits, stopBits) { Handshake = handshake, ReadTimeout = 100 };
        }

        protected override Stream OpenStream()
        {
            serialPort.Open();
            return serialPort.BaseStream;
        }

        protected override void CloseStream()
        {
            serialPort.Close();
        }
    }

    /// <summary>
    /// The port is the printer's device path, opened as a file once and kept open for the next
    /// connection to it.
    /// </summary>
    public class UsbPrinterConnection : ZebraPrinterConnection
    {
        private static readonly Dictionary<string, FileStream> devices = new Dictionary<string, FileStream>();
        private readonly string port;

        public UsbPrinterConnection(string port)
        {
            this.port = port;
        }

        protected override bool KeepsStreamOpen
        {
            get { return true; }
        }

        protected override Stream OpenStream()
        {
            try
            {
                lock (devices)
                {
                    FileStream device;
                    if (!devices.TryGetValue(port, out device))
                        devices[port] = device = new FileStream(port, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite, 1, false);
                    return device;
                }
            }
            catch (Exception e)
            {
                throw new ZebraGeneralException("Could not open USB port " + port + ": " + e.Message);
            }
        }
    }

    /// <summary>
    /// Pairs the printer on a COM port through the platform's BluetoothUtil, then talks over the
    /// serial device that the setting PRIVANOR_BT_COM_PORT ("COMn=device path") maps it to.
    /// </summary>
    public class BluetoothPrinterConnection : ZebraPrinterConnection
    {
        private readonly string macAddress;
        private BluetoothUtil bluetoothUtil;
        private SerialPort serialPort;

        public BluetoothPrinterConnection(string macAddress)
        {
            this.macAddress = macAddress;
        }

        protected override Stream OpenStream()
        {
            string[] mapping = Settings.Get("PRIVANOR_BT_COM_PORT", "COM9=/dev/rfcomm9").Split('=');
            int comPort = Convert.ToInt32(mapping[0].Substring(3));
            bluetoothUtil = (BluetoothUtil)ZebraPlatformUtilFactory.GetPlatformClassInstance("ZebraPlatformUtil.BluetoothUtilImpl");
            if (bluetoothUtil == null)
                throw new ZebraPrinterConnectionException("Bluetooth not available");
            try
            {
                bluetoothUtil.Pair(macAddress, comPort);
                serialPort = new SerialPort(mapping[1], 115200) { ReadTimeout = 100 };
                serialPort.Open();
                return serialPort.BaseStream;
            }
            catch (Exception)
            {
                bluetoothUtil.Dispose();
                throw;
            }
        }

        protected override void CloseStream()
        {
            serialPort.Close();
            bluetoothUtil.Dispose();
        }
    }
}

namespace ZSDK_API.Comm.Internal.ThirdPartyBluetooth
{
    /// <summary>The platform's Bluetooth stack, implemented in ZebraPlatformUtil.dll.</summary>
    public interface BluetoothUtil : IDisposable
    {
        void Pair(string macAddress, int comPort);

        string GetFriendlyName();

        /// <summary>The devices found, address to friendly name.</summary>
        Dictionary<string, string> FindPrinters();
    }
}
