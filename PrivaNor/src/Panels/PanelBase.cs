/*
 * Declares the members a panel implements: bring to front, clean up and handle a right menu click.
 */
namespace PrivaNor.Panels
{
    public interface PanelBase
    {
        void BringPanelToFront();

        void Cleanup();

        void rightMenuClick();
    }
}
