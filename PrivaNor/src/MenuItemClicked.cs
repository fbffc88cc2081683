/*
 * Declares a delegate type that takes no arguments and returns nothing.
 */
namespace PrivaNor
{
    public delegate void MenuItemClicked();
}
