/*
 * Prints a two-line name badge on the current printer, in the command language that printer
 * reports. For ZPL it sends a stored format with two numbered fields, then prints that format with
 * the names mapped to those fields. For CPCL it streams one label in two chunks and draws a logo
 * bitmap between them. Both paths use the shared PrinterController, so a printer connection must
 * already exist before printNameBadge is called.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using PrivaNor.Properties;
using PrivaNor.Utility;

namespace PrivaNor.Panels.Backend
{

    public class NameBadgeBackend
    {
        /// <summary>
        /// Every language other than CPCL takes the ZPL path. No exceptions are caught here, so
        /// send failures reach the caller.
        /// </summary>
        public void printNameBadge(string firstName,string lastName)
        {
            PrinterController controller = PrinterController.getPrinterController();
            if (controller.getLanguage() == ZSDK_API.Printer.PrinterLanguage.CPCL)
            {
                printNameBadgeCPCL(firstName, lastName, controller);
            }
            else
            {
                printNameBadgeZPL(firstName, lastName, controller);
            }
        }

        static void printNameBadgeZPL(string firstName, string lastName, PrinterController controller)
        {
            // The ^DF command stores this format on the printer under R:NAME.ZPL. The quoted texts
            // after ^FN11 and ^FN12 belong to the stored format; the real names arrive later
            // through printFormat.
            String zpl = "^XA\r\n^DFR:NAME.ZPL^FS\r\n^FS\r\n^FO0,0^GFA,06144,06144,00032,:Z64:eJztmDFvGzcUgHmmEXYwzIweDDNAf0A9KoAhdijQP1GgBjp0VTcZEES6KqChg35CMxbukD1DRUGDxvQfhOkNKtIhNDSYjRmyj3fSSafjuUO31pxkff70ju/I93iH0ON4HI/j/zxuWoYscRZahio5beO25KyNu3/Jfcn5P3Cx+ftu/x/2fI2SfO07hvBD/h98PxP1+GqI2JsH/MyhMHkgfuayMJm2+p5aEia1H6jFd9SQwCZt/r1lmgVG2/xFwc+YaPHHlmvuz7rTFp8YoYS7uGjzqQkyuE6nZf4euApWz1uu31MNvpU/tlz/gEXf7N2hyvcDHn29t5Yq3zrgqoXDd7rkqr6AtvHfOh7nr/a2UuXnlhvIn8IpDv4cfG6YImn/HrhlhiqWjr9cgM8M/o2n/ckYfGozH5K+p2PHHHHYi6Tv6cRRhy1xPOlbSsDODDEs6Ws68cRjQ3WSC8VIwIEoptK+opOQeeCyfnv9jo8ckRyl86f5OEhHZTfNhWbjoIAP23w2Ctoyaff4Jr5hszCzDPVP076lCnj3qQ2jZHzgYma6T2/DMuk7qvnIdDt5yN+n4ntIPDaD81VY3aV8jy3HZnieh1XSD9hxYga9b8PdIuWHkeVE2/7vNy/zpK+sIKbfv0QkvX+1HVLwn6W5CK43JMYOgI+Svit84LTGq/jODCn4CBGc9K32JT9OcVHyPvCztH9b+EP07OTT3QRW8W9V9CPHdyk/B247wM+/yZtchLmC+tgRqHc5v03588IXyFzO36bij2eBuBPg13Od8kcqci7NqMbr/hG/NmSkRcKfyDCO3NJRyvdUhpE/ZNeGkZRf8id8ZLuwkpvzj3wWnrC56cJOSPuz8D2dW/i0wzfxXcElnRtHf0j4FrgOmubGUnTfjA9bW2ih6eLWssPvEj5wCzxf2e4nphk/cijfZLkyFyeXoulzGcsvzle6c6L4Po8+jwV2udK9BOcl9zjPtelI1ogPjQNowPlSqf7ucWrtGy4jH+X5NdQwmvKhgIbZciFRrYWufWhcJHbP/LVEOu3jIJnNFwjr3RpZxQeumPvzdZJH/xpujxMLRFTCt0zpYOLWlFTu8J34RpjYexFDqfhQPLiNvftFSHABjXVAXezD2qd8SzX0r2LiDiXiAxdZaPIdP/I4AZuKb6kR0MUiNyiRf1g7QnIduUaJ/Fti4Q7ptc+aPtR/hc06Pm/40NrZTPZJ+ZVo+LF/aN0pAsudI1C1/8HXvbL51Y5AlQ8drH9Q+B8+a3ABR19qBonnjLUfJJS/xul7p36VnD3sS97CoX8NCawx0errbpxhA1fxDccOuC7PmrjhGz7y7Rz6D7329HbNXdbwoYB5et/wt/2PQAO52/Cm77EONLT7IdNiXHyRjg+cxycLB/fypccfCrnmwwxLbrDPFFcXsWRsfWV4bHwGwfrxGFH9rIvQzvlX9WjkGnYJgjZMFepsOfiw+GLdVcQhOMUhDPxA8m18c0Iil/EUeoZ6wM/hOLj17RG28XqZJcAt1gevXmq+je+Oso/x8iM/hQcxBdlSlQ9zPopJsWhqkTzOfKZp+BlV8WHOB8VVoLi/Iles2GhrP78PBYcdGjmG28F3uPjJQVpilkiwh198FeNzTbbxX/1acjj+wjOgzxwGTlUVv0O4LrKI0Gk5v8i383+ecxO5ROgC62PUgfiRb/yrZcmjn6nTmF+uD6vr6/61nNo4f/Ah+d0DuH88rqW1P7z6kheLBnyov4MM7h/84OeVb+m0WHQ3NzdTjf0vmr+DmvBuGjb+godNVXRfh/AxfnhTrb/u1Xu+/+RcW7/P73jx742xnX+Khp38P8T5pIVv3k+8XT3M7f57hTpnLdE370da37+sOWnjpuQHbfwFehz/9fE3Otg08w==:1B66";
            zpl += "^FO5,17^GB601,379,8^FS\r\n";
            zpl += "^FT26,243^A0N,56,55^FH\\^FN12\"First Name\"^FS\r\n";
            zpl += "^FT26,296^A0N,56,55^FH\\^FN11\"Last Name\"^FS\r\n";
            zpl += "^FT258,73^A0N,39,38^FH\\^FDZebra Technologies^FS\r\n";
            zpl += "^BY2,4^FT375,376^B7N,4,0,2,2,N^FH\\^FDZebra Technologies ^FS\r\n";
            zpl += "^XZ\r\n";
            zpl = ZSDK_API.Util.Internal.ZPLUtilities.DecorateWithFormatPrefix(zpl);

            // The format has to be on the printer before printFormat refers to R:NAME.ZPL, so it
            // is sent first.
            controller.sendCommand(zpl);
            Dictionary<int, string> fields = new Dictionary<int, string>();
            // Keys must match the ^FN numbers in the format. Field 11 is the lower line at y 296
            // and field 12 the upper line at y 243, so lastName goes to 11 and firstName to 12.
            fields.Add(11, lastName);
            fields.Add(12, firstName);
            controller.printFormat("R:NAME.ZPL", fields, 1);
        }


        /// <summary>
        /// The CPCL header sets offset 0, 200 by 200 dpi, a label height of 609 dots and one copy,
        /// with a 384-dot page width. PRINT only comes in the second chunk, so the image sent in
        /// between becomes part of the same label.
        /// </summary>
        static void printNameBadgeCPCL(string firstName,string lastName,PrinterController controller)
        {
            controller.SendToPrinter(
                "! 0 200 200 609 1\r\n" +
                "PW 384\r\n" +
                "TONE -25\r\n" +
                "SPEED 2\r\n" +
                "ON-FEED IGNORE\r\n" +
                "NO-PACE\r\n" +
                "POSTFEED 152\r\n" +
                "JOURNAL\r\n" +
                "00000E85\r\n" +
                "D06D\r\n"
            );

            Bitmap logo = Properties.Resources.zebraLogoNameBadgeRotated;
            // When the logo resource is missing, the badge still prints without it.
            if (logo != null)
            {
                controller.PrintImage(logo,200,30,164,231,true);
            }

            controller.SendToPrinter("\r\n" +
                "BOX 11 11 376 598 8\r\n" +
                "T270 5 2 196 30 "+stripLineBreaks(firstName)+"\r\n"+
                "T270 5 2 144 30 "+stripLineBreaks(lastName)+"\r\n"+
                "T270 5 2 77 129 Zebra Technologies\r\n" +
                "PRINT\r\n"
            );
        }

        /// <summary>
        /// Turns each CR and each LF into a space, so "A\r\nB" becomes "A  B" with two spaces. Null
        /// is returned unchanged, and the string concatenation then adds nothing for it.
        /// </summary>
        private static string stripLineBreaks(string value)
        {
            if (value == null)
            {
                return value;
            }
            return value.Replace("\r", " ").Replace("\n", " ");
        }
    }
}
