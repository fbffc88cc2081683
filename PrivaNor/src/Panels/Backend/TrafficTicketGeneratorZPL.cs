/*
 * Composes a traffic-ticket label in ZPL and sends it to the printer. printTicket first sends the
 * stored template plus the field data as one command, then the optional signature image, then a
 * separate ^XZ command that ends the label, so the signature has to go between those two sends.
 * generateHeader fills the template's numbered ^FN fields with the violator, license and citation
 * values.
 */
using ZSDK_API.Comm;
using ZSDK_API.Printer;
using ZSDK_API.Util.Internal;
using PrivaNor.Utility;
using PrivaNor.Panels;
using System.Drawing;
using System.Text;


namespace PrivaNor.Panels.Backend
{
	public class TrafficTicketGeneratorZPL
	{
		/// <summary>
		/// Template with the format prefix applied; its ^FN11 to ^FN16 fields are the slots that
		/// addVariable fills.
		/// </summary>
		public static readonly string trafficTicketFormat =
		ZPLUtilities.DecorateWithFormatPrefix("^XA\r\n^FO32,0^GFA,02048,02048,00016,:Z64:\r\neJzt1E9r1EAUAPCE" +
		"KZ0elh3Fi4eYWfCuKT2Yw5BBEDz5HYoFPYltD0U03aymsB6kuXoo+kFUmrjQXEr7DWxqxD3Vje6hkY4ZJ6WZmVQQPAp9t19e3ps/zIxhXMT" +
		"/FIjrURi0ZfaHg5arU/+Kccv5oJ0fmuOWbTTR/clGaaD5PaF7mivi0919zT6jr98qM58FzTRrb5WMGlp/wphnnjNQFu36Xaj8zWfeLFLusD6" +
		"GBy13USTtW4x2MNJcYcvWHXRdovr3a7tq/L5NLWc+V/1tSlYXpsqoS1ZvTbelo03y4+aJcvqGLPWAWn9uu7nuqeU/NGaxMvHzQVf5mIh8R/" +
		"mr5y+Fcx+kd4jwZUt6z/OujwCR3vW8BeGg8aZHF9KuK92h9Ipui+JwsuXKegvj56m1rPI4Sibu6ljuF07jsfP5bmMPjYrJ8k4o8ygpxisbpsz" +
		"DjD2+35G2YeE/WLQMmQclvZG5jX17nuHtRUfmbZchnhXS2OoD/j2TRjYVvePGAcJIHPeBqQxiYSCNLmXif+koeumIiwYbD6NXopbhxmEUNafj" +
		"1KM0Df/mQ/Hhyx3O0zMXeb5fzzZsfJgf1AZnLlemXM8zRxy2mAfwzJXzU0y/RC/QjAvq+3L1Ca9ABgxgOGbtOcIZzEZhOOgltTdsXqLkECS" +
		"AJ/X+xIgXODbDESiNyliffhTbSWMTJDAT9U/fZVAMl/BwNIyzyli7VyCxm7cTE8BE1K8dlVg4AwMwzHrC1xgVXoYzEBa1j6qAa+tfe8RbfnbC" +
		"ue7147ZpdM46xft2/j28iH+L3/3Pgac=:6881\r\n^FO15,10^GB591,390,8^FS\r\n^FT170,49^A0N,34,33^FH\\^FDTraffic Ticket " +
		"Demo^FS\r\n^FT307,150^A0N,28,28^FH\\^FDCitation:^FS\r\n^FT173,94^A0N,28,28^FH\\^FDPriors:^FS\r\n^FT37,314^A0N,28,2" +
		"8^FH\\^FDAddress:^FS\r\n^FT312,230^A0N,28,28^FH\\^FDLast Name:^FS\r\n^FT37,230^A0N,28,28^FH\\^FDFirst Name:^FS\r" +
		"\n^FT37,151^A0N,29,28^FH\\^FDPlate #:^FS\r\n^BY2,4^FT379,382^B7N,4,0,,,N^FH\\^FDZebra Technologies makes printing f" +
		"rom Smart Phones easy!^FS\r\n^FT49,359^A0N,28,28^FH\\^FN16\"Address\"^FS\r\n^FT318,272^A0N,28,28^FH\\^FN15\"Last Nam" +
		"e\"^FS\r\n^FT49,275^A0N,28,28^FH\\^FN14\"First Name\"^FS\r\n^FT318,187^A0N,28,28^FH\\^FN13\"Citation\"^FS\r\n^FT49,19" +
		"0^A0N,28,28^FH\\^FN12\"Plate\"^FS\r\n^FT260,94^A0N,28,28^FH\\^FN11\"Priors\"^FS\r\n^FO15,392^GB591,120,8^FS");


		public static void printTicket(TrafficTicketScreenViolators thisViolator, string licenseNumber,
			string citation, Image signature)
		{
			PrinterController printerController = PrinterController.getPrinterController();

			printerController.sendCommand(generateHeader(thisViolator, licenseNumber, citation));
			if(signature != null)
			{
				printSignature(signature);
			}
			printerController.sendCommand(ZPLUtilities.DecorateWithFormatPrefix("^XZ"));

		}

		/// <summary>
		/// A null violator skips fields 14, 15, 16 and 11, and a null license number or citation
		/// skips field 12 or 13, leaving those fields unset.
		/// </summary>
		public static string generateHeader(TrafficTicketScreenViolators thisViolator,
			string licenseNumber, string citation)
		{

			StringBuilder header = new StringBuilder(trafficTicketFormat);
			if(thisViolator != null)
			{
				header.Append(addVariable("14", thisViolator.firstName));
				header.Append(addVariable("15", thisViolator.lastName));
				header.Append(addVariable("16", thisViolator.address));
				header.Append(addVariable("11", thisViolator.priors));
			}
			if(licenseNumber != null)
			{
				header.Append(addVariable("12", licenseNumber));
			}
			if(citation != null)
			{
				header.Append(addVariable("13", citation));
			}

			return header.ToString();
		}

		/// <summary>
		/// Draws a copy of the signature into a 571 by 100 area at 25,402, which lies inside the
		/// 591 by 120 box the template draws at 15,392; the copy is disposed after printing.
		/// </summary>
		private static void printSignature(Image signature)
		{
			Bitmap signatureBitmap = new Bitmap(signature);
			int x = 25;
			int y = 402;
			int width = 571;
			int height = 100;

			using (signatureBitmap)
				PrinterController.getPrinterController().PrintImage( signatureBitmap, x, y, width, height, true);
		}

		/// <summary>
		/// Builds one field assignment: addVariable("12", "ABC123") yields ^FN12^FDABC123^FS before
		/// the format prefix is added.
		/// </summary>
		private static string addVariable(string varNum, string varVal)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("^FN")
				.Append(varNum)
				.Append("^FD")
				.Append(varVal)
				.Append("^FS");

			return ZPLUtilities.DecorateWithFormatPrefix(sb.ToString());
		}
	}
}
