/*
 * Holds one violator's first and last name, address and prior record, and formats them as a
 * three-line text block for display.
 */
using PrivaNor.Properties;
using PrivaNor.Utility;
using ZSDK_API.Printer;

namespace PrivaNor.Panels.Backend
{
    public class TrafficTicketScreenViolators
    {
        public string firstName;
        public string lastName;
        public string address;
        public string priors;

        public TrafficTicketScreenViolators(string firstName, string lastName, string address, string record)
        {
            this.firstName = firstName;
            this.lastName = lastName;
            this.address = address;
            this.priors = record;
        }

        /// <summary>
        /// Produces "last, first", then the address, then "Priors:" followed by two spaces and the
        /// priors text, with the lines separated by CRLF. A null field concatenates as empty text.
        /// </summary>
        public override string ToString()
        {
            string display = lastName + ", " + firstName + "\r\n" +
                "" + address + "\r\n" +
                "Priors:  " + priors;
            return display;
        }
    }
}
