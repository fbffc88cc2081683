/*
 * Declares a callback signature that takes a single PrinterLanguage value.
 */
using ZSDK_API.Printer;

namespace PrivaNor.Utility
{
    public delegate void PrinterReadyEvent( PrinterLanguage language);
}
