using System.Drawing;

namespace A {
    public class TextElement : RZ {
        private string text;
        private Font font;
        private Color color;
        private DL definition;

	    public TextElement (DL definition) : base (definition)
	    {
            this.text = definition.GX;
            this.font = definition.NX;
            this.color = definition.NX;

            // Shifted by SL.MX on both axes, the same as SkinnedCaptionPanel.
            pe = new Point (definition.NX.MX - SL.MX, definition.NX.XX - SL.MX);
		    pd = new Size (definition.NX, definition.RX);

            this.definition = definition;
	    }

	    public string Caption {
		    get { return text; }
            set { text = value; }
	    }
	    public Font CaptionFont {
		    get { return font; }
	    }
	    public Color CaptionColor {
		    get { return color; }
        }

        /// <summary>
        /// Insets bounds by TX on each side, then can anchor to the container's bottom and/or right
        /// edge while keeping the inset size. With container.Bottom 300, bounds.Bottom 200 and
        /// inset bottom 195, the bottom becomes 295, keeping the same 5-pixel gap from the
        /// container's edge.
        /// </summary>
        public override void MX (Graphics graphics, Rectangle bounds, Rectangle container) {
		    Rectangle rectangle = new Rectangle (bounds.X+TX, bounds.Y+TX, bounds.Width-2*TX, bounds.Height-2*TX);

            int top = rectangle.Top;
            int bottom = rectangle.Bottom;
            int left = rectangle.Left;
            int right = rectangle.Right;

            if (definition.AX)
            {
                bottom = container.Bottom - bounds.Bottom + rectangle.Bottom;
                top = bottom - rectangle.Height;
            }

            if (definition.GX)
            {
                right = container.Right - bounds.Right + rectangle.Right;
                left = right - rectangle.Width;
            }

            rectangle = new Rectangle (left, top, right-left, bottom-top);

            SolidBrush solidBrush = new SolidBrush(color);
			    
		    StringFormat sf = new StringFormat ();
		    sf.Alignment = definition.NX;

		    graphics.DrawString (text, font, solidBrush, rectangle, sf);

		    sf.Dispose ();
		    solidBrush.Dispose ();

	    }
    }
}
