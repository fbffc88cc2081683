/*
 * Declares a delegate type that takes no arguments and returns nothing.
 */
namespace PrivaNor.Utility
{
    public delegate void DeterminingLanguageEvent();
}
