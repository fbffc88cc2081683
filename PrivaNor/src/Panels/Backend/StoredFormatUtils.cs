/*
 * Supplies the raw bytes of a label format and the variable fields inside it. fillFormatContents
 * loads the bytes according to where the format is stored and writes them into the
 * FormatDescription. extractVariablesFromContent decodes such bytes as UTF-8 and lets the printer
 * controller find the fields.
 */
using PrivaNor.Panels;
using PrivaNor.Utility;
using System.Collections.Generic;
using System.IO;
using ZSDK_API.Comm;
using ZSDK_API.Printer;
using ZSDK_API.Util.Internal;

namespace PrivaNor.Panels.Backend
{
	public class StoredFormatUtils
	{
		public static FieldDescriptionData[] extractVariablesFromContent(byte[] formatContents)
		{
			string contentStr = StringUtilities.GetString(formatContents, "utf-8");

			return PrinterController.getPrinterController().getVariables(contentStr);
	   }
		public static void fillFormatContents(FormatDescription formatDescription)
		{
			byte[] contents = null;

			// A source that matches none of the cases leaves formatContents set to null.
			switch(formatDescription.formatSource)
			{
				case FORMAT_SOURCE.CANNED:
				{
					Dictionary<string, string> canned;
					
					// Canned formats are looked up by name in the set for the printer's current
					// language; the dictionary indexer throws KeyNotFoundException for a name that
					// is not in that set.
					if(PrinterController.getPrinterController ()
						.getLanguage() == PrinterLanguage.ZPL)
					{
						canned = new CannedFormatsZpl().getFormats();
					} 
					else
					{
						canned = new CannedFormatsCpcl().getFormats();
					}
					
					contents = StringUtilities.GetBytes(canned[formatDescription.formatName]);
					break;
				}
				case FORMAT_SOURCE.PHONE:
				{
					// Phone formats are files named after the format, inside the configured labels
					// directory.
					FileStream openFile = File.OpenRead(PrivaNorOptions.GetInstance().LabelsDirectory + 
						"\\" + formatDescription.formatName);
					BinaryReader reader = new BinaryReader(openFile);
					byte[] data = new byte[openFile.Length];
				
					reader.Read(data, 0, (int)openFile.Length);
					contents = data;
					openFile.Close();
					reader.Close();
					break;
				}
				case FORMAT_SOURCE.PRINTER:
				{
					contents = PrinterController.getPrinterController().
					getFormatContents(formatDescription.formatName);
					break;
				}
			}

			formatDescription.formatContents = contents;
		}
	}
}
