/*
 * Supplies a shared ImageAttributes that draws magenta pixels as transparent, and loads images
 * from the resource manager by name.
 */
using System.Drawing.Imaging;

namespace PrivaNor.Utility
{
    public class ZebraImages
    {
        #region Public static properties

        /// <summary>
        /// Created on first read and reused afterwards. Magenta is both the low and the high bound
        /// of the color key, so only exact magenta is dropped. The setter discards any assignment.
        /// </summary>
        public static ImageAttributes ZebraImageAttributes
        {
            get
            {
                if (commonImageAttributes == null)
                {
                    commonImageAttributes = new ImageAttributes();
                    commonImageAttributes.SetColorKey(IMAGE_TRANSPARENT_COLOR_KEY, IMAGE_TRANSPARENT_COLOR_KEY);
                }
                return commonImageAttributes;
            }
            private set { }
        }

        #endregion

        #region Private static data fields

        private static ImageAttributes commonImageAttributes = null;
        private static System.Drawing.Color IMAGE_TRANSPARENT_COLOR_KEY = System.Drawing.Color.Magenta;

        #endregion

        #region Public static methods

        /// <summary>
        /// A name with no matching resource yields null; a resource that is not an image throws on
        /// the cast.
        /// </summary>
        public static System.Drawing.Image getEncodedImageResource(string resourceName)
        {
            System.Drawing.Image image = (System.Drawing.Image)PrivaNor.Properties.Resources.ResourceManager.GetObject(resourceName);
            return image;
        }

        #endregion
    }
}
