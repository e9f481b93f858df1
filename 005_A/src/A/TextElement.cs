using System.Drawing;

namespace A {
    public class TextElement : SkinElement {
        private string text;
        private Font font;
        private Color color;
        private TextDefinition definition;

	    public TextElement (TextDefinition definition) : base (definition.Name)
	    {
            this.text = definition.Text;
            this.font = definition.Font;
            this.color = definition.Color;

            // Shifted by SkinFrame.Offset on both axes, the same as SkinnedCaptionPanel.
            elementLocation = new Point (definition.Location.X - SkinFrame.Offset, definition.Location.Y - SkinFrame.Offset);
		    elementSize = new Size (definition.Width, definition.Height);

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
        /// Insets bounds by the definition's Margin on each side, then can anchor to the container's bottom and/or right
        /// edge while keeping the inset size. With container.Bottom 300, bounds.Bottom 200 and
        /// inset bottom 195, the bottom becomes 295, keeping the same 5-pixel gap from the
        /// container's edge.
        /// </summary>
        public override void Draw (Graphics graphics, Rectangle bounds, Rectangle container) {
		    Rectangle rectangle = new Rectangle (bounds.X+definition.Margin, bounds.Y+definition.Margin, bounds.Width-2*definition.Margin, bounds.Height-2*definition.Margin);

            int top = rectangle.Top;
            int bottom = rectangle.Bottom;
            int left = rectangle.Left;
            int right = rectangle.Right;

            if (definition.AnchorBottom)
            {
                bottom = container.Bottom - bounds.Bottom + rectangle.Bottom;
                top = bottom - rectangle.Height;
            }

            if (definition.AnchorRight)
            {
                right = container.Right - bounds.Right + rectangle.Right;
                left = right - rectangle.Width;
            }

            rectangle = new Rectangle (left, top, right-left, bottom-top);

            SolidBrush solidBrush = new SolidBrush(color);
			    
		    StringFormat sf = new StringFormat ();
		    sf.Alignment = definition.Alignment;

		    graphics.DrawString (text, font, solidBrush, rectangle, sf);

		    sf.Dispose ();
		    solidBrush.Dispose ();

	    }
    }
}
