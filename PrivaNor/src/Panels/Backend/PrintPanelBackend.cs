/*
 * Builds the list of label formats offered for printing from up to three sources, chosen by the
 * RetrieveLabelsFrom option: canned formats for the printer's language, files in the labels
 * directory, and formats stored on the printer. GetAvailableFormatsList fills one shared list by
 * calling addFormatsOnPhone and then addFormatsOnPrinter. The three name getters are virtual, so a
 * subclass can replace any source.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;

using PrivaNor.Utility;

using ZSDK_API.Printer;

namespace PrivaNor.Panels.Backend
{
    public class PrintPanelBackend
    {
        public List<FormatDescription> GetAvailableFormatsList()
        {
            List<FormatDescription> resultList =
                new List<FormatDescription>();

            // Call order sets list order: with Both, entries come as canned, then directory files,
            // then printer formats.
            addFormatsOnPhone(resultList);
            addFormatsOnPrinter(resultList);

            return resultList;
        }

        private void addFormatsOnPrinter(List<FormatDescription> retVal)
        {
            // Adds entries only when the option is Both or Printer; for Phone the list is left
            // unchanged.
            if (PrivaNorOptions.GetInstance().RetrieveLabelsFrom ==
                PrivaNorOptions.RetrieveLabelsLocation.Both ||
                PrivaNorOptions.GetInstance().RetrieveLabelsFrom ==
                PrivaNorOptions.RetrieveLabelsLocation.Printer)
            {
                List<String> printerFormatNames = getPrinterFormatsNames();
                foreach (string formatName in printerFormatNames)
                {
                    // Each printer-side name is tagged with the PRINTER source and the
                    // formatFromPrinter resource.
                    retVal.Add(new FormatDescription(
                        formatName,
                        FORMAT_SOURCE.PRINTER,
                        Properties.Resources.formatFromPrinter));
                }
            }

        }

        private void addFormatsOnPhone(List<FormatDescription> retVal)
        {
            // Adds entries only when the option is Both or Phone.
            if (PrivaNorOptions.GetInstance().RetrieveLabelsFrom ==
                PrivaNorOptions.RetrieveLabelsLocation.Both ||
                PrivaNorOptions.GetInstance().RetrieveLabelsFrom ==
                PrivaNorOptions.RetrieveLabelsLocation.Phone)
            {
                List<String> cannedFormatNames = getCannedFormatsNames();
                foreach (String formatName in cannedFormatNames)
                {
                    // Canned and directory formats share the formatFromPhone resource but carry
                    // different source tags, CANNED and PHONE.
                    retVal.Add(new FormatDescription(
                        formatName,
                        FORMAT_SOURCE.CANNED,
                        Properties.Resources.formatFromPhone));
                }

                List<String> phoneFormatNames = getPhoneFormatsNames(PrivaNorOptions.GetInstance().LabelsDirectory);
                foreach (string formatName in phoneFormatNames)
                {
                    retVal.Add(new FormatDescription(
                        formatName,
                        FORMAT_SOURCE.PHONE,
                        Properties.Resources.formatFromPhone));
                }
            }
        }
        
        public virtual List<String> getCannedFormatsNames()
        {
            List<string> retVal = new List<string>();
            string[] cannedLabelNames = null;

            // Picks the canned set by printer language: ZPL gets the ZPL set, and any other
            // language gets the CPCL set.
            if (PrinterController.getPrinterController().getLanguage() == PrinterLanguage.ZPL)
            {
                // Only the dictionary keys are kept, as format names.
                cannedLabelNames = new List<String>(new CannedFormatsZpl().getFormats().Keys).ToArray();
            }
            else
            {
                cannedLabelNames = new List<String>(new CannedFormatsCpcl().getFormats().Keys).ToArray();
            }
            retVal.AddRange(cannedLabelNames);
            return retVal;
        }

        public virtual List<String> getPhoneFormatsNames(String pathOfFormats)
        {
            List<String> retVal = new List<string>();
            try
            {
                DirectoryInfo d = new DirectoryInfo(pathOfFormats);
                // The "*.*" pattern lists the files directly in the directory, with no
                // subdirectories, and only bare file names are kept, not full paths.
                FileInfo[] Files = d.GetFiles("*.*");
                foreach (FileInfo file in Files)
                {
                    retVal.Add(file.Name);
                }
            }
            catch (Exception)
            { }
            // Any exception, such as a missing directory or a null or invalid path, is swallowed,
            // and whatever names were added before it are returned, often none.
            return retVal;
        }
        
        protected virtual List<String> getPrinterFormatsNames()
        {
            List<String> retVal = new List<string>();

            // Names come from the PrinterController singleton and are copied into a new list.
            retVal.AddRange(PrinterController.getPrinterController().getListOfPrinterFormatNames());

            return retVal;
        }
    }
}
