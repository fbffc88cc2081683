/*
 * Describes a label format by its name, its origin and an icon, with its raw contents held
 * separately as bytes.
 */
using System.Drawing;

namespace PrivaNor.Utility
{
    /// <summary>
    /// CANNED is set to 0, so PHONE is 1 and PRINTER is 2.
    /// </summary>
    public enum FORMAT_SOURCE { CANNED = 0, PHONE, PRINTER }

    public class FormatDescription
    {
        public string formatName;
        public FORMAT_SOURCE formatSource;
        public Image formatIcon;
        /// <summary>
        /// The constructor does not set this, so it stays null until a caller assigns it.
        /// </summary>
        public byte[] formatContents;

        public FormatDescription( string name, FORMAT_SOURCE source, Image icon )
        {
            formatName = name;
            formatSource = source;
            formatIcon = icon;
        }
    }
}
