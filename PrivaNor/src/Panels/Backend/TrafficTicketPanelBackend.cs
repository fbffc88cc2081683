/*
 * Supplies the Traffic Ticket demo's sample data and sends a ticket in the connected printer's
 * command language, choosing the CPCL or the ZPL generator by the language the controller reports.
 */
using System;
using System.Drawing;
using PrivaNor.Utility;
using ZSDK_API.Printer;

namespace PrivaNor.Panels.Backend
{
    /// <summary>
    /// Data and printing for the Traffic Ticket demo.
    /// </summary>
    public class TrafficTicketPanelBackend
    {
        public static readonly string[] VIOLATIONS =
        {
            "Speeding",
            "Running a red light",
            "Illegal parking",
            "Illegal U-turn",
            "Expired registration",
            "No seat belt"
        };

        private static readonly TrafficTicketScreenViolators[] VIOLATORS =
        {
            new TrafficTicketScreenViolators("John", "Smith", "12 Elm Street", "2"),
            new TrafficTicketScreenViolators("Mary", "Jones", "48 Harbor Road", "0"),
            new TrafficTicketScreenViolators("Peter", "Brown", "7 Mill Lane", "5"),
            new TrafficTicketScreenViolators("Anna", "Miller", "301 Oak Avenue", "1")
        };

        /// <summary>
        /// One Random is shared by all calls; the lock in getRandomViolator keeps concurrent
        /// callers from using it at once, since Random is not thread-safe.
        /// </summary>
        private static readonly Random random = new Random();

        /// <summary>
        /// One of the made-up violators, picked at random.
        /// </summary>
        public static TrafficTicketScreenViolators getRandomViolator()
        {
            lock (random)
            {
                // Next(Length) returns 0 to Length - 1, here 0 to 3, so any of the four violators
                // can come back.
                return VIOLATORS[random.Next(VIOLATORS.Length)];
            }
        }

        /// <summary>
        /// The ticket goes out in the connected printer's language.
        /// </summary>
        public static void printTicket(TrafficTicketScreenViolators violator, String plateNum, String violationType, Image signature)
        {
            // Only CPCL takes this branch; any other language, ZPL included, goes to the ZPL
            // generator.
            if (PrinterController.getPrinterController().getLanguage() == PrinterLanguage.CPCL)
            {
                TrafficTicketGeneratorCPCL.printTicket(violator, plateNum, violationType, signature);
            }
            else
            {
                TrafficTicketGeneratorZPL.printTicket(violator, plateNum, violationType, signature);
            }
        }
    }
}
