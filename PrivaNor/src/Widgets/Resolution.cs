/*
 * Holds four sizing values that are set only through the constructor; the private setters keep
 * them fixed afterwards.
 */
namespace PrivaNor.Widgets
{
    public class Resolution
    {
        public int IconWidth { get; private set; }
        public int ControlHeight { get; private set; }
        public int HorizontalSpacing { get; private set; }
        public int Padding { get; private set; }

        public Resolution(int iconWidth, int controlHeight, int horizontalSpacing, int padding)
        {
            IconWidth = iconWidth;
            ControlHeight = controlHeight;
            HorizontalSpacing = horizontalSpacing;
            Padding = padding;
        }
    }
}
