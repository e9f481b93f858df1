/*
 * A Label that paints itself with double buffering and a transparent background. It switches text
 * rendering to ClearType grid fitting before the base Label draws. InitializeComponent is empty,
 * so components stays null and Dispose only forwards to the base class.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Text;

namespace A {
    public class SmoothLabel : Label {
        private System.ComponentModel.Container components;

	    public SmoothLabel ()
	    {
		    InitializeComponent ();

		    SetStyle (ControlStyles.DoubleBuffer, true);
		    SetStyle (ControlStyles.AllPaintingInWmPaint, true);
		    SetStyle (ControlStyles.UserPaint, true);
		    SetStyle (ControlStyles.ResizeRedraw, true);
		    SetStyle (ControlStyles.SupportsTransparentBackColor, true);
            BackColor = Color.Transparent;
	    }

		protected override void Dispose (bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose ();
				}
			}
			base.Dispose (disposing);
		}

		private void InitializeComponent ()
		{
		}

		protected override void OnPaint (PaintEventArgs pe)
		{
            // Set on the Graphics before base.OnPaint so the base drawing uses this hint.
            pe.Graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
            base.OnPaint(pe);
		}
	}
}
