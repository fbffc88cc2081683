/*
 * Fills the per-screen-size resolution fields inherited from SizeManagerBase with fixed values for
 * the main panel, covering ten screen sizes.
 */
namespace PrivaNor.Widgets
{
    /// <summary>
    /// Responsible for maintaining layout sizes in the MainPanel for various screen sizes.
    /// </summary>
    public class MainPanelSizeManager : SizeManagerBase
    {
        /// <summary>
        /// Passes 5 to the base constructor, where its meaning is defined.
        /// </summary>
        public MainPanelSizeManager() : base( 5 ) {}

        protected override void initializeResolutions()
        {
            // The 800x480 and 640x480 landscape sizes share identical values.
            W800_H480 = new Resolution( 80, 130, 16, 10 );

            W640_H480 = new Resolution( 80, 130, 16, 10 );

            W480_H800 = new Resolution( 78, 130, 16, 10 );

            // As the portrait and square screens get smaller, the first two values shrink.
            W480_H640 = new Resolution( 70, 124, 16, 10 );

            W480_H480 = new Resolution( 70, 120, 16, 10 );

            W320_H320 = new Resolution( 46, 84, 12, 10 );

            W320_H240 = new Resolution( 40, 70, 12, 10 );

            W240_H320 = new Resolution( 40, 70, 6, 8);

            W240_H240 = new Resolution( 36, 66, 8, 8 );

            W176_H220 = new Resolution( 26, 52, 8, 6 );
        }
    }
}
