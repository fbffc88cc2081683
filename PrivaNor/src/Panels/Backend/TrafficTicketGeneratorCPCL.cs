/*
 * Builds and prints a fixed-layout CPCL traffic ticket. generateFormat fills the citation, plate
 * number and violator fields into one label body. printTicket sends that body, optionally draws a
 * signature image, and only then sends PRINT, so the signature lands on the same label.
 */
using System;
using PrivaNor.Utility;
using System.Drawing;

namespace PrivaNor.Panels.Backend
{
    public class TrafficTicketGeneratorCPCL
    {

            public static void printTicket(TrafficTicketScreenViolators thisViolator, String licenseNumber, String citation, Image signature)
            {
                PrinterController pc = PrinterController.getPrinterController();
                pc.sendCommand(generateFormat(thisViolator, licenseNumber, citation));
                
                if (signature != null)
                    printSignature(signature);
                // The format text ends without PRINT, so the signature has to be sent before this
                // line to appear on the label.
                pc.sendCommand("PRINT");
            }

            public static String generateFormat(TrafficTicketScreenViolators thisViolator, String licenseNumber, String citation)
            {
                // A null violator becomes a blank one so its four fields print empty; a null
                // licenseNumber or citation also concatenates as empty text.
                if (thisViolator == null)
                {
                    thisViolator = new TrafficTicketScreenViolators("", "", "", "");
                }

                string format = "! 0 200 200 930 1\r\nPW 384\r\nTONE 0\r\nSPEED 2\r\nON-FEED IGNORE\r\nNO-PACE\r\nPOSTFEED 152\r\nJOURNAL\r\nBOX 11 6 376 797 8\r\nT 5 1 85 27 Traffic Ticket Demo\r\nT 5 1 75 89 "+citation+"\r\nT 5 0 35 522 Priors:\r\nT 5 0 35 421 Address:\r\nT 5 0 35 342 Last Name:\r\nT 5 0 35 257 First Name:\r\nT 5 0 35 175 Plate #:\r\nT 5 0 64 210 "+licenseNumber+"\r\nT 5 0 64 290 "+thisViolator.firstName+"\r\nT 5 0 64 374 "+thisViolator.lastName+"\r\nT 5 0 64 466 "+thisViolator.address+"\r\nT 5 0 64 558 "+thisViolator.priors+"\r\nB PDF-417 54 639 XD 3 YD 4 C 1 S 0\r\nZebra Technologies makes printing from Smart Phones easy!\r\nENDPDF\r\nBOX 11 789 376 920 8";

                return format;
            }

            private static void printSignature(Image signature)
            {
                Bitmap bmp = new Bitmap(signature);

                // The 340 by 104 image placed at 26,804 ends at 366,908, which is inside the lower
                // BOX drawn from 11,789 to 376,920.
                int x = 26;
                int y = 804;
                int width = 340;
                int height = 104;
                using (bmp)
                    PrinterController.getPrinterController().PrintImage(bmp, x, y, width, height, true);
            }
            
        }
   
}
