/*
 * Draws a vertical scroll bar, either flat from system colours or from supplied images, and turns
 * mouse input into a position kept in scrollValue between 0 and maximum minus largeChange. The
 * mouse handlers hit-test the up arrow, the down arrow and the thumb with the same geometry the
 * painters use. They set the hot and pressed flags that the image painter reads, then call the
 * line, page or drag methods. Those methods change scrollValue, raise Scroll with a ScrollAction
 * and invalidate the control so OnPaint redraws it. A held arrow or track click stores its action
 * in scrollType, and the timer repeats that action until mouse up or, for paging, until the thumb
 * reaches the cursor.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Timers;


namespace A
{
    /// <summary>
    /// Owner-drawn control whose scroll units are abstract; pixel positions come from scaling units
    /// by the track height between the two arrows divided by maximum.
    /// </summary>
    public class VerticalScrollBar : System.Windows.Forms.Control
	{
		/// <summary>
		/// Raised after each position change made by the mouse, with the ScrollAction that caused
		/// it; setting Value repaints but does not raise it.
		/// </summary>
		public event ScrollActionHandler Scroll;

		private int scrollValue = 0;		
		
		public int Value
		{
			get
			{
				return scrollValue;
			}
			set
			{
				scrollValue = value;

				if(scrollValue < 0) scrollValue = 0;
				// Clamps to 0..maximum minus largeChange so the thumb, which spans largeChange
				// units, never runs past the end. With the defaults 100 and 30, setting 85 stores
				// 70 and setting -4 stores 0.
				if(scrollValue > this.maximum - this.largeChange) scrollValue = this.maximum - this.largeChange;

				Invalidate();
			}
		}
		private int maximum = 100;
		public int Maximum
		{
			get
			{
				return maximum;
			}
			set
			{
				maximum = value;
				// Keeps largeChange no larger than maximum, so the top of the Value range, maximum
				// minus largeChange, stays at least 0 for non-negative settings.
				if(this.largeChange > this.maximum) this.largeChange = this.maximum;
			}
		}

		private int largeChange = 30;
		public int LargeChange
		{
			get
			{
				return largeChange;
			}
			set
			{
				largeChange = value;
				if(this.largeChange > this.maximum) this.largeChange = this.maximum;

				Invalidate();
			}
		}

		/// <summary>
		/// Pixel height of each arrow zone; the hit tests, the flat painter and the thumb placement
		/// all use it, not the arrow images' own heights.
		/// </summary>
		private int arrowHeight = 16;
		public int ArrowHeight
		{
			get
			{
				return arrowHeight;
			}
			set
			{
				arrowHeight = value;
			}
		}

		/// <summary>
		/// Only the four base images (up, down, shaft, thumb) decide whether OnPaint draws with
		/// images; DrawGraphic picks the hot and pressed variants from the mouse flags and draws
		/// the shaft caps whenever image mode is on.
		/// </summary>
		private System.Drawing.Image upArrowImage = null;  // top arrow
		public System.Drawing.Image UpArrowImage
		{
			get
			{
				return this.upArrowImage;
			}
			set
			{
				this.upArrowImage = value;
			}
		}
		private System.Drawing.Image upArrowHotImage = null;  // hot top arrow
		public System.Drawing.Image UpArrowHotImage
		{
			get
			{
				return this.upArrowHotImage;
			}
			set
			{
				this.upArrowHotImage = value;
			}
		}
		private System.Drawing.Image upArrowPressedImage = null;  // pressed top arrow
		public System.Drawing.Image UpArrowPressedImage
		{
			get
			{
				return this.upArrowPressedImage;
			}
			set
			{
				this.upArrowPressedImage = value;
			}
		}

		private System.Drawing.Image downArrowImage = null;  // bottom arrow
		public System.Drawing.Image DownArrowImage
		{
			get
			{
				return this.downArrowImage;
			}
			set
			{
				this.downArrowImage = value;
			}
		}
		private System.Drawing.Image downArrowHotImage = null;  // hot bottom arrow
		public System.Drawing.Image DownArrowHotImage
		{
			get
			{
				return this.downArrowHotImage;
			}
			set
			{
				this.downArrowHotImage = value;
			}
		}
		private System.Drawing.Image downArrowPressedImage = null;  // pressed bottom arrow
		public System.Drawing.Image DownArrowPressedImage
		{
			get
			{
				return this.downArrowPressedImage;
			}
			set
			{
				this.downArrowPressedImage = value;
			}
		}

		private System.Drawing.Image shaftImage = null;  // shaft
		public System.Drawing.Image ShaftImage
		{
			get
			{
				return this.shaftImage;
			}
			set
			{
				this.shaftImage = value;
			}
		}
		private System.Drawing.Image shaftTopImage = null; // top shaft cap
		public System.Drawing.Image ShaftTopImage
		{
			get
			{
				return this.shaftTopImage;
			}
			set
			{
				this.shaftTopImage = value;
			}
		}
		private System.Drawing.Image shaftBottomImage = null; // bottom shaft cap
		public System.Drawing.Image ShaftBottomImage
		{
			get
			{
				return this.shaftBottomImage;
			}
			set
			{
				this.shaftBottomImage = value;
			}
		}

		private System.Drawing.Image thumbImage = null;  // scroller
		public System.Drawing.Image ThumbImage
		{
			get
			{
				return this.thumbImage;
			}
			set
			{
				this.thumbImage = value;
			}
		}
		private System.Drawing.Image thumbHotImage = null;  // hot scroller
		public System.Drawing.Image ThumbHotImage
		{
			get
			{
				return this.thumbHotImage;
			}
			set
			{
				this.thumbHotImage = value;
			}
		}
		private System.Drawing.Image thumbPressedImage = null;  // pressed scroller
		public System.Drawing.Image ThumbPressedImage
		{
			get
			{
				return this.thumbPressedImage;
			}
			set
			{
				this.thumbPressedImage = value;
			}
		}

		/// <summary>
		/// Hot flags follow the pointer from MouseMove; pressed flags are set by MouseDown and
		/// cleared on mouse up or leave. Only DrawGraphic reads them.
		/// </summary>
		private bool upArrowHot;
		private bool downArrowHot;
		private bool thumbHot;
		private bool upArrowPressed;
		private bool downArrowPressed;
		private bool thumbPressed; 
		/// <summary>
		/// Current repeat or drag action: Start is line up, Stop line down, Pause page up, Resume
		/// page down, Next thumb drag and None idle. The timer dispatches on it and Scroll passes
		/// it on.
		/// </summary>
		private ScrollAction scrollType = ScrollAction.None;
		private System.Timers.Timer scrollTimer;
		private System.ComponentModel.Container components = null;

		public VerticalScrollBar()
		{
			InitializeComponent();

			//Set up double buffering
			SetStyle(ControlStyles.DoubleBuffer, true);
			// DoubleBuffer with AllPaintingInWmPaint and UserPaint lets OnPaint draw the whole
			// control off-screen in one pass; ResizeRedraw repaints after a resize because every
			// region depends on the client size.
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.ResizeRedraw, true);
			SetStyle(ControlStyles.Selectable, true);
			// Windows Forms accepts a transparent BackColor only once SupportsTransparentBackColor
			// is set, so this style must come before the next line.
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			this.BackColor = Color.Transparent;

			Scroll = null;

			upArrowHot = false;
			downArrowHot = false;
			thumbHot = false;
			upArrowPressed = false;
			downArrowPressed = false;
			thumbPressed = false;

			// Reassigns the same defaults as the field initialisers.
			this.scrollValue = 0;
			this.maximum = 100;
			this.largeChange = 30;
			this.arrowHeight = 16;

			// Images
			this.upArrowImage = null;
			this.upArrowHotImage = null;
			this.upArrowPressedImage = null;

			this.downArrowImage = null;
			this.downArrowHotImage = null;
			this.downArrowPressedImage = null;

			this.shaftImage = null;
			this.shaftTopImage = null;
			this.shaftBottomImage = null;

			this.thumbImage = null;
			this.thumbHotImage = null;
			this.thumbPressedImage = null;

			this.scrollType = ScrollAction.None;
		}

		/// Clean up any resources being used.
		protected override void Dispose( bool disposing )
		{
			// Disposes the component container only on an explicit Dispose, not from a finalizer,
			// then lets the base control release its own resources.
			if(disposing)
			{
				if(this.components != null)
				{
					this.components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Builds the repeat timer. SynchronizingObject set to the control makes Elapsed run on the
		/// UI thread, so the scroll methods can change control state and call Invalidate. AutoReset
		/// starts false and MouseDown turns it on; the interval is never set here, so the timer's
		/// default applies.
		/// </summary>
		private void InitializeComponent()
		{
			this.scrollTimer = new System.Timers.Timer();
			((System.ComponentModel.ISupportInitialize)(this.scrollTimer)).BeginInit();

			//
			// ScrollTimer
			// 
			this.scrollTimer.AutoReset = false;
			this.scrollTimer.SynchronizingObject = this;
			this.scrollTimer.Elapsed += new System.Timers.ElapsedEventHandler(this.ScrollTimer_Elapsed);

			//
			// VerticalScrollBar1
			// 
			this.TabStop = false;
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.VerticalScrollBar_MouseUp);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.VerticalScrollBar_MouseMove);
			this.MouseLeave += new System.EventHandler(this.VerticalScrollBar_MouseLeave);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.VerticalScrollBar_MouseDown);
			((System.ComponentModel.ISupportInitialize)(this.scrollTimer)).EndInit();
		}
		#endregion

		protected override void OnPaint(PaintEventArgs pe)
		{
			// Image mode needs all four base images; if any one is missing, the control falls back
			// to flat drawing.
			if(this.shaftImage != null && this.thumbImage != null && this.upArrowImage != null && this.downArrowImage != null)
			{
				DrawGraphic(pe.Graphics);
			}
			else
			{
				DrawFlat(pe.Graphics);
			}
			
			base.OnPaint(pe);
		}

		private void DrawFlat( System.Drawing.Graphics g )
		{
			System.Drawing.Brush backBrush = new SolidBrush(System.Drawing.SystemColors.ControlLight);
			g.FillRectangle(backBrush, this.ClientRectangle);

			System.Drawing.Brush arrowBrush = new SolidBrush(System.Drawing.SystemColors.Control);
			System.Drawing.Pen topLeftPen = new Pen(System.Drawing.SystemColors.ControlLightLight);
			System.Drawing.Pen bottomRightPen = new Pen(System.Drawing.SystemColors.ControlDark);
			System.Drawing.Brush arrowInsideBrush = new SolidBrush(System.Drawing.Color.Black);

			// top line up arrow
			System.Drawing.Rectangle topArrowRect = new Rectangle(0, 0, this.ClientRectangle.Width, this.arrowHeight);
			g.FillRectangle(arrowBrush, topArrowRect);
			// Bevel: a light outline shifted up-left, a dark outline at the true inset, then a
			// fill that covers the inner sides of both. This leaves light on the top and left
			// edges and dark on the bottom and right.
			topArrowRect.Inflate(-1, -1);
			topArrowRect.Offset(-1, -1);
			g.DrawRectangle(topLeftPen, topArrowRect);
			topArrowRect.Offset(1, 1);
			g.DrawRectangle(bottomRightPen, topArrowRect);
			g.FillRectangle(arrowBrush, topArrowRect);

			// Antialiasing is on only for the triangle and is reset after it, so the rectangles
			// and outlines stay pixel-aligned.
			g.SmoothingMode = SmoothingMode.AntiAlias;
			Point[] topArrowPoints = new Point[3];
			topArrowPoints[0] = new Point(topArrowRect.Left + 2, topArrowRect.Bottom - 5);
			topArrowPoints[1] = new Point((topArrowRect.Width /2) + 1, topArrowRect.Top + 4);
			topArrowPoints[2] = new Point(topArrowRect.Right - 2, topArrowRect.Bottom - 5);
			g.FillPolygon(arrowInsideBrush, topArrowPoints);
			g.SmoothingMode = SmoothingMode.None;
			
			// bottom line down arrow
			System.Drawing.Rectangle bottomArrowRect = new Rectangle(0, this.ClientRectangle.Height - this.arrowHeight, this.ClientRectangle.Width, this.arrowHeight);
			g.FillRectangle(arrowBrush, bottomArrowRect);
			bottomArrowRect.Inflate(-1, -1);
			bottomArrowRect.Offset(-1, -1);
			g.DrawRectangle(topLeftPen, bottomArrowRect);
			bottomArrowRect.Offset(1, 1);
			g.DrawRectangle(bottomRightPen, bottomArrowRect);
			g.FillRectangle(arrowBrush, bottomArrowRect);

			g.SmoothingMode = SmoothingMode.AntiAlias;
			Point[] bottomArrowPoints = new Point[3];
			bottomArrowPoints[0] = new Point(bottomArrowRect.Left + 2, bottomArrowRect.Top + 5);
			bottomArrowPoints[1] = new Point((bottomArrowRect.Width /2) + 1, bottomArrowRect.Bottom - 4);
			bottomArrowPoints[2] = new Point(bottomArrowRect.Right - 2, bottomArrowRect.Top + 5);
			g.FillPolygon(arrowInsideBrush, bottomArrowPoints);
			g.SmoothingMode = SmoothingMode.None;

			// the scroller
			int trackHeight = this.ClientRectangle.Height - this.arrowHeight*2;
			// Example: height 200, arrowHeight 16, maximum 100, largeChange 30 and value 35 give
			// trackHeight 168, a thumb top of 0.35*168+16 = 74 after truncation, and a thumb
			// height of 0.3*168 = 50 plus 1 = 51. The minimum of 6 matches the 6-pixel end slices
			// DrawGraphic uses.
			int scrollerTop = (int)(((float)this.scrollValue / (float)this.maximum) * trackHeight + this.arrowHeight);
			int scrollerHeight = (int)(((float)this.largeChange / (float)this.maximum) * trackHeight)+1;
			scrollerHeight = System.Math.Max(scrollerHeight, 6);
   
			System.Drawing.Rectangle scrollerRect = new Rectangle(0, scrollerTop, this.ClientRectangle.Width, scrollerHeight);
			g.FillRectangle(arrowBrush, scrollerRect);
			scrollerRect.Inflate(-1, -1);
			scrollerRect.Offset(-1, -1);
			g.DrawRectangle(topLeftPen, scrollerRect);
			scrollerRect.Offset(1, 1);
			g.DrawRectangle(bottomRightPen, scrollerRect);
			g.FillRectangle(arrowBrush, scrollerRect);

			// cleanup
			backBrush.Dispose();
			arrowBrush.Dispose();
			arrowInsideBrush.Dispose();
			topLeftPen.Dispose();
			bottomRightPen.Dispose();
		}

		private void DrawGraphic(System.Drawing.Graphics g)
		{
			// The shaft is centred horizontally. Its caps sit at the top and bottom, and the
			// middle image stretches from under the top cap to one row past the bottom cap's top,
			// covering that row because the bottom cap is drawn first.
			int x = (this.ClientRectangle.Width - this.shaftImage.Width)/2;

			g.DrawImage(this.shaftTopImage, x, 0, this.shaftTopImage.Width, this.shaftTopImage.Height);
			g.DrawImage(this.shaftBottomImage, x, this.ClientRectangle.Height - this.shaftBottomImage.Height, this.shaftBottomImage.Width, this.shaftBottomImage.Height);
			int y = this.shaftTopImage.Height;
			int height = this.ClientRectangle.Height - this.shaftTopImage.Height - this.shaftBottomImage.Height + 1;
			g.DrawImage(this.shaftImage, x, y, this.shaftImage.Width, height);

			System.Drawing.Image topArrow = this.upArrowImage;
			// Pressed wins over hot, and hot wins over the base image; the same order holds for
			// the down arrow and the thumb.
			if(this.upArrowPressed) topArrow = this.upArrowPressedImage;
			else if(this.upArrowHot) topArrow = this.upArrowHotImage;
			x = (this.ClientRectangle.Width - topArrow.Width)/2;
			g.DrawImage(topArrow, x, 0, topArrow.Width, topArrow.Height);

			System.Drawing.Image bottomArrow = this.downArrowImage;
			if(this.downArrowPressed) bottomArrow = this.downArrowPressedImage;
			else if(this.downArrowHot) bottomArrow = this.downArrowHotImage;
			x = (this.ClientRectangle.Width - bottomArrow.Width)/2;
			g.DrawImage(bottomArrow, x, this.ClientRectangle.Height - bottomArrow.Height, bottomArrow.Width, bottomArrow.Height);
			
			System.Drawing.Image scroller = this.thumbImage;
			if(this.thumbPressed) scroller = this.thumbPressedImage;
			else if(this.thumbHot) scroller = this.thumbHotImage;

			// Same thumb formula as DrawFlat, MouseDown and MouseMove; all four must stay in step
			// or clicks miss what is drawn.
			int trackHeight = this.ClientRectangle.Height - this.arrowHeight*2;
			int scrollerTop = (int)(((float)this.scrollValue / (float)this.maximum) * trackHeight + this.arrowHeight);
			int scrollerHeight = (int)(((float)this.largeChange / (float)this.maximum) * trackHeight)+1;
			scrollerHeight = System.Math.Max(scrollerHeight, 6);
   
			System.Drawing.Rectangle scrollerDest = new Rectangle(0, scrollerTop, this.ClientRectangle.Width, scrollerHeight);
			x = (this.ClientRectangle.Width - scroller.Width)/2;
			// The thumb is drawn in three vertical slices so it can stretch: the image's top 6
			// rows at the thumb top, its bottom 6 rows at the thumb bottom, and the rows between
			// stretched over the rest. A 51-pixel thumb gets end slices at offsets 0 and 45 and a
			// 39-pixel middle from offset 6.
			System.Drawing.Rectangle scrollerSrc = new Rectangle(0, 0, scroller.Width, 6);
			System.Drawing.Rectangle scrollerDestLoc = new Rectangle(x, scrollerDest.Top, scroller.Width, 6);
			g.DrawImage(scroller, scrollerDestLoc, scrollerSrc, GraphicsUnit.Pixel);

			scrollerSrc = new Rectangle(0, scroller.Height - 6, scroller.Width, 6);
			scrollerDestLoc = new Rectangle(x, scrollerDest.Height - scrollerSrc.Height + scrollerDest.Top, scroller.Width, 6);
			g.DrawImage(scroller, scrollerDestLoc, scrollerSrc, GraphicsUnit.Pixel);

			scrollerSrc = new Rectangle(0, 6, scroller.Width, scroller.Height - 12);
			if(scrollerSrc != System.Drawing.Rectangle.Empty)
			{
				int scrollerTempHeight = scrollerDest.Height - 12;
				scrollerDestLoc = new Rectangle(x, scrollerDest.Top + 6, scroller.Width, scrollerTempHeight);
				// A thumb under 12 pixels has no room between its end slices.
				if(scrollerTempHeight > 0)
					g.DrawImage(scroller, scrollerDestLoc, scrollerSrc, GraphicsUnit.Pixel);
			}
		}

		/// <summary>
		/// Hit-tests in order: up arrow, down arrow, thumb, then the track above or below the
		/// thumb. Each click takes one step at once; arrow and track clicks also start the timer
		/// with AutoReset on, so that step repeats while the button is held.
		/// </summary>
		private void VerticalScrollBar_MouseDown(object sender, MouseEventArgs e)
		{
			this.upArrowPressed = false;
			this.downArrowPressed = false;
			this.thumbPressed = false;

			int trackHeight = this.ClientRectangle.Height - this.arrowHeight*2;
			int scrollerTop = (int)(((float)this.scrollValue / (float)this.maximum) * trackHeight + this.arrowHeight);
			int scrollerHeight = (int)(((float)this.largeChange / (float)this.maximum) * trackHeight)+1;
			scrollerHeight = Math.Max(scrollerHeight, 6);
   
			System.Drawing.Rectangle topArrowRect = new Rectangle(0, 0, this.ClientRectangle.Width, this.arrowHeight);
			System.Drawing.Rectangle bottomArrowRect = new Rectangle(0, this.ClientRectangle.Height - this.arrowHeight, this.ClientRectangle.Width, this.arrowHeight);
			System.Drawing.Rectangle scrollerRect = new Rectangle(0, scrollerTop, this.ClientRectangle.Width, scrollerHeight);

			if(topArrowRect.Contains(new Point(e.X, e.Y)))
			{
				this.upArrowPressed = true;
				scrollUp();
				this.scrollTimer.Enabled = true;
				this.scrollTimer.AutoReset = true;
				this.scrollTimer.Start();
			}
			else if(bottomArrowRect.Contains(new Point(e.X, e.Y)))
			{
				this.downArrowPressed = true;
				scrollDown();
				this.scrollTimer.Enabled = true;
				this.scrollTimer.AutoReset = true;
				this.scrollTimer.Start();
			}
			else if(scrollerRect.Contains(new Point(e.X, e.Y)))
			{
				// A thumb press only arms dragging; MouseMove moves the thumb while the left
				// button stays down.
				this.thumbPressed = true;
				this.scrollType = ScrollAction.Next;
			}
			else if(e.Y < scrollerRect.Top)
			{
				pageUp();
				this.scrollTimer.Enabled = true;
				this.scrollTimer.AutoReset = true;
				this.scrollTimer.Start();
			}
			else
			{
				pageDown();
				this.scrollTimer.Enabled = true;
				this.scrollTimer.AutoReset = true;
				this.scrollTimer.Start();
			}
		}

		private void scrollUp()
		{
			// Moves up 5 units, clamped at 0, so value 3 becomes 0. Storing Start is what lets the
			// timer map back to this method.
			this.scrollType = ScrollAction.Start;
			this.scrollValue -= 5;
			if(this.scrollValue < 0) this.scrollValue = 0;
			if(this.Scroll != null) this.Scroll(this, this.scrollType);

			Invalidate();
		}

		private void scrollDown()
		{
			// Mirror of scrollUp: moves 5 units down, clamped at maximum minus largeChange, and
			// Stop is the code the timer maps back to scrollDown.
			this.scrollType = ScrollAction.Stop;
			this.scrollValue += 5;
			if(this.scrollValue > this.maximum - this.largeChange) this.scrollValue = this.maximum - this.largeChange;
			if(this.Scroll != null) this.Scroll(this, this.scrollType);

			Invalidate();
		}

		private void scrollTo(int y)
		{
			// Turns a pixel y into the value that centres the thumb on y. It subtracts half the
			// thumb and the top arrow, scales by maximum over trackHeight with integer division,
			// then clamps. With thumb 51, arrow 16 and track 168, y 100 gives (100-25-16)*100/168
			// = 35.
			int trackHeight = this.ClientRectangle.Height - this.arrowHeight*2;
			int scrollerHeight = (int)(((float)this.largeChange / (float)this.maximum) * trackHeight)+1;
			scrollerHeight = Math.Max(scrollerHeight, 6);
			int newValue = ((y - scrollerHeight/2 - this.arrowHeight)* this.maximum)/trackHeight;
			if(newValue < 0) newValue = 0;
			if(newValue > this.maximum - this.largeChange) newValue = this.maximum - this.largeChange;
			this.scrollValue = newValue;

			if(this.Scroll != null) this.Scroll(this, ScrollAction.Next);

			Invalidate();
		}

		private void pageUp()
		{
			// Steps up a page, then maps the cursor to a value. Cursor.Position is read because
			// the timer calls this method with no mouse event. Once that value is above the new
			// thumb top, the thumb has passed the cursor, so repeating stops and the thumb is
			// centred on the cursor instead. Example: from value 70 with the cursor at y 60 (value
			// 26), the first step gives 40 and continues; the next gives 10, and since 26 > 10 it
			// ends at scrollTo(60) = 11.
			this.scrollValue -= this.largeChange;
			System.Drawing.Point mousePos = System.Windows.Forms.Cursor.Position;
			System.Drawing.Point mousePosClient = PointToClient(mousePos);
			int trackHeight = this.ClientRectangle.Height - this.arrowHeight*2;
			if(((mousePosClient.Y - this.arrowHeight)*this.maximum)/trackHeight > this.scrollValue)
			{
				//Cancels scrolltimer
				this.scrollTimer.Stop();
				this.scrollTimer.Enabled = false;

				scrollTo(mousePosClient.Y);
			}
			else
			{
				// Clamped only on this branch; on the other branch scrollTo overwrites the value
				// anyway.
				if(this.scrollValue < 0) this.scrollValue = 0;
				// Pause makes the next timer tick call pageUp again.
				this.scrollType = ScrollAction.Pause;
				if(this.Scroll != null) this.Scroll(this, this.scrollType);

				Invalidate();
			}
		}

		private void pageDown()
		{
			// Mirror of pageUp: it stops and centres on the cursor once the cursor's value falls
			// below the bottom of the new thumb span, scrollValue plus largeChange. Otherwise it
			// clamps and stores Resume so the timer repeats pageDown.
			this.scrollValue += this.largeChange;
			System.Drawing.Point mousePos = System.Windows.Forms.Cursor.Position;
			System.Drawing.Point mousePosClient = PointToClient(mousePos);
			int trackHeight = this.ClientRectangle.Height - this.arrowHeight*2;
			if(((mousePosClient.Y - this.arrowHeight)*this.maximum)/trackHeight < this.scrollValue + this.largeChange)
			{
				//Cancel scrolltimer
				this.scrollTimer.Stop();
				this.scrollTimer.Enabled = false;

				scrollTo(mousePosClient.Y);
			}
			else
			{
				if(this.scrollValue > this.maximum - this.largeChange) this.scrollValue = this.maximum - this.largeChange;
				this.scrollType = ScrollAction.Resume;
				if(this.Scroll != null) this.Scroll(this, this.scrollType);

				Invalidate();
			}
		}

		private void ScrollTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			// Repeats the step stored by the last line or page action; Next and None fall to
			// default, so ticks during a thumb drag or while idle do nothing.
			switch(this.scrollType)
			{
				case ScrollAction.Start:
					scrollUp();
					break;
				case ScrollAction.Stop:
					scrollDown();
					break;
				case ScrollAction.Pause:
					pageUp();
					break;
				case ScrollAction.Resume:
					pageDown();
					break;
				default:
					break;
			}
		}

		private void VerticalScrollBar_MouseUp(object sender, MouseEventArgs e)
		{
			// Ends any press: clears the pressed flags, stops the timer and resets scrollType to
			// None. This also ends a thumb drag, because MouseMove drags only while scrollType is
			// Next.
			this.upArrowPressed = false;
			this.downArrowPressed = false;
			this.thumbPressed = false;

			Invalidate();

			//Cancel Scrolltimer
			this.scrollTimer.Stop();
			this.scrollTimer.Enabled = false;
			this.scrollType = ScrollAction.None;
		}

		private void VerticalScrollBar_MouseMove(object sender, MouseEventArgs e)
		{
			this.upArrowHot = false;
			this.downArrowHot = false;
			this.thumbHot = false;

			// During a drag the thumb follows the pointer and the hot flags stay cleared, because
			// this branch returns before the hit test.
			if(Control.MouseButtons == MouseButtons.Left && this.scrollType == ScrollAction.Next)
			{
				scrollTo(e.Y);
				return;
			}

			// Same hit geometry as MouseDown; at most one hot flag ends up set, and the control
			// repaints on every move.
			int trackHeight = this.ClientRectangle.Height - this.arrowHeight*2;
			int scrollerTop = (int)(((float)this.scrollValue / (float)this.maximum) * trackHeight + this.arrowHeight);
			int scrollerHeight = (int)(((float)this.largeChange / (float)this.maximum) * trackHeight)+1;
			scrollerHeight = Math.Max(scrollerHeight, 6);
   
			System.Drawing.Rectangle topArrowRect = new Rectangle(0, 0, this.ClientRectangle.Width, this.arrowHeight);
			System.Drawing.Rectangle bottomArrowRect = new Rectangle(0, this.ClientRectangle.Height - this.arrowHeight, this.ClientRectangle.Width, this.arrowHeight);
			System.Drawing.Rectangle scrollerRect = new Rectangle(0, scrollerTop, this.ClientRectangle.Width, scrollerHeight);

			if(topArrowRect.Contains(new Point(e.X, e.Y)))
			{
				this.upArrowHot = true;
			}
			else if(bottomArrowRect.Contains(new Point(e.X, e.Y)))
			{
				this.downArrowHot = true;
			}
			else if(scrollerRect.Contains(new Point(e.X, e.Y)))
			{
				this.thumbHot = true;
			}

			Invalidate();
		}

		private void VerticalScrollBar_MouseLeave(object sender, System.EventArgs e)
		{
			// Clears hover and press visuals only; the timer and scrollType are left as they are,
			// so a running repeat continues until MouseUp or until paging reaches the cursor.
			this.upArrowHot = false;
			this.downArrowHot = false;
			this.thumbHot = false;
			this.upArrowPressed = false;
			this.downArrowPressed = false;
			this.thumbPressed = false;

			Invalidate();
		}
	} // class VerticalScrollBar
} // namespace A
