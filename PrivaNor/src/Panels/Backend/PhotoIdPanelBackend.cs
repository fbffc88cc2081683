/*
 * Prints a photo ID label: scales the photo to 40% of the printer's print width, then sends either
 * CPCL or ZPL commands through the shared PrinterController, depending on the printer's current
 * language. Both paths lay out the same parts, each placed at a percentage of the print width: a
 * stripe across the top, the photo at the left, a second stripe below it, the two names at the
 * right and a QR code holding the full name.
 */
using System;
using System.Text;
using Color = System.Drawing.Color;
using Bitmap = System.Drawing.Bitmap;

using ZSDK_API.Printer;
using PrivaNor.Utility;
using ZSDK_API.Util.Internal;

namespace PrivaNor.Panels.Backend
{
    public static class PhotoIdPanelBackend
    {
        public static void printPhotoIdLabel(string firstname, string lastname, Bitmap photo)
        {
            Bitmap stripes = PrivaNor.Properties.Resources.ZebraStripes;

            int printWidth = PrinterController.getPrinterController().GetPrintWidth();
            // Multiplies before dividing so integer division only drops the final fraction; an
            // 832-dot width gives 332.
            int desiredImageWidth = printWidth * 40 / 100;
            // Uses double arithmetic so the scale keeps its fraction, e.g. 332 / 600 = 0.553 for a
            // photo 600 pixels wide.
            double ratio = (double)(desiredImageWidth) / (double)photo.Width;
            // Keeps the aspect ratio, truncating: an 800-pixel-high photo becomes 442 dots.
            int desiredImageHeight = (int)(photo.Height * ratio);

            try
            {
                if (PrinterController.getPrinterController().getLanguage() == PrinterLanguage.CPCL)
                {
                    printPhotoIdLabelCpcl(printWidth, firstname, lastname, desiredImageWidth, desiredImageHeight, stripes, photo);
                }
                else
                {
                    printPhotoIdLabelZpl(printWidth, firstname, lastname, desiredImageWidth, desiredImageHeight, stripes, photo);
                }
            }
            finally
            {
                // Both print paths have finished with the stripes bitmap by this point, or failed,
                // so it must not be used after this line.
                stripes.Dispose();
            }
        }

        private static void printPhotoIdLabelZpl(int printWidth, string firstname, string lastname, int desiredImageWidth, int desiredImageHeight, Bitmap stripesImage, Bitmap photo)
        {
            // Font height scales from 58 dots at an 832-dot width; 576 gives 40.
            int textSize = printWidth * 58 / 832;
            // Adds one magnification step per full 200 dots above 200: 832 gives 4, 576 gives 2,
            // and 200 or less stays at 1.
            int qrScaling = 1 + Math.Max(0, (printWidth - 200) / 200);

            // A name over ten characters shrinks both text lines by a third, 58 to 38.
            if (firstname.Length > 10 || lastname.Length > 10)
                textSize = textSize * 2 / 3;

            PrinterController printerController = PrinterController.getPrinterController();

            // Opens the format before the images are sent; the closing ^XZ comes at the end of the
            // text block.
            printerController.sendCommand(ZPLUtilities.DecorateWithFormatPrefix("^XA"));
            printerController.PrintImage(stripesImage, 0, 0, printWidth, printWidth * 5 / 100, true);
            printerController.PrintImage(photo, printWidth * 5 / 100, printWidth * 10 / 100, desiredImageWidth, desiredImageHeight, true);
            // The photo ends at 10% of the width plus its height, so this stripe starts 5% of the
            // width below it.
            printerController.PrintImage(stripesImage, 0, printWidth * 15 / 100 + desiredImageHeight, printWidth, printWidth * 5 / 100, true);

            StringBuilder s = new StringBuilder();
            s.Append(ZPLUtilities.DecorateWithFormatPrefix("^FO" + (printWidth * 50 / 100) + "," + (printWidth * 10 / 100) + "\r\n"));
            s.Append(ZPLUtilities.DecorateWithFormatPrefix("^A0," + textSize + "," + (textSize * 25 / 32) + "\r\n"));
            s.Append(ZPLUtilities.DecorateWithFormatPrefix("^FD" + firstname + "^FS\r\n"));
            s.Append(ZPLUtilities.DecorateWithFormatPrefix("^FO" + (printWidth * 50 / 100) + "," + (printWidth * 19 / 100) + "\r\n"));
            s.Append(ZPLUtilities.DecorateWithFormatPrefix("^A0," + textSize + "," + (textSize * 25 / 32) + "\r\n"));
            s.Append(ZPLUtilities.DecorateWithFormatPrefix("^FD" + lastname + "^FS\r\n"));
            s.Append(ZPLUtilities.DecorateWithFormatPrefix("^FO" + (printWidth * 65 / 100) + "," + (printWidth * 28 / 100) + "\r\n"));
            // Normal orientation, QR model 2, magnification from qrScaling.
            s.Append(ZPLUtilities.DecorateWithFormatPrefix("^BQN,2," + qrScaling + "\r\n"));
            s.Append(ZPLUtilities.DecorateWithFormatPrefix("^FDA," + firstname + " " + lastname + "^FS\r\n"));
            s.Append(ZPLUtilities.DecorateWithFormatPrefix("^XZ"));
            printerController.sendCommand(s.ToString());
        }

