using System.Collections.Generic;

namespace PrivaNor.Utility
{
    /// <summary>
    /// The built-in label formats in CPCL, under the same keys as CannedFormatsZpl. Variable fields
    /// are written as two backslashes and are filled in order of appearance, starting at 1.
    /// </summary>
    public class CannedFormatsCpcl
    {
        private Dictionary<string, string> formats = new Dictionary<string, string>();

        public CannedFormatsCpcl()
        {
            initializeCannedFormats();
        }

        /// <summary>
        /// Returns the live dictionary, not a copy.
        /// </summary>
        public Dictionary<string, string> getFormats()
        {
            return formats;
        }

        private void initializeCannedFormats()
        {
            //Main Page
            formats.Add("4x6",
                "! 0 200 200 1200 1\r\n" +
                "PW 812\r\n" +
                "T 4 0 204 40 PrivaNor\r\n" +
                "T 4 0 189 150 Smart Phone printing\r\n" +
                "T 4 0 296 210 made easy\r\n" +
                "BOX 31 739 781 944 8\r\n" +
                "T 7 0 300 780 Barcodes  - Text\r\n" +
                "T 7 0 354 814 Graphics\r\n" +
                "T 7 0 279 848 Line / Boxes / Circles\r\n" +
                "T 7 0 175 990 No need to learn printer commands!\r\n" +
                "T 7 0 184 1028 Print from your phone with a click!\r\n" +
                "BARCODE 128 3 1 76 57 1090 Northwind Labs\r\n" +
                "PRINT\r\n");

            //Demo Page - First and Last Name (NAME): field 1 is the first name, field 2 the last name
            formats.Add("NAME",
                "! 0 200 200 400 1\r\n" +
                "PW 609\r\n" +
                "BOX 5 17 606 396 8\r\n" +
                "T 4 0 258 40 Northwind Labs\r\n" +
                "T 4 0 26 190 \\\\\r\n" +
                "T 4 0 26 250 \\\\\r\n" +
                "B PDF-417 403 300 XD 2 YD 4 C 2 S 2\r\n" +
                "Northwind Labs\r\n" +
                "ENDPDF\r\n" +
                "PRINT\r\n");

            //Test Page
            formats.Add("TEST",
                "! 0 200 200 400 1\r\n" +
                "BOX 17 16 396 387 8\r\n" +
                "T 4 3 65 150 TEST\r\n" +
                "PRINT\r\n");

            //Traffic Ticket Demo (TICKET): fields are priors, plate, citation, first name, last name,
            //address
            formats.Add("TICKET",
                "! 0 200 200 400 1\r\n" +
                "PW 609\r\n" +
                "BOX 15 10 606 400 8\r\n" +
                "T 4 0 170 20 Traffic Ticket Demo\r\n" +
                "T 7 0 173 70 Priors:\r\n" +
                "T 7 0 260 70 \\\\\r\n" +
                "T 7 0 37 125 Plate #:\r\n" +
                "T 7 0 55 165 \\\\\r\n" +
                "T 7 0 307 125 Citation:\r\n" +
                "T 7 0 324 165 \\\\\r\n" +
                "T 7 0 37 205 First Name:\r\n" +
                "T 7 0 55 250 \\\\\r\n" +
                "T 7 0 312 205 Last Name:\r\n" +
                "T 7 0 324 250 \\\\\r\n" +
                "T 7 0 37 290 Address:\r\n" +
                "T 7 0 55 335 \\\\\r\n" +
                "PRINT\r\n");
        }
    }
}
