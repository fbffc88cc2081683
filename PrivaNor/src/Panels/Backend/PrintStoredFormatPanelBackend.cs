/*
 * Prints a stored or built-in label format on the connected printer by one of four paths: recall
 * by name, download then recall, local variable merge, or a raw send. Every helper reads the
 * current language from the PrinterController singleton and treats any language other than ZPL as
 * CPCL, so the language must be known before printFormat runs. Format bytes are decoded as UTF-8
 * text for searching and merging. Merged text is rebuilt piece by piece in a MemoryStream as
 * UTF-8. For ZPL, the download test and the name extractor use the same ^DF search.
 */
using System;
using System.Collections.Generic;
using PrivaNor.Panels;
using System.Text.RegularExpressions;
using System.Linq;
using PrivaNor.Utility;
using ZSDK_API.Printer;
using System.IO;
using ZSDK_API.Util.Internal;

namespace PrivaNor.Panels.Backend
{
    public class PrintStoredFormatPanelBackend
    {
        /// <summary>
        /// The four paths are checked in order. A format already on the printer is recalled by
        /// name. Contents that define a format are downloaded, then recalled by the extracted name,
        /// and nothing prints if no name is found. Built-in formats get variables merged in and are
        /// sent quantity times. Anything else is sent once as is, ignoring vars and quantity.
        /// </summary>
        public void printFormat(FormatDescription formatDescription, Dictionary<int, String> vars, int quantity)
        {
            // printerHasFormat only looks at formatSource, so a PRINTER source is recalled by name
            // without asking the printer whether it holds the format.
            if (printerHasFormat(formatDescription))
            {
                PrinterController.getPrinterController().printFormat(formatDescription.formatName, vars, quantity);
            }
            else if (doesContainDownloadFormatCommand(formatDescription.formatContents))
            {
                String formatName = getFormatName(formatDescription.formatContents);
                // An empty name skips the download as well, so nothing reaches the printer on this
                // path.
                if (!formatName.Equals(""))
                {
                    // The download must come before the recall so the printer already holds the
                    // format when printFormat asks for it by name.
                    PrinterController.getPrinterController().sendCommand(formatDescription.formatContents);
                    PrinterController.getPrinterController().printFormat(formatName, vars, quantity);
                }
            }
            else if (formatDescription.formatSource == FORMAT_SOURCE.CANNED)
            {
                String mergedFormat = mergeVariables(formatDescription, vars);
                // An empty result, such as ZPL text without an ^XZ end marker, means nothing is
                // sent.
                if (!mergedFormat.Equals(String.Empty))
                {
                    // The whole merged text is sent once per copy; a quantity of zero or less
                    // sends nothing.
                    for (int i = 0; i < quantity; ++i)
                        PrinterController.getPrinterController().sendCommand(mergedFormat);
                }
            }
            else
            {
                PrinterController.getPrinterController().sendCommand(formatDescription.formatContents);
            }
        }

        private String mergeVariables(FormatDescription formatDescription, Dictionary<int, String> vars)
        {
            // The language picks the placeholder style. ZPL gets ^FN field data inserted, and any
            // other language is merged as CPCL with backslash-pair placeholders.
            PrinterLanguage language = PrinterController.getPrinterController().getLanguage();
            String formatContents = StringUtilities.GetString(formatDescription.formatContents, "utf-8");
            if (language.Equals(PrinterLanguage.ZPL))
            {
                return mergeVariablesZpl(formatContents, vars);
            }
            else
            {
                return mergeVariablesCpcl(formatContents, vars);
            }
        }