        private static void printPhotoIdLabelCpcl(int printWidth, string firstname, string lastname, int desiredImageWidth, int desiredImageHeight, Bitmap zebraStripesImage, Bitmap photo)
        {
            int textScaling;
            int qrScaling;

            // Three width bands pick text and QR sizes; below 400 dots the names are also cut to
            // eight characters to fit.
            if (printWidth < 400)
            {
                textScaling = 0;
                qrScaling = 2;
                if (firstname.Length > 8)
                    firstname = firstname.Substring(0, 8);
                if (lastname.Length > 8)
                    lastname = lastname.Substring(0, 8);
            }
            else if (printWidth < 600)
            {
                textScaling = 2;
                qrScaling = 3;
            }
            else
            {
                textScaling = 3;
                qrScaling = 4;
            }

            // Only the two wider bands shrink for names over ten characters; the narrow band is
            // already at size 0 with names cut to eight.
            if (textScaling > 1)
            {
                if (firstname.Length > 10 || lastname.Length > 10)
                    textScaling--;
            }

            PrinterController printerController = PrinterController.getPrinterController();

            // Label height is the bottom edge of the lower stripe, 20% of the width plus the photo
            // height: 608 for 832 dots and a 442-dot photo.
            printerController.sendCommand("! 0 200 200 " + (desiredImageHeight + (printWidth * 20 / 100)) + " 1");
            printerController.sendCommand("CONTRAST 0");

            printerController.PrintImage(zebraStripesImage, 0, 0, printWidth, printWidth * 5 / 100, true);
            printerController.PrintImage(photo, printWidth * 5 / 100, printWidth * 10 / 100, desiredImageWidth, desiredImageHeight, true);
            printerController.PrintImage(zebraStripesImage, 0, printWidth * 15 / 100 + desiredImageHeight, printWidth, printWidth * 5 / 100, true);

            // The names sit 2% of the width higher than in the ZPL layout, at 8% and 17%.
            printerController.sendCommand("TEXT 5 " + textScaling + " " + (printWidth * 50 / 100) + " " + (printWidth * 8 / 100) + " " + firstname);
            printerController.sendCommand("TEXT 5 " + textScaling + " " + (printWidth * 50 / 100) + " " + (printWidth * 17 / 100) + " " + lastname);
            // QR model 2 with unit size qrScaling; the data line and ENDQR must follow before FORM
            // and PRINT end the label.
            printerController.sendCommand("B QR " + (printWidth * 65 / 100) + " " + (printWidth * 30 / 100) + " M 2 U " + qrScaling);
            printerController.sendCommand("MA," + firstname + " " + lastname);
            printerController.sendCommand("ENDQR");
            printerController.sendCommand("FORM");
            printerController.sendCommand("PRINT");
        }
    }
}
