/*
 * Keeps one process-wide connection to a label printer and routes every outcome through events
 * instead of return values. A connect method closes any current link, builds a TCP, Bluetooth,
 * serial, USB or caller-supplied connection, and hands it to baseConnect, which opens it, creates
 * the printer object and raises the ready and connected events. Connection failures become error
 * events, while the format, file, tool and image methods throw when no printer object exists.
 * Network and Bluetooth discovery report their results through discoveryEvent. The connection and
 * printer fields are shared by all callers of getPrinterController.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ZSDK_API.Comm;
using ZSDK_API.Discovery;
using ZSDK_API.Printer;
using ZSDK_API.Sgd;
using ZSDK_API.Util.Internal;
using ZSDK_API.ApiException;
using System.IO.Ports;
using System.Drawing.Imaging;
using System.Drawing;

namespace PrivaNor.Utility
{
    public class PrinterController
    {
        public event DeterminingLanguageEvent determiningLanguageEvent;
        public event PrinterReadyEvent printerReadyEvent;
        public event ErrorEvent printerErrorEvent;
        public event ErrorEvent usbDllErrorEvent;
        public event PrinterConnectedEvent printerConnectedEvent;
        public event PrinterDisconnectedEvent printerDisconnectedEvent;
        public event ErrorEvent discoveryErrorEvent;
        public event DiscoveryEventHandler discoveryEvent;

        private ZebraPrinterConnection zebraPrinterConnection;
        private ZebraPrinter printer;
        private String connectionName = "none";

		/// <summary>
		/// Created lazily by getPrinterController and shared by every screen.
		/// </summary>
		static PrinterController singletonController;

        public static PrinterController getPrinterController()
        {
            // Each event gets a no-op handler on creation, so raising an event without an outside
            // subscriber never invokes a null delegate.
            if(singletonController == null)
            {
                singletonController = new PrinterController();
                singletonController.discoveryEvent += nullListener;
                singletonController.determiningLanguageEvent += nullListener;
                singletonController.printerErrorEvent += nullListener;
                singletonController.usbDllErrorEvent += nullListener;
                singletonController.printerReadyEvent += nullListener;
                singletonController.printerConnectedEvent += nullListener;
                singletonController.printerDisconnectedEvent += nullListener;
                singletonController.discoveryErrorEvent += nullListener;
            }

            return singletonController;
		}

        /// <summary>
        /// Four overloads, one per event signature, so one name can be subscribed to every event.
        /// </summary>
        private static void nullListener(string message, DiscoveredPrinter[] discoveredPrinters) { }
        private static void nullListener(string msg) { }
        private static void nullListener(PrinterLanguage language) { }
        private static void nullListener() { }

        public void connectMock(ZebraPrinterConnection connection)
        {
            try
            {
                // Closes any existing link first so the field is not overwritten while a
                // connection is still open.
                disconnect();

                zebraPrinterConnection = connection;

                // Labels the connection "mock" instead of using an address.
                connectionName = "mock";

                baseConnect();
            }
            catch (ZebraException e)
            {
                // ZebraException and any other exception are both turned into printerErrorEvent,
                // so callers never see a throw from a connect method.
                printerErrorEvent(e.Message);
            }
            catch (Exception e)
            {
                printerErrorEvent(e.Message);
            }
        }

        public void connectTcp(String ipAddress, int portNum)
        {
            try
            {
                disconnect();

                zebraPrinterConnection = new TcpPrinterConnection(ipAddress, portNum);

                connectionName = ipAddress;

                baseConnect();
            }
            catch (ZebraException e)
            {
                printerErrorEvent(e.Message);
            }
            catch (Exception e)
            {
                printerErrorEvent(e.Message);
            }
        }

        public void connectBT(String macAddress)
        {
            try
            {
                disconnect();

                zebraPrinterConnection = new BluetoothPrinterConnection(macAddress);
                
                connectionName = macAddress;

                baseConnect();
            }
            catch (ZebraException e)
            {
                printerErrorEvent(e.Message);
            }
            catch (Exception e)
            {
                printerErrorEvent(e.Message);
            }
        }

        public void connectSerial(String port, int baud, int dataBits, String parity, String stopBits, String handshake)
        {
            try
            {
                disconnect();

                Parity parityEnum = mapParityStringToEnum(parity);
                StopBits stopBitsEnum = mapStopBitsStringToEnum(stopBits);
                Handshake handshakeEnum = mapHandshakeStringToEnum(handshake);

                zebraPrinterConnection = new SerialPrinterConnection(port, baud, dataBits, parityEnum, stopBitsEnum, handshakeEnum);
                
                connectionName = port;

                baseConnect();
            }
            catch (ZebraException e)
            {
                printerErrorEvent(e.Message);
            }
            catch (Exception e)
            {
                printerErrorEvent(e.Message);
            }
        }

		public void connectUsb(String usbPort)
		{
			try
			{
				disconnect();

				zebraPrinterConnection = new UsbPrinterConnection(usbPort);
				
				connectionName = usbPort;

				baseConnect();
			}
            catch (ZebraException e)
            {
				printerErrorEvent(e.Message);
            }
            catch (Exception e)
            {
				printerErrorEvent(e.Message);
            }
		}

        public void disconnect()
        {
            // Does nothing when there is no connection or it is already closed, so it is harmless
            // to call before every connect. In that case connectionName and printer stay as they
            // were.
            if (zebraPrinterConnection != null && zebraPrinterConnection.IsConnected())
            {
                try
                {
                    zebraPrinterConnection.Close();
                    zebraPrinterConnection = null;
                    printer = null;
                    connectionName = "No connection";
                    // Only raised after a successful Close; a failing Close keeps the fields and
                    // reports through printerErrorEvent.
                    printerDisconnectedEvent();
                }
                catch (ZebraPrinterConnectionException e)
                {
                    printerErrorEvent(e.Message);
                }
            }
        }

        private void baseConnect()
        {
            try
            {
                zebraPrinterConnection.Open();

                // If Open returns but the link still reports not connected, only the "Already
                // Connected" error is raised and no printer object is made.
                if (zebraPrinterConnection.IsConnected())
                {
                    // Raised before getPrinterInstance, which may query the printer to learn its
                    // language.
                    determiningLanguageEvent();
                    // Runs before printerConnectedEvent so the reported name is the Bluetooth
                    // friendly name rather than the MAC address.
                    updateBluetoothConnectionName();

                    printer = getPrinterInstance();

                    printerReadyEvent(printer.GetPrinterControlLanguage());
                    printerConnectedEvent(GetConnectionName());
                }
                else
                {
                    printerErrorEvent("Already Connected");
                }
            }
            catch (ZebraGeneralException e)
            {
                // Failures close the link and clear printer. ZebraGeneralException goes to
                // usbDllErrorEvent, and any other exception goes to printerErrorEvent.
                disconnect();
                usbDllErrorEvent(e.Message);
                printer = null;
            }
            catch (Exception e)
            {
                disconnect();
                printerErrorEvent(e.Message);
                printer = null;
            }
        }

        private void updateBluetoothConnectionName()
        {
            if (zebraPrinterConnection is BluetoothPrinterConnection)
            {
                // Asks the printer over the open connection for its friendly name through an SGD
                // get.
                connectionName = SGD.GET("bluetooth.friendly_name", zebraPrinterConnection);
            }
        }


        private ZebraPrinter getPrinterInstance()
        {
            ZebraPrinter printerInstance = null;

            // Auto lets the factory query the printer for its language; CPCL and ZPL force that
            // language. Any other option value leaves the result null.
            if (PrivaNorOptions.GetInstance().DetectPrinterLanguage == PrivaNorOptions.PrinterLanguageDetection.Auto)
            {
                printerInstance = ZebraPrinterFactory.GetInstance(zebraPrinterConnection);
            }
            else if (PrivaNorOptions.GetInstance().DetectPrinterLanguage == PrivaNorOptions.PrinterLanguageDetection.CPCL)
            {
                printerInstance = ZebraPrinterFactory.GetInstance(PrinterLanguage.CPCL, zebraPrinterConnection);
            }
            else if (PrivaNorOptions.GetInstance().DetectPrinterLanguage == PrivaNorOptions.PrinterLanguageDetection.ZPL)
            {
                printerInstance = ZebraPrinterFactory.GetInstance(PrinterLanguage.ZPL, zebraPrinterConnection);
            }

            return printerInstance;
        }


        /// <returns>If we are connected</returns>
        public Boolean isConnected()
        {
            // Reports on the link only; a connection can be open while printer is still null.
            return (zebraPrinterConnection != null && zebraPrinterConnection.IsConnected());
        }

        public string GetConnectionName()
        {
            return connectionName;
        }

        private Parity mapParityStringToEnum(String parityString)
        {
            // Matching is exact and case-sensitive; any other text, such as "odd" or "Mark", falls
            // back to Parity.None.
            if (parityString.Equals("None"))
                return Parity.None;
            else if (parityString.Equals("Odd"))
                return Parity.Odd;
            else if (parityString.Equals("Even"))
                return Parity.Even;
            else
                return Parity.None;
        }

        private StopBits mapStopBitsStringToEnum(String stopBitsString)
        {
            // Only "2" gives two stop bits; anything else, including "1.5", gives one.
            if (stopBitsString.Equals("2"))
                return StopBits.Two;
            else
                return StopBits.One;
        }

        private Handshake mapHandshakeStringToEnum(String handshakeString)
        {
            // "CTS/RTS" maps to RequestToSend; unknown strings disable handshaking.
            if (handshakeString.Equals("Xon/Xoff"))
                return Handshake.XOnXOff;
            else if (handshakeString.Equals("CTS/RTS"))
                return Handshake.RequestToSend;
            else
                return Handshake.None;
        }

        public void doMulticastDiscovery(int hops)
        {
            try
            {
                // Blocks until discovery finishes, then passes the fixed "All done..." text with
                // the found printers to the subscriber.
                discoveryEvent("All done...", NetworkDiscoverer.Multicast(hops));
            }
            catch (ZebraException e)
            {
                discoveryErrorEvent(e.Message);
            }
        }


        public void doDirectedBroadcast(string ipAddress)
        {
            try
            {
                discoveryEvent("All done...", NetworkDiscoverer.DirectedBroadcast(ipAddress));
            }
            catch (ZebraException e)
            {
                discoveryErrorEvent(e.Message);
            }
        }

        public void doSubnet(String subnetRange)
        {
            try
            {
                discoveryEvent("All done...", NetworkDiscoverer.SubnetSearch(subnetRange));
            }
            catch (ZebraException e)
            {
                discoveryErrorEvent(e.Message);
            }
        }

        public void doLocalBroadcast()
        {
            try
            {
                discoveryEvent("All done...", NetworkDiscoverer.LocalBroadcast());
            }
            catch (ZebraException e)
            {
                discoveryErrorEvent(e.Message);
            }
        }

        public void doBluetoothDiscovery()
        {
            try
            {
                discoveryEvent("All done...", BluetoothDiscoverer.FindPrinters());
            }
            catch (ZebraException)
            {
                // Every ZebraException from Bluetooth discovery is reported with this fixed
                // message, and its own message is dropped.
                discoveryErrorEvent("Bluetooth not available");
            }
        }

        public PrinterLanguage getLanguage()
        {
            if(printer!=null)
            {
				return printer.GetPrinterControlLanguage();
            }
            else
            {
				throw new ZebraPrinterConnectionException("No printer connection");
            }
        }

        public FieldDescriptionData[] getVariables(String formatContents)
        {
            if(printer!=null)
            {
				return printer.GetFormatUtil().GetVariableFields(formatContents);
            }
            else
            {
				throw new ZebraPrinterConnectionException("No printer connection");
            }
        }

        public byte[] getFormatContents(String formatName)
        {
            if (printer != null)
            {
                return printer.GetFormatUtil().RetrieveFormatFromPrinter(formatName);
            }
            else
            {
                throw new ZebraPrinterConnectionException("No printer connection");
            }
        }


        public List<String> getListOfPrinterFormatNames()
        {
            if (printer != null)
            {
                // Only stored files with these three extensions are listed.
                String[] formats = { "FMT", "LBL", "ZPL" };

                List<String> printerFileNames = new List<String>();

                printerFileNames.AddRange(printer.GetFileUtil().RetrieveFileNames(formats));

                return printerFileNames;
            }
            else
            {
                throw new ZebraPrinterConnectionException("No printer connection");
            }
        }

        public void printFormat(String formatName, Dictionary<int, String> vars, int printQuantity)
        {
			if(printer!=null)
			{
                // Sends the stored format once per copy; a quantity of zero or less prints
                // nothing.
                for (int i = 0; i < printQuantity; i++)
                {
					printer.GetFormatUtil().PrintStoredFormat(formatName, vars, "utf-8");
                }
			}
			else
			{
				throw new ZebraPrinterConnectionException("No printer connection");
			}
        }


        public void sendCommand(String inputString)
        {
            // Needs only an open connection, not a printer object. The string is sent with CR LF
            // appended and encoded as UTF-8.
            if ( zebraPrinterConnection != null) 
                  {
				zebraPrinterConnection.Write(StringUtilities.GetBytes(inputString + "\r\n", "utf-8"));
            }
            else
            {
				throw new ZebraPrinterConnectionException("No printer connection");
            }
        }

        public void sendCommand(byte[] input)
        {
            if (zebraPrinterConnection != null)
            {
				zebraPrinterConnection.Write(input);
				// The CR LF terminator goes out as a second write after the raw bytes.
				zebraPrinterConnection.Write(StringUtilities.GetBytes("\r\n"));
            }
            else
            {
				throw new ZebraPrinterConnectionException("No printer connection");
            }
        }

        public void SendConfigLabel()
        {
            if(printer!=null)
            {
				printer.GetToolsUtil().PrintConfigurationLabel();
            }
            else
            {
				throw new ZebraPrinterConnectionException("No printer connection");
            }
        }

        public void ResetPrinter()
        {
            if (printer != null)
            {
                printer.GetToolsUtil().Reset();
            }
            else
            {
                throw new ZebraPrinterConnectionException("No printer connection");
            }
        }

        public void DefaultPrinter()
        {
            if(printer!=null)
            {
				printer.GetToolsUtil().RestoreDefaults();
            }
            else
            {
				throw new ZebraPrinterConnectionException("No printer connection");
            }
        }


        public void CalibrateMedia()
        {
            if (printer != null)
            {
                printer.GetToolsUtil().Calibrate();
            }
            else
            {
                throw new ZebraPrinterConnectionException("No printer connection");
            }
        }


        public PrinterStatus getPrinterStatus()
        {
            try
            {
                // Unlike the other printer methods, this has no null check; any failure, including
                // a missing printer, disconnects, raises "Connection error" and rethrows to the
                // caller.
                return printer.GetCurrentStatus();
            }
            catch (Exception e)
            {
                disconnect();
                printerErrorEvent("Connection error");
                throw e;
            }
        }

        public void SendToPrinter(String data)
        {
            if (zebraPrinterConnection != null)
            {
                // Writes the text as-is with no line terminator, unlike sendCommand.
                zebraPrinterConnection.Write(StringUtilities.GetBytes(data));
            }
            else
            {
                throw new ZebraPrinterConnectionException("No printer connection");
            }
        }


        public void PrintImage(Bitmap image, int x, int y, int width, int height, bool insideFormat)
        {
            if (printer != null)
            {
                printer.GetGraphicsUtil().PrintImage(image, x, y, width, height, insideFormat);
            }
            else
            {
                throw new ZebraPrinterConnectionException("No printer connection");
            }
        }


        public void PrintImage(String fullPath, int x, int y, int width, int height, bool insideFormat)
        {
            if (printer != null)
            {
                printer.GetGraphicsUtil().PrintImage(fullPath, x, y, width, height, insideFormat);
            }
            else
            {
                throw new ZebraPrinterConnectionException("No printer connection");
            }
        }

        public int GetPrintWidth()
        {
            // 832 is both the default and the upper bound. A CPCL printer's sensed media width
            // replaces it only when positive and is capped at 832: 576 gives 576, 1000 gives 832,
            // and 0 gives 832. Non-CPCL printers, no connection, or an unparsable reply all yield
            // 832.
            int LongestPossiblePrintWidth = 832;
            int widthOfWidthSense = LongestPossiblePrintWidth;
            try
            {
                // Goes through the singleton rather than this instance; getLanguage throws when no
                // printer exists, which lands in the catch.
                if (getPrinterController().getLanguage() == PrinterLanguage.CPCL)
                {
                    int tempWidth = Convert.ToInt32(SGD.GET("media.width_sense.in_dots", zebraPrinterConnection));
                    if (tempWidth > 0)
                    {
                        widthOfWidthSense = tempWidth;
                    }
                    if (widthOfWidthSense > LongestPossiblePrintWidth)
                    {
                        widthOfWidthSense = LongestPossiblePrintWidth;
                    }
                }
            }
            catch (Exception)
            {
                widthOfWidthSense = LongestPossiblePrintWidth;
            }
            return widthOfWidthSense;
        }
    }
}
