/*
 * Keeps one shared set of application settings and a history of known printers. These are stored
 * as XML through XmlSerializer, using streams from PrivaNorOptionsStreamFactory. GetInstance
 * creates the object with defaults on first use and immediately calls Load, which copies any saved
 * values onto that same instance. AddKnownPrinter turns a discovered printer into the matching
 * serializable record for its connection type. It adds the record to the history when history is
 * enabled, records it as the last connected printer and saves at once. GetAllKnownPrinters turns
 * the stored records back into discovered printers.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using ZSDK_API.Util.Internal;
using ZSDK_API.Discovery;


namespace PrivaNor.Utility
{
    public class PrivaNorOptions
    {
        /// <summary>
        /// The single shared object; only GetInstance creates it, and Save and Load act on it.
        /// </summary>
        private static PrivaNorOptions instance = null;

        /// <summary>
        /// Default folder for LabelsDirectory until a saved value replaces it.
        /// </summary>
        private static readonly string DEFAULT_LABELSDIRECTORY = "\\My Documents\\labels";
        private static readonly string DEFAULT_PRINTINGPORT = "6101";

        private static readonly bool DEFAULT_USEPRINTINGPORT = false;
        private static readonly string DEFAULT_IPSEARCHRANGE = "";
       
        private static readonly bool DEFAULT_SAVEPRINTERHISTORY = true;
        /// <summary>
        /// By default labels are retrieved from both the phone and the printer.
        /// </summary>
        private static readonly RetrieveLabelsLocation DEFAULT_RETRIEVELABELSFROM = RetrieveLabelsLocation.Both;
        private static readonly PrinterLanguageDetection DEFAULT_DETECTPRINTERLANGUAGE = PrinterLanguageDetection.Auto;
        private static readonly bool DEFAULT_CONNECTONSTARTUP = false;


        public enum RetrieveLabelsLocation
        {
            Phone,
            Printer,
            Both
        }

        public enum PrinterLanguageDetection
        {
            Auto,
            ZPL,
            CPCL
        }

        public string PrintingPort { get; set; }

        public bool UsePrintingPort { get; set; }
        public string LabelsDirectory { get; set; }
        public string IpSearchRange { get; set; }
        public bool SavePrinterHistory { get; set; }
        public RetrieveLabelsLocation RetrieveLabelsFrom { get; set; }
        public PrinterLanguageDetection DetectPrinterLanguage { get; set; }
        public bool ConnectOnStartup { get; set; }
        /// <summary>
        /// One history list per connection type, each holding the serializable records that
        /// AddKnownPrinter creates.
        /// </summary>
        public ListWithoutDuplicates<DiscoveredPrinterBluetoothSerializable> KnownBluetoothPrinters { get; set; }
        public ListWithoutDuplicates<DiscoveredPrinterNetworkSerializable> KnownNetworkPrinters { get; set; }
        public ListWithoutDuplicates<DiscoveredPrinterSerialSerializable> KnownSerialPrinters { get; set; }
        public ListWithoutDuplicates<DiscoveredPrinterUsbSerializable> KnownUsbPrinters { get; set; }
        public ConnectedPrinter LastConnectedPrinter { get; set; }

        /// <summary>
        /// Private so that instances come from GetInstance. Elements absent from the saved XML keep
        /// these defaults, since this is the only parameterless constructor the deserializer can
        /// start from.
        /// </summary>
        private PrivaNorOptions()
        {
            //initialize
            this.PrintingPort = DEFAULT_PRINTINGPORT;
            this.LabelsDirectory = DEFAULT_LABELSDIRECTORY;

            this.SavePrinterHistory = DEFAULT_SAVEPRINTERHISTORY;
            this.RetrieveLabelsFrom = DEFAULT_RETRIEVELABELSFROM;
            this.IpSearchRange = DEFAULT_IPSEARCHRANGE;
            this.DetectPrinterLanguage = DEFAULT_DETECTPRINTERLANGUAGE;

            this.UsePrintingPort = DEFAULT_USEPRINTINGPORT;
            this.ConnectOnStartup = DEFAULT_CONNECTONSTARTUP;
            this.KnownBluetoothPrinters = new ListWithoutDuplicates<DiscoveredPrinterBluetoothSerializable>();
            this.KnownNetworkPrinters = new ListWithoutDuplicates<DiscoveredPrinterNetworkSerializable>();
            this.KnownSerialPrinters = new ListWithoutDuplicates<DiscoveredPrinterSerialSerializable>();
            this.KnownUsbPrinters = new ListWithoutDuplicates<DiscoveredPrinterUsbSerializable>();
            this.LastConnectedPrinter = new ConnectedPrinter();
        }
        
        public static void Save()
        {
            // Writes the shared instance, not a given object, so GetInstance must have run before
            // Save.
            TextWriter writer = PrivaNorOptionsStreamFactory.GetOutputStream();
            XmlSerializer serializer = new XmlSerializer(typeof(PrivaNorOptions));
            serializer.Serialize(writer, instance);
            writer.Close();
        }

        public static void Load()
        {
            // A null reader means there is nothing saved, and the defaults stay.
            TextReader reader = PrivaNorOptionsStreamFactory.GetInputStream();

            if (reader != null)
            {
                try
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(PrivaNorOptions));
                    // Deserializes into a new object and copies it onto the existing instance, so
                    // references already taken to the instance see the loaded values. If
                    // deserialization throws, the reader is still closed and the exception reaches
                    // the GetInstance caller. The instance stays assigned with defaults, so later
                    // calls return those defaults without loading again.
                    PrivaNorOptions options = (PrivaNorOptions)serializer.Deserialize(reader);
                    instance.clone(options);
                }
                finally
                {
                    reader.Close();
                }
            }
        }

        /// <summary>
        /// Copies every property. The printer lists and LastConnectedPrinter are taken by
        /// reference, so afterwards the instance uses the deserialized objects themselves.
        /// </summary>
        private void clone(PrivaNorOptions toClone)
        {
            this.LabelsDirectory = toClone.LabelsDirectory;
            this.PrintingPort = toClone.PrintingPort;

            this.SavePrinterHistory = toClone.SavePrinterHistory;
            this.RetrieveLabelsFrom = toClone.RetrieveLabelsFrom;
            this.IpSearchRange = toClone.IpSearchRange;
            this.DetectPrinterLanguage = toClone.DetectPrinterLanguage;

            this.UsePrintingPort = toClone.UsePrintingPort;
            this.ConnectOnStartup = toClone.ConnectOnStartup;

            this.KnownBluetoothPrinters = toClone.KnownBluetoothPrinters;
            this.KnownNetworkPrinters = toClone.KnownNetworkPrinters;
            this.KnownSerialPrinters = toClone.KnownSerialPrinters;
            this.KnownUsbPrinters = toClone.KnownUsbPrinters;

            this.LastConnectedPrinter = toClone.LastConnectedPrinter;
        }

        /// <summary>
        /// Builds a new list on each call, in the order Bluetooth, network, serial, USB, converting
        /// each stored record back with its own Get method.
        /// </summary>
        public List<DiscoveredPrinter> GetAllKnownPrinters()
        {
            List<DiscoveredPrinter> printers = new List<DiscoveredPrinter>();

            foreach (var item in KnownBluetoothPrinters)
            {
                printers.Add(item.GetDiscoveredPrinterBluetooth());
            }
            foreach (var item in KnownNetworkPrinters)
            {
                printers.Add(item.GetDiscoveredPrinterNetwork());
            }
            foreach (var item in KnownSerialPrinters)
            {
                printers.Add(item.GetDiscoveredPrinterSerial());
            }
            foreach (var item in KnownUsbPrinters)
            {
                printers.Add(item.GetDiscoveredPrinterUsb());
            }

            return printers;
        }

        /// <summary>
        /// Empties the four histories in memory only; nothing is saved here and
        /// LastConnectedPrinter is left as it was.
        /// </summary>
        public void ClearKnownPrinters()
        {
            KnownSerialPrinters.Clear();
            KnownNetworkPrinters.Clear();
            KnownBluetoothPrinters.Clear();
            KnownUsbPrinters.Clear();
        }

        /// <summary>
        /// The type checks compare exact runtime types, so a subclass of any of the four accepted
        /// types falls through to the invalid type exception. The history setting is read from the
        /// shared instance, and LastConnectedPrinter is updated even when history is off.
        /// </summary>
        public void AddKnownPrinter(DiscoveredPrinter printer)
        {
            if (printer == null)
            {
                throw new ArgumentException("Discovered printer is null");
            }
            if (printer.GetType() == typeof(DiscoveredPrinterBluetooth))
            {
                DiscoveredPrinterBluetoothSerializable discoveredPrinterBluetooth = CreateBluetoothPrinter(printer);

                if (PrivaNorOptions.GetInstance().SavePrinterHistory)
                {
                    KnownBluetoothPrinters.Add(discoveredPrinterBluetooth);
                }

                LastConnectedPrinter.SetLastConnectedPrinter(discoveredPrinterBluetooth);
            }
            else if (printer.GetType() == typeof(DiscoveredPrinterNetwork))
            {
                DiscoveredPrinterNetworkSerializable discoveredPrinterNetwork = CreateNetworkPrinter(printer);

                if (PrivaNorOptions.GetInstance().SavePrinterHistory)
                {
                    KnownNetworkPrinters.Add(discoveredPrinterNetwork);
                }
                LastConnectedPrinter.SetLastConnectedPrinter(discoveredPrinterNetwork);
            }
            else if (printer.GetType() == typeof(ApiAdditions.DiscoveredPrinterSerial))
            {
                DiscoveredPrinterSerialSerializable discoveredPrinterSerial = CreateSerialPrinter(printer);

                if (PrivaNorOptions.GetInstance().SavePrinterHistory)
                {
                    KnownSerialPrinters.Add(discoveredPrinterSerial);
                }
                LastConnectedPrinter.SetLastConnectedPrinter(discoveredPrinterSerial);
            }
            else if (printer.GetType() == typeof(ApiAdditions.DiscoveredPrinterUsb))
            {
                DiscoveredPrinterUsbSerializable discoveredPrinterUsb = CreateUsbPrinter(printer);

                if (PrivaNorOptions.GetInstance().SavePrinterHistory)
                {
                    KnownUsbPrinters.Add(discoveredPrinterUsb);
                }
                LastConnectedPrinter.SetLastConnectedPrinter(discoveredPrinterUsb);
            }
            else
            {
                throw new ArgumentException("Invalid discovered printer type");
            }


            // Every successful call saves, so the new history entry and last connected printer
            // persist at once.
            PrivaNorOptions.Save();
        }

        private static DiscoveredPrinterSerialSerializable CreateSerialPrinter(DiscoveredPrinter printer)
        {
            // The printer's Address becomes PortName; the other serial settings are copied as they
            // are.
            return new DiscoveredPrinterSerialSerializable() { BaudRate = (printer as ApiAdditions.DiscoveredPrinterSerial).BaudRate, DataBits = (printer as ApiAdditions.DiscoveredPrinterSerial).DataBits, Handshake = (printer as ApiAdditions.DiscoveredPrinterSerial).Handshake, Parity = (printer as ApiAdditions.DiscoveredPrinterSerial).Parity, PortName = (printer as ApiAdditions.DiscoveredPrinterSerial).Address, StopBits = (printer as ApiAdditions.DiscoveredPrinterSerial).StopBits };
        }

        private static DiscoveredPrinterNetworkSerializable CreateNetworkPrinter(DiscoveredPrinter printer)
        {
            // Address is stored as IpAddress alongside the port.
            return new DiscoveredPrinterNetworkSerializable { Port = (printer as DiscoveredPrinterNetwork).Port, IpAddress = (printer as DiscoveredPrinterNetwork).Address};
        }

        private static DiscoveredPrinterBluetoothSerializable CreateBluetoothPrinter(DiscoveredPrinter printer)
        {
            // Address is stored as MacAddress together with the friendly name.
            return new DiscoveredPrinterBluetoothSerializable { FriendlyName = (printer as DiscoveredPrinterBluetooth).FriendlyName, MacAddress = (printer as DiscoveredPrinterBluetooth).Address };
        }

        private static DiscoveredPrinterUsbSerializable CreateUsbPrinter(DiscoveredPrinter printer)
        {
            // For USB only Address is kept, stored as Port.
            return new DiscoveredPrinterUsbSerializable { Port = (printer as ApiAdditions.DiscoveredPrinterUsb).Address};
        }

        public static PrivaNorOptions GetInstance()
        {
            if (instance == null)
            {
                // Assigned before Load, because Load copies into instance and would otherwise have
                // no object to write to.
                instance = new PrivaNorOptions();

                Load();
            }

            return instance;
        }
    }

    public class PrinterDisplayNames
    {
        /// <summary>
        /// Returns the address, with the friendly name added in parentheses for Bluetooth printers;
        /// for example an address X with friendly name Front gives X (Front).
        /// </summary>
        public static string GetPrinterDisplayName(DiscoveredPrinter printer)
        {
            string displayAddress = printer.Address;
            if (printer is DiscoveredPrinterBluetooth)
                displayAddress += " (" + (printer as DiscoveredPrinterBluetooth).FriendlyName + ")";
            return displayAddress;
        }
    }
}
