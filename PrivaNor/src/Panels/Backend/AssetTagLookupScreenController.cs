/*
 * Holds a fixed list of five tool assets and prints an asset tag for one of them. getNamesOfAssets
 * gives the names in array order for display. printAssetTag builds the label for whichever
 * language the shared PrinterController reports: a CPCL job using the rotated image, or a ZPL
 * format using the upright one. In both paths the image is sent between the opening and closing
 * parts of the label, so it lands on the same tag as the text, box and bar code.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using PrivaNor.Panels.Backend;
using PrivaNor.Properties;
using PrivaNor.Utility;
using PrivaNor.Widgets;
using ZSDK_API.Printer;
using ZSDK_API.Util.Internal;

namespace PrivaNor.Panels.Backend
{

    public class AssetTagLookupScreenController
    {
        /// <summary>
        /// Filled once per controller from getMockAssetItems; each item carries a display name, an
        /// upright and a rotated image resource name, and a description.
        /// </summary>
        public readonly AssetItem[] assets = getMockAssetItems();

        public AssetTagLookupScreenController() { }
        
        private static AssetItem[] getMockAssetItems()
        {
            return new AssetItem[] 
                {
                    new AssetItem("Screwdriver", "screwdriver", "screwdriverClockwiseRotated", "Phillips head #10"),
                    new AssetItem("Wrench", "wrench", "wrenchClockwiseRotated", "Steel Wrench, knurled adjust"),
                    new AssetItem("Needle Nose Pliers", "needleNosePliers", "needleNosePliersClockwiseRotated", "Needle, rubberized handle"),
                    new AssetItem("Crimping Pliers", "crimpingPliers", "crimpingPliersClockwiseRotated", "Metal ring crimping pliers"),
                    new AssetItem("Wire Cutter", "wirecutters", "wirecuttersClockwiseRotated", "Lineman's pliers")
                };
        }

        public string[] getNamesOfAssets()
        {
            string[] names = new string[assets.Length];
            for (int i = 0; i < assets.Length; i++)
            {
                names[i] = assets[i].itemName;
            }
            return names;
        }

        private static string stripLineBreaks(string value)
        {
            // Null passes through unchanged. CPCL commands end at a line break, so a CR or LF in
            // the text would cut the command short; each one becomes a space, so a CR LF pair
            // between two words leaves two spaces there.
            if (value == null)
            {
                return value;
            }
            return value.Replace("\r", " ").Replace("\n", " ");
        }

        private static string escapeZplFieldData(string value)
        {
            // Null passes through unchanged. The fields use ^FH\ so the printer reads a backslash
            // plus two hex digits as one byte; backslash, caret and tilde are written as their hex
            // codes so they print as text instead of acting as the escape or as ZPL command
            // prefixes. Backslash is replaced first so the backslashes added for ^ and ~ are not
            // escaped a second time.
            if (value == null)
            {
                return value;
            }
            return value.Replace("\\", "\\5C").Replace("^", "\\5E").Replace("~", "\\7E");
        }

        public void printAssetTag(string itemName, string itemDescription, string imagePath, string rotatedImagePath)
        {
            PrinterController printerController = PrinterController.getPrinterController();
            if (printerController.getLanguage() == PrinterLanguage.CPCL)
            {
                Image rotatedToolPic = ZebraImages.getEncodedImageResource(rotatedImagePath);
                StringBuilder command = new StringBuilder();

                // The opening CPCL header and settings are sent on their own before the image, so
                // the image is placed inside this label.
                command.Append("! 0 200 200 812 1");
                command.Append("\r\n");

                command.Append("PW 384");
                command.Append("\r\n");

                command.Append("TONE 0");
                command.Append("\r\n");

                command.Append("SPEED 2");
                command.Append("\r\n");

                command.Append("ON-FEED IGNORE");
                command.Append("\r\n");

                command.Append("NO-PACE");
                command.Append("\r\n");

                command.Append("POSTFEED 152");
                command.Append("\r\n");

                command.Append("JOURNAL");
                command.Append("\r\n");

                printerController.SendToPrinter(command.ToString());
                printerController.PrintImage((Bitmap)rotatedToolPic, 160, 320, 200, 200, true);

                // Clears the builder so the header is not sent again along with the text commands.
                command.Remove(0, command.Length);

                command.Append("\r\n");
                command.Append("BOX 11 6 376 797 8");
                command.Append("\r\n");

                // The name is used twice, as printed text and as the data of the vertical bar
                // code; on this path only line breaks are stripped, with no other escaping.
                command.Append("T270 5 1 287 29 " + stripLineBreaks(itemName));
                command.Append("\r\n");

                command.Append("BT OFF");
                command.Append("\r\n");

                command.Append("VB 128 1 30 46 34 510 " + stripLineBreaks(itemName));
                command.Append("\r\n");


                command.Append("T270 4 0 155 29 " + stripLineBreaks(itemDescription));
                command.Append("\r\n");

                command.Append("T270 4 0 214 29 Description");
                command.Append("\r\n");

                command.Append("T270 5 1 350 29 Part:");
                command.Append("\r\n");

                // PRINT ends the label started by the header, so it must be the last command sent.
                command.Append("PRINT");
                command.Append("\r\n");

                printerController.SendToPrinter(command.ToString());
            }
            else
            {
                Image toolPic = ZebraImages.getEncodedImageResource(imagePath);

                // ^XA opens the format ahead of the image, and the ^XZ at the end of the last send
                // closes it, so all three sends form one label.
                printerController.SendToPrinter(ZPLUtilities.DecorateWithFormatPrefix("^XA\r\n"));
                printerController.PrintImage((Bitmap)toolPic, 375, 120, 200, 200, true);
                StringBuilder command = new StringBuilder();

                command.Append("^FO5,17^GB601,379,8^FS");
                command.Append("^FT27,235^A0N,45,45^FH\\^FD" + escapeZplFieldData(itemName) + "^FS");            // Tool name
                command.Append("^FT213,89^A0N,45,45^FH\\^FDAsset Tag^FS");

                command.Append("^FT27,361^A0N,45,45^FH\\^FD" + escapeZplFieldData(itemDescription) + "^FS");    // Description
                command.Append("^FT27,171^A0N,34,33^FH\\^FDPart:^FS");						// Part
                command.Append("^FT27,300^A0N,34,33^FH\\^FDDescription^FS");

                // A Data Matrix bar code (^BX) carrying the escaped item name.
                command.Append("^BY80,80^FT575,128^BXB,5,200,0,0,1");
                command.Append("^FH\\^FD" + escapeZplFieldData(itemName) + "^FS");                                        // Bar code name

                command.Append("^XZ");        // Closing format command

                printerController.SendToPrinter(ZPLUtilities.DecorateWithFormatPrefix(command.ToString()));
            }
        }
    }

}
