/*
 * A transparent, double-buffered panel that draws a three-part skinned bar: a left cap, a
 * stretched middle and a right cap, with a separate image set and brush for hover. Setting Skin
 * loads images, font, brushes, position and size from the skin and lays them out. Resize repeats
 * the layout, and mouse enter and leave switch hover and repaint. The caption is cut down with a
 * suffix to fit the middle part, while the tooltip keeps the full text.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;

namespace A {
	public class SkinnedCaptionPanel : Panel {
        private CaptionDefinition skin;
        private Image leftImage;
        private Image middleImage;
        private Image rightImage;
        private Image leftHoverImage;
        private Image middleHoverImage;
        private Image rightHoverImage;
        /// <summary>
        /// leftBounds, rightBounds and middleBounds are computed by UpdateLayout and stay empty
        /// until a skin supplies all three normal images.
        /// </summary>
        private Rectangle leftBounds;
        private Rectangle rightBounds;
        private Rectangle middleBounds;
        /// <summary>
        /// textLeft and textTop set the text origin from the skin; the text is not centred.
        /// </summary>
        private int textLeft;
        private int textTop;
        private Font font;
        private Brush textBrush;
        private Brush hoverTextBrush;
        private string caption;
        private Color textColor;
        private bool hovered;
        private ToolTip toolTip;
        /// <summary>
        /// The caption as drawn, which FitCaption may have shortened to end with a suffix.
        /// </summary>
        private string displayedCaption;
        private System.ComponentModel.IContainer components;

		public SkinnedCaptionPanel () {
			// Runs first so toolTip exists before anything can set Caption.
			InitializeComponent ();

			SetStyle (ControlStyles.DoubleBuffer, true);
			SetStyle (ControlStyles.AllPaintingInWmPaint, true);
			SetStyle (ControlStyles.UserPaint, true);
			SetStyle (ControlStyles.ResizeRedraw, true);
			// Setting BackColor to Color.Transparent throws unless this style is enabled first.
			SetStyle (ControlStyles.SupportsTransparentBackColor, true);
			BackColor = Color.Transparent;

            this.hovered = false;

			this.skin = null;
            this.leftImage = null;
            this.rightImage = null;
            this.middleImage = null;

            this.textLeft = 0;
            this.textTop = 0;
            // Used until a skin supplies its own font.
            this.font = new Font (FontFamily.GenericSansSerif, 8);
            this.textBrush = null;

            this.caption = string.Empty;
            this.displayedCaption = string.Empty;
        }

        public string Caption {
			get {
				return caption;
            }
			set {
				caption = value;
                // The tooltip always gets the full caption, even when the painted text is
                // shortened.
                toolTip.SetToolTip (this, caption);
                FitCaption ();
				Invalidate ();
            }
        }

		public CaptionDefinition Skin {
			get {
				return skin;
            }
			set {
				// A null skin makes LoadSkin do nothing, so the previous images and layout stay in
				// place.
				skin = value;

				LoadSkin ();
            }
        }

        /// <summary>
        /// Does nothing until all three normal images are loaded. With width 200, a left image 10
        /// wide and a right image 12 wide, the right cap starts at x 188 and the middle spans x 10
        /// to 189. The middle therefore overlaps the right cap by one pixel.
        /// </summary>
        public void UpdateLayout () {
			if (leftImage != null && rightImage != null && middleImage != null) {
				leftBounds = new Rectangle (0, 0, leftImage.Width, leftImage.Height);
				rightBounds = new Rectangle (this.Width-rightImage.Width, 0, rightImage.Width, rightImage.Height);
				middleBounds = new Rectangle (leftBounds.Width, 0, this.Width-rightImage.Width-leftBounds.Right+1, middleImage.Height);

				FitCaption ();
            }
        }

		/// <summary>
		/// Fits the caption to the middle width. It drops one character, then keeps dropping
		/// characters while the prefix plus the suffix from StringTable.Get(3164) is still too
		/// wide, stopping once the prefix is empty. A caption that fits is shown unchanged. Before
		/// the first layout the width is 0, so any non-empty caption shrinks to the suffix alone.
		/// </summary>
		private void FitCaption () {
            int availableWidth = middleBounds.Width;
            using (Graphics graphics = CreateGraphics())
            {
                SizeF textSize = graphics.MeasureString(caption, font);
                if (textSize.Width > availableWidth)
                {
                    displayedCaption = caption.Substring(0, caption.Length - 1);
                    string shortened = displayedCaption + StringTable.Get(3164);
                    for (textSize = graphics.MeasureString(shortened, font); displayedCaption.Length > 0 && textSize.Width > availableWidth; textSize = graphics.MeasureString(shortened, font))
                    {
                        displayedCaption = displayedCaption.Substring(0, displayedCaption.Length - 1);
                        shortened = displayedCaption + StringTable.Get(3164);
                    }
                    displayedCaption += StringTable.Get(3164);
                }
                else
                {
                    displayedCaption = caption;
                }
            }
        }

		/// <summary>
		/// Each image whose name in the skin is non-empty replaces the current one, and the old
		/// image is disposed first. An empty name keeps whatever image was loaded before.
		/// </summary>
		private void LoadSkin () {
            if (skin != null)
            {
                DataArchive cabinet = SkinLibrary.Instance.Archive;
                if (skin.LeftImage != string.Empty)
                {
                    MemoryStream leftStream = cabinet.GetStream(skin.LeftImage);
                    if (leftImage != null)
                    {
                        leftImage.Dispose();
                        leftImage = null;
                    }
                    leftImage = new Bitmap(leftStream);
                }
                if (skin.MiddleImage != string.Empty)
                {
                    MemoryStream middleStream = cabinet.GetStream(skin.MiddleImage);
                    if (middleImage != null)
                    {
                        middleImage.Dispose();
                        middleImage = null;
                    }
                    middleImage = new Bitmap(middleStream);
                    middleStream.Close();
                }
                if (skin.RightImage != string.Empty)
                {
                    MemoryStream rightStream = cabinet.GetStream(skin.RightImage);
                    if (rightImage != null)
                    {
                        rightImage.Dispose();
                        rightImage = null;
                    }
                    rightImage = new Bitmap(rightStream);
                    rightStream.Close();
                }
                if (skin.LeftHoverImage != string.Empty)
                {
                    MemoryStream leftHoverStream = cabinet.GetStream(skin.LeftHoverImage);
                    if (leftHoverImage != null)
                    {
                        leftHoverImage.Dispose();
                        leftHoverImage = null;
                    }
                    leftHoverImage = new Bitmap(leftHoverStream);
                    leftHoverStream.Close();
                }
                if (skin.MiddleHoverImage != string.Empty)
                {
                    MemoryStream middleHoverStream = cabinet.GetStream(skin.MiddleHoverImage);
                    if (middleHoverImage != null)
                    {
                        middleHoverImage.Dispose();
                        middleHoverImage = null;
                    }
                    middleHoverImage = new Bitmap(middleHoverStream);
                    middleHoverStream.Close();
                }
                if (skin.RightHoverImage != string.Empty)
                {
                    MemoryStream rightHoverStream = cabinet.GetStream(skin.RightHoverImage);
                    if (rightHoverImage != null)
                    {
                        rightHoverImage.Dispose();
                        rightHoverImage = null;
                    }
                    rightHoverImage = new Bitmap(rightHoverStream);
                    rightHoverStream.Close();
                }
                textLeft = skin.TextLeft;
                textTop = skin.TextTop;
                font = skin.Font;
                // The old brushes are disposed before new ones are made, so repeated skin changes
                // don't pile up GDI objects.
                if (textBrush != null)
                {
                    textBrush.Dispose();
                }
                textBrush = new SolidBrush(skin.Color);
                if (hoverTextBrush != null)
                {
                    hoverTextBrush.Dispose();
                }
                hoverTextBrush = new SolidBrush(skin.HoverColor);
                textColor = skin.TextColor;
                // Skin coordinates are shifted by SkinFrame.Offset on both axes.
                Location = new Point(skin.Location.X - SkinFrame.Offset, skin.Location.Y - SkinFrame.Offset);
                Size = new Size(skin.Width, skin.Height);
                // Setting Size raises Resize only when the size actually changes, so this call
                // makes sure the layout is also redone when it does not.
                UpdateLayout();
            }
        }

		protected override void Dispose (bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose ();
			}
			if (disposing)
			{
				// The images and brushes are this panel's own; the font belongs to the skin.
				foreach (IDisposable part in new IDisposable[] { leftImage, middleImage, rightImage, leftHoverImage, middleHoverImage, rightHoverImage, textBrush, hoverTextBrush })
				{
					if (part != null)
						part.Dispose ();
				}
			}
			base.Dispose (disposing);
		}

        /// <summary>
        /// toolTip is added to components, so disposing components disposes the tooltip.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.Resize += new System.EventHandler(this.OnResized);
			this.MouseEnter += new System.EventHandler (OnMouseEntered);
			this.MouseLeave += new System.EventHandler (OnMouseLeft);

        }

		protected override void OnPaint (PaintEventArgs pe)
		{
            Image left = leftImage;
            Image right = rightImage;
            Image middle = middleImage;
            Brush brush = textBrush;
            
			// While hovered, the hover images and brush are used. A skin without hover images
			// therefore draws no bar while the mouse is over the panel.
			if (hovered)
			{
				left = leftHoverImage;
				right = rightHoverImage;
				middle = middleHoverImage;
				brush = hoverTextBrush;
			}

            if (left != null && right != null && middle != null)
            {
                // The right cap is drawn before the middle, so the middle covers the right cap's
                // one-pixel overlap. The text is drawn last, on top.
                pe.Graphics.DrawImage(left, leftBounds);
                pe.Graphics.DrawImage(right, rightBounds);
                pe.Graphics.DrawImage(middle, middleBounds);
                pe.Graphics.DrawString(displayedCaption, font, brush, textLeft, textTop);
            }

            base.OnPaint (pe);
		}

		private void OnMouseEntered (object sender, EventArgs e)
		{
			hovered = true;
			Invalidate ();
		}

		private void OnMouseLeft (object sender, EventArgs e)
		{
			hovered = false;
			Invalidate ();
		}

		private void OnResized (object sender, EventArgs e)
		{
			// Recomputes the bounds and the shortened caption for the new width.
			this.UpdateLayout ();
		}
	}
}
