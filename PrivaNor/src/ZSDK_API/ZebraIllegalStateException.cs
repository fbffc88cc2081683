using ZSDK_API.ApiException;

namespace ZSDK_API
{
    /// <summary>
    /// Thrown to indicate that a method has been invoked at an illegal or inappropriate time.
    /// </summary>
    public class ZebraIllegalStateException : ZebraException
    {
        /// <summary>
        /// Constructs a ZebraIllegalStateException with the specified detail message.
        /// </summary>
        /// <param name="message">additional details of what caused the exception</param>
        public ZebraIllegalStateException(string message)
            : base(message)
        {
        }
    }
}