        private String mergeVariablesZpl(String formatContents, Dictionary<int, String> vars)
        {
            // Variables go just before the end marker, either ^XZ or its internally prefixed form,
            // so they fall inside the format. Without a marker the method returns empty.
            int indexOfXz = StringUtilities.IndexOf(formatContents, new String[] { "^XZ", ZPLUtilities.ZPL_INTERNAL_FORMAT_PREFIX + "XZ" }, 0);
            if (indexOfXz == -1)
                return "";
            MemoryStream ms = new MemoryStream();
            // The index is a character offset, so the text is cut before it is encoded.
            writeHelper(ms, formatContents.Substring(0, indexOfXz));
            // Keys are written in the dictionary's enumeration order. An empty dictionary leaves
            // the text unchanged apart from the UTF-8 round trip.
            int[] keys = vars.Keys.ToArray<int>();
            for (int i = 0; i < keys.Length; ++i)
            {
                // For vars {3: "Bob"} this writes the decorated ^FN, then 3, the decorated ^FD,
                // then Bob, and the decorated ^FS with CRLF, so field 3 receives Bob.
                writeHelper(ms, ZPLUtilities.DecorateWithFormatPrefix("^FN"));
                writeHelper(ms, keys[i].ToString());
                writeHelper(ms, ZPLUtilities.DecorateWithFormatPrefix("^FD"));
                writeHelper(ms, vars[keys[i]]);
                writeHelper(ms, ZPLUtilities.DecorateWithFormatPrefix("^FS\r\n"));
            }
            // The rest of the text, starting with the end marker itself, follows the inserted
            // fields.
            writeHelper(ms, formatContents.Substring(indexOfXz));
            return StringUtilities.GetString(ms.ToArray(), "utf-8");
        }

        private String mergeVariablesCpcl(String formatContents, Dictionary<int, String> vars)
        {
            MemoryStream ms = new MemoryStream();
            // The C# literal is two backslash characters, and each such pair is one placeholder.
            int currentIndex = StringUtilities.IndexOf(formatContents, new String[] { "\\\\" }, 0);
            int previousIndex = 0;
            // Placeholders are numbered from 1 in order of appearance, where each \\ below is two
            // backslashes. NAME \\ ON \\ with vars {1: "Ann", 2: "Mon"} becomes NAME Ann ON Mon. A
            // placeholder with no matching key makes the dictionary indexer throw
            // KeyNotFoundException.
            int currentVariableKey = 1;
            while (currentIndex > -1)
            {
                writeHelper(ms, formatContents.Substring(previousIndex, currentIndex - previousIndex));
                writeHelper(ms, vars[currentVariableKey]);
                previousIndex = currentIndex + 2;  // '\' and '\' take up 2 characters
                currentVariableKey++;
                currentIndex = StringUtilities.IndexOf(formatContents, new String[] { "\\\\" }, previousIndex);
            }
            // The text after the last placeholder is copied last, or all of it when there is no
            // placeholder.
            writeHelper(ms, formatContents.Substring(previousIndex));
            return StringUtilities.GetString(ms.ToArray(), "utf-8");
        }

        private void writeHelper(MemoryStream ms, String s)
        {
            // Each piece is encoded on its own and appended, so the stream holds the joined UTF-8
            // bytes that the callers decode once at the end.
            byte[] bytes = StringUtilities.GetBytes(s, "utf-8");
            ms.Write(bytes, 0, bytes.Length);
        }

        /// <summary>
        /// Returns an empty string when no name is found, and printFormat relies on that to skip
        /// both download and print.
        /// </summary>
        public String getFormatName(byte[] formatContents)
        {
            String content = StringUtilities.GetString(formatContents, "utf-8");
            PrinterLanguage currentLanguage = PrinterController.getPrinterController().getLanguage();
            if (currentLanguage.Equals(PrinterLanguage.ZPL))
            {
                return retrieveFormatNameFromZplContent(content);
            }
            else
            {
                return retrieveFormatNameFromCpclContent(content);
            }
        }

