/*
 * Declares a callback signature that receives a single error message string.
 */
namespace PrivaNor.Utility
{
    public delegate void ErrorEvent(string errorMessage);
}
