using System;

using System.Windows.Forms;

namespace PrivaNor.Utility
{
    public static class PlatformUtil
    {
        /// <summary>
        /// Uses whether a ListBox can be constructed as the test. Only NotSupportedException means
        /// "no touch screen"; any other exception propagates.
        /// </summary>
        public static bool hasTouchScreenSupport()
        {
            try
            {
                new ListBox();  // This should throw only due to incompatable Compact Framework nuance
            }
            catch (NotSupportedException)
            {
                return false;
            }
            return true;
        }
    }
}