        /// <summary>
        /// Under CPCL, either "! DF" or one of the CIS download commands counts as a download.
        /// </summary>
        public static bool doesContainDownloadFormatCommand(byte[] formatContents)
        {
            String content = StringUtilities.GetString(formatContents, "utf-8");
            PrinterLanguage currentLanguage = PrinterController.getPrinterController().getLanguage();
            if (currentLanguage.Equals(PrinterLanguage.ZPL))
            {
                return !indexOfZplDF(content).Equals(-1);
            }
            else
            {
                return !indexOfCpclDF(content).Equals(-1) || !indexOfCpclCIS(content).Equals(-1);
            }
        }

        public Boolean printerHasFormat(FormatDescription formatDescription)
        {
            return formatDescription.formatSource == FORMAT_SOURCE.PRINTER;
        }

        public String retrieveFormatNameFromZplContent(String formatContent)
        {
            // Example: in ^XA^DFE:SHIP.ZPL^FS, ^DF is at 3, the name starts at 6 and the next ^ is
            // at 16, giving the 10 characters E:SHIP.ZPL.
            int indexOfDf = indexOfZplDF(formatContent);
            if (indexOfDf != -1)
            {
                const int DF_COMMAND_LENGTH = 3; // "^DF" = 3
                int endOfDfContents = StringUtilities.IndexOf(formatContent, new String[] { "^", ZPLUtilities.ZPL_INTERNAL_FORMAT_PREFIX },
                    indexOfDf + DF_COMMAND_LENGTH); // find the start of the next zpl command after "^DF"
                int startOfFormatName = indexOfDf + DF_COMMAND_LENGTH;

                int formatNameLength = endOfDfContents - startOfFormatName;
                string s = formatContent.Substring(startOfFormatName, formatNameLength);
                return s.Trim();
            }
            else
            {
                return ""; // empty if not found
            }
        }

        private static int indexOfZplDF(String contents)
        {
            // The search runs on an upper-cased copy so ^df also matches, and callers apply the
            // returned index to the original text.
            return StringUtilities.IndexOf(contents.ToUpper(), new String[] { "^DF", ZPLUtilities.ZPL_INTERNAL_FORMAT_PREFIX + "DF" }, 0);
        }

        public String retrieveFormatNameFromCpclContent(String formatContent)
        {
            int indexOfDf = indexOfCpclDF(formatContent);
            if (indexOfDf != -1)
            {
                const int DF_COMMAND_LENGTH = 4; // "! DF" = 4
                // The name runs from after "! DF" to the line end or the end of the text, trimmed.
                // For example, "! DF SHIP.FMT\r\n" gives "SHIP.FMT".
                int endOfDfContents = formatContent.IndexOf("\n", indexOfDf + DF_COMMAND_LENGTH); // find the end of the DF command
                if (endOfDfContents == -1)
                    endOfDfContents = formatContent.Length;
                int startOfFormatName = indexOfDf + DF_COMMAND_LENGTH;

                int formatNameLength = endOfDfContents - startOfFormatName;
                string s = formatContent.Substring(startOfFormatName, formatNameLength);
                return s.Trim();
            }
            else
            {
                // Since .+ stops at line breaks, when each line has text the capture is the second
                // line after the "! CISD" line, and whitespace such as a line break must follow
                // it. Content found only through CISSF or CISBF, with no "! CISD", matches neither
                // branch and yields an empty name.
                Match match = Regex.Match(formatContent, "! CISD.+[\\s]+.+[\\s]+(.+)[\\s]+"); // we assume that the next line content contains the file name

                if (match.Success && match.Groups.Count > 1)
                    return match.Groups[1].Value.Trim();
            }
            return ""; // empty if not found
        }

        private static int indexOfCpclDF(String contents)
        {
            // The match is exact and case-sensitive, with one space between ! and DF.
            return contents.IndexOf("! DF");
        }

        private static int indexOfCpclCIS(String contents)
        {
            // Any of these three substrings marks the content as a CPCL download.
            String[] downloadFormat = { "! CISDF", "CISSF", "CISBF" };
            return StringUtilities.IndexOf(contents, downloadFormat, 0);
        }
    }
}
