/*
 * Fills a rectangle with a two-colour linear gradient using the Win32 GradientFill call. The start
 * colour goes at the top-left vertex and the end colour at the bottom-right one, and the device
 * context is borrowed from the Graphics and handed back afterwards.
 */
using System.Drawing;

namespace PrivaNor.Utility
{
	public sealed class GradientFill
	{
		public enum FillDirection
		{
			LeftToRight = 0,
			TopToBottom = 1,
		}

		public static System.Boolean Fill(Graphics gr, Rectangle rc, Color startColor, Color endColor, FillDirection fillDir)
		{
			Win32Helper.TRIVERTEX[] tva = new Win32Helper.TRIVERTEX[2];
            tva[0] = new Win32Helper.TRIVERTEX(rc.X, rc.Y, startColor);
			tva[1] = new Win32Helper.TRIVERTEX(rc.Right, rc.Bottom, endColor);
			Win32Helper.GRADIENT_RECT[] gra = new Win32Helper.GRADIENT_RECT[] {new Win32Helper.GRADIENT_RECT(0, 1)};
			System.IntPtr hdc = gr.GetHdc();
			// The enum value is passed straight through as the fill mode, so its numbers must
			// match the Win32 horizontal (0) and vertical (1) mode flags.
			System.Boolean retValue = Win32Helper.GradientFill(hdc, tva, (System.UInt32 )tva.Length, gra, (System.UInt32 )gra.Length, (System.UInt32 )fillDir);
			gr.ReleaseHdc(hdc);
			return retValue;
		}

	}
}
