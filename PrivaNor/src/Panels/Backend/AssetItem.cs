/*
 * Holds one asset entry: an item name, an icon resource name, a rotated icon resource name and a
 * description. All four fields are readonly and set once by the constructor.
 */
using PrivaNor.Properties;
using PrivaNor.Utility;
using ZSDK_API.Printer;

namespace PrivaNor.Panels.Backend
{
    public struct AssetItem
    {
        public readonly string itemName;
        public readonly string iconName;
        public readonly string iconNameRotated;
        public readonly string description;

        /// <summary>
        /// Arguments are stored exactly as given, with no null or empty checks.
        /// </summary>
        public AssetItem(string itemName, string iconName, string iconNameRotated, string description)
        {
            this.itemName = itemName;
            this.iconName = iconName;
            this.iconNameRotated = iconNameRotated;
            this.description = description;
        }
    }
}
