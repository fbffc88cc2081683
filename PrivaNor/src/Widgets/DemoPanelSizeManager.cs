/*
 * Supplies the per-screen-size layout values for a demo panel list view laid out for four buttons.
 * The base constructor calls initializeResolutions before this class's constructor body runs, so
 * the table must not depend on instance state set here. Screen sizes without an entry fall back to
 * the 320 by 240 values.
 */
namespace PrivaNor.Widgets
{
    public class DemoPanelSizeManager : SizeManagerBase
    {
        /// <summary>
        /// Instantiates the demo panel size manager to work with four buttons.
        /// </summary>
        public DemoPanelSizeManager() : 
            base(4)
        {
        }

        protected override void initializeResolutions()
        {
            base.W800_H480 = new Resolution(80, 150, 16, 10);
            base.W640_H480 = new Resolution(80, 150, 16, 10);

            base.W480_H800 = new Resolution(78, 150, 16, 10);
            base.W480_H640 = new Resolution(70, 144, 16, 10);
            base.W480_H480 = new Resolution(70, 140, 16, 10);

            base.W320_H320 = new Resolution(46, 104, 12, 10);

            base.W320_H240 = new Resolution(40, 90, 12, 10);

            base.W240_H320 = new Resolution(40, 90, 6, 8);

            base.W240_H240 = new Resolution(36, 86, 8, 8);
            base.W176_H220 = new Resolution(26, 72, 8, 6);
        }
    }
}
