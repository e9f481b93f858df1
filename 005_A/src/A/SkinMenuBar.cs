/*
 * Draws a skinned horizontal menu bar of three titles, each owning a ContextMenu built in
 * InitializeComponent, and routes the menu items to MainForm, AppPrefs, LearningRegistry, dialogs,
 * link opening and the current user's registry. SkinMenuBar keeps the titles in an ArrayList.
 * Paint lays them out left to right by feeding each title's right edge to the next, and the mouse
 * handlers hit-test those cached bounds to highlight a title and pop up its menu. Colour, font and
 * fore colour changes are pushed from the bar down to every title. MainForm must be assigned
 * before any menu opens or most items are clicked, since the handlers call it without a null
 * check.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Collections;
using System.Diagnostics;
using System.Text;
using PriviRex;
using Microsoft.Win32;

namespace A
{
	public class SkinMenuBar : System.Windows.Forms.UserControl
	{
		#region Data members

		/// <summary>
		/// The order of this list is the left-to-right drawing and hit-test order; the constructor
		/// fills it with exactly three titles.
		/// </summary>
		private System.Collections.ArrayList menuTitles = null;
		private SkinMenuTitle hoverTitle = null;
		private bool outlineHighlight = false;
		private MainForm mainForm = null;
		private Image barImage = null;
		/// <summary>
		/// The bar's Location in its parent, refreshed on Load and Move, is added to a title's
		/// bounds so its menu appears under the title in owner coordinates.
		/// </summary>
		private Point menuOffset = Point.Empty;
		/// <summary>
		/// The alpha here does not reach the fill: SkinMenuTitle.Draw replaces it with 100.
		/// </summary>
		private Color highlightColor = Color.FromArgb( 100, 100, 200, 255 );
		private Color borderColor = Color.FromArgb( 128, 128, 128 );
		private ContextMenu titleMenu = null;
		private MenuItem titleExitItem = null;
		private ContextMenu playerMenu = null;
		private ContextMenu helpMenu = null;
		private MenuItem titleSeparator3 = null;
		private MenuItem playerAudioEngineItem = null;
		private MenuItem playerDuplexItem = null;
		private MenuItem helpAboutItem = null;
		private MenuItem playerAddPresetItem = null;
		private MenuItem titleOptionsItem = null;
		private MenuItem helpLinkItem4 = null;
		private MenuItem helpLinkItem2 = null;
		private MenuItem helpSeparator1 = null;
		private MenuItem helpSeparator2 = null;
		private MenuItem playerMuteMicrophoneItem = null;
		private MenuItem playerHotKeyItem = null;
		private MenuItem playerSeparator2 = null;
		private MenuItem playerDeletePresetItem = null;
		private MenuItem playerTrainPresetItem = null;
		private MenuItem helpUpgradeItem1 = null;
		private MenuItem helpSeparator3 = null;
		private MenuItem helpUpgradeItem2 = null;
		private MenuItem helpUpgradeItem3 = null;
		private MenuItem helpLinkItem3 = null;
		private MenuItem playerSeparator1 = null;
		private MenuItem helpSystemInfoItem = null;
		private MenuItem playerUpgradeItem1 = null;
		private MenuItem playerToolsItem = null;
		private MenuItem playerUpgradeItem2 = null;
		private MenuItem helpLinkItem1 = null;
		private MenuItem titleSeparator1 = null;
		private MenuItem titleUpgradeItem3 = null;
		private MenuItem titleUpgradeItem1 = null;
		private MenuItem titleSeparator2 = null;
		private MenuItem titleUpgradeItem2 = null;
		private MenuItem playerRegistryItem = null;
		// Required designer variable
		private System.ComponentModel.Container components = null;

		#endregion

		#region Constructor

		public SkinMenuBar()
		{
			// InitializeComponent has to run before the titles are built below, because it creates
			// the three menus; building the titles earlier would hand them null menus.
			menuTitles = new System.Collections.ArrayList();
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// To avoid flicker
			SetStyle( ControlStyles.DoubleBuffer, true );
			SetStyle( ControlStyles.AllPaintingInWmPaint, true );
			SetStyle( ControlStyles.UserPaint, true );
			SetStyle( ControlStyles.ResizeRedraw, true );
			SetStyle( ControlStyles.SupportsTransparentBackColor, true );
			// A transparent back colour is accepted only because SupportsTransparentBackColor is
			// set just above; without that style, setting it throws.
			BackColor = Color.Transparent;
			// Initialize list
			SkinMenuTitle titleItem = new SkinMenuTitle( StringTable.Get(7715), titleMenu );
			SkinMenuTitle playerItem = new SkinMenuTitle( StringTable.Get(7732), playerMenu );
			SkinMenuTitle helpItem = new SkinMenuTitle( StringTable.Get(7743), helpMenu );
			menuTitles.Add( titleItem );
			menuTitles.Add( playerItem );
			menuTitles.Add( helpItem );
			// Set default values
			mainForm = null;
			// These repeat the field initializers and bypass the property setters, so the titles
			// keep their own defaults, which match these values.
			outlineHighlight = false;
			barImage = null;
			menuOffset = Point.Empty;
			highlightColor = Color.FromArgb( 100, 100, 200, 255 );
			borderColor = Color.FromArgb( 128, 128, 128 );		
		}

		#endregion
	
		#region Properties

		/// <summary>
		/// When true, a highlighted title is drawn as a border frame and highlights survive the
		/// mouse leaving. When false, it is filled and highlights drop once the cursor leaves.
		/// Switching it off at once clears highlights not under the cursor through ResetHighlight.
		/// </summary>
		public bool OutlineHighlight
		{
			get { return outlineHighlight; }
			set
			{
				outlineHighlight = value;
				if( outlineHighlight == true )
				{
					Invalidate();
				}
				else
				{
					ResetHighlight();
				}
			}
		}

		public MainForm MainForm
		{
			get { return mainForm; }
			set { mainForm = value; }
		}

		public Image BarImage
		{
			get { return barImage; }
			set { barImage = value; }
		}

		/// <summary>
		/// Titles receive colours only through this setter, which copies the value into each one
		/// and repaints.
		/// </summary>
		public Color HighlightColor
		{
			get { return highlightColor; }
			set
			{
				highlightColor = value;
				foreach( SkinMenuTitle title in menuTitles )
				{
					title.HighlightColor = highlightColor;
				}
				Invalidate();
			}
		}

		public Color BorderColor
		{
			get { return borderColor; }
			set
			{
				borderColor = value;
				foreach( SkinMenuTitle title in menuTitles )
				{
					title.BorderColor = borderColor;
				}
				Invalidate();
			}
		}

		#endregion

		#region Finalizer methods
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region UI Building methods

		/// <summary>
		/// Builds the three context menus and wires every item and control event. Each item's Index
		/// matches its position in its AddRange call, with playerRegistryItem set to index 3 near
		/// the end.
		/// </summary>
		private void InitializeComponent()
		{
			this.titleMenu = new System.Windows.Forms.ContextMenu();
			this.titleOptionsItem = new System.Windows.Forms.MenuItem();
			this.titleSeparator1 = new System.Windows.Forms.MenuItem();
			this.titleUpgradeItem1 = new System.Windows.Forms.MenuItem();
			this.titleSeparator2 = new System.Windows.Forms.MenuItem();
			this.titleUpgradeItem2 = new System.Windows.Forms.MenuItem();
			this.titleUpgradeItem3 = new System.Windows.Forms.MenuItem();
			this.titleSeparator3 = new System.Windows.Forms.MenuItem();
			this.titleExitItem = new System.Windows.Forms.MenuItem();

			this.playerMenu = new System.Windows.Forms.ContextMenu();
			this.playerAudioEngineItem = new System.Windows.Forms.MenuItem();
			this.playerDuplexItem = new System.Windows.Forms.MenuItem();
			this.playerMuteMicrophoneItem = new System.Windows.Forms.MenuItem();
			this.playerSeparator1 = new System.Windows.Forms.MenuItem();
			this.playerToolsItem = new System.Windows.Forms.MenuItem();
			this.playerAddPresetItem = new System.Windows.Forms.MenuItem();
			this.playerTrainPresetItem = new System.Windows.Forms.MenuItem();
			this.playerHotKeyItem = new System.Windows.Forms.MenuItem();
			this.playerDeletePresetItem = new System.Windows.Forms.MenuItem();
			this.playerSeparator2 = new System.Windows.Forms.MenuItem();
			this.playerUpgradeItem1 = new System.Windows.Forms.MenuItem();
			this.playerUpgradeItem2 = new System.Windows.Forms.MenuItem();
			
			this.helpMenu = new System.Windows.Forms.ContextMenu();
			this.helpAboutItem = new System.Windows.Forms.MenuItem();
			this.helpSeparator1 = new System.Windows.Forms.MenuItem();
			this.helpLinkItem1 = new System.Windows.Forms.MenuItem();
			this.helpSeparator2 = new System.Windows.Forms.MenuItem();
			this.helpLinkItem2 = new System.Windows.Forms.MenuItem();
			this.helpUpgradeItem1 = new System.Windows.Forms.MenuItem();
			this.helpUpgradeItem2 = new System.Windows.Forms.MenuItem();
			this.helpUpgradeItem3 = new System.Windows.Forms.MenuItem();
			this.helpSeparator3 = new System.Windows.Forms.MenuItem();
			this.helpLinkItem3 = new System.Windows.Forms.MenuItem();
			this.helpSystemInfoItem = new System.Windows.Forms.MenuItem();
			this.helpLinkItem4 = new System.Windows.Forms.MenuItem();
			this.playerRegistryItem = new System.Windows.Forms.MenuItem();

			this.SuspendLayout();

			// Title menu
			this.titleMenu.MenuItems.AddRange( new System.Windows.Forms.MenuItem[] {
																				this.titleOptionsItem,
																				this.titleSeparator1,
																				this.titleUpgradeItem1,
																				this.titleSeparator2,
																				this.titleUpgradeItem2,
																				this.titleUpgradeItem3,
																				this.titleSeparator3,
																				this.titleExitItem} );

			this.titleOptionsItem.Index = 0;
			this.titleOptionsItem.Text = StringTable.Get(3171);
			this.titleOptionsItem.Click += new System.EventHandler(this.titleOptionsItem_Click);

			this.titleSeparator1.Index = 1;
			this.titleSeparator1.Text = StringTable.Get(3202);

			this.titleUpgradeItem1.Index = 2;
			this.titleUpgradeItem1.Text = StringTable.Get(3205);
			this.titleUpgradeItem1.Click += new System.EventHandler(this.titleUpgradeItem1_Click);

			this.titleSeparator2.Index = 3;
			this.titleSeparator2.Text = StringTable.Get(3202);

			this.titleUpgradeItem2.Index = 4;
			this.titleUpgradeItem2.Text = StringTable.Get(3226);
			this.titleUpgradeItem2.Click += new System.EventHandler(this.titleUpgradeItem2_Click);

			this.titleUpgradeItem3.Index = 5;
			this.titleUpgradeItem3.Text = StringTable.Get(3259);
			this.titleUpgradeItem3.Click += new System.EventHandler(this.titleUpgradeItem3_Click);

			this.titleSeparator3.Index = 6;
			this.titleSeparator3.Text = StringTable.Get(3202);

			this.titleExitItem.Index = 7;
			this.titleExitItem.Text = StringTable.Get(3302);
			this.titleExitItem.Click += new System.EventHandler(this.titleExitItem_Click);

			// Player menu
			this.playerMenu.MenuItems.AddRange( new System.Windows.Forms.MenuItem[] {
																				this.playerAudioEngineItem,
																				this.playerDuplexItem,
																				this.playerMuteMicrophoneItem,
																				this.playerRegistryItem,
																				this.playerSeparator1,
																				this.playerToolsItem,
																				this.playerSeparator2,
																				this.playerUpgradeItem1,
																				this.playerUpgradeItem2} );
			this.playerMenu.Popup += new System.EventHandler(this.playerMenu_Popup);

			this.playerAudioEngineItem.Checked = true;
			this.playerAudioEngineItem.Index = 0;
			this.playerAudioEngineItem.Text = StringTable.Get(3313);
			this.playerAudioEngineItem.Click += new System.EventHandler(this.playerAudioEngineItem_Click);

			this.playerDuplexItem.Checked = true;
			this.playerDuplexItem.Index = 1;
			this.playerDuplexItem.Text = StringTable.Get(3332);
			this.playerDuplexItem.Click += new System.EventHandler(this.playerDuplexItem_Click);

			this.playerMuteMicrophoneItem.Index = 2;
			this.playerMuteMicrophoneItem.Text = StringTable.Get(3347);
			this.playerMuteMicrophoneItem.Click += new System.EventHandler(this.playerMuteMicrophoneItem_Click);

			this.playerSeparator1.Index = 4;
			this.playerSeparator1.Text = StringTable.Get(3202);

			this.playerToolsItem.Index = 5;
			this.playerToolsItem.MenuItems.AddRange( new System.Windows.Forms.MenuItem[] {
																				this.playerAddPresetItem,
																				this.playerTrainPresetItem,
																				this.playerHotKeyItem,
																				this.playerDeletePresetItem} );
			this.playerToolsItem.Text = StringTable.Get(3380);

			this.playerAddPresetItem.Index = 0;
			this.playerAddPresetItem.Text = StringTable.Get(3411);
			this.playerAddPresetItem.Click += new System.EventHandler(this.playerAddPresetItem_Click);

			this.playerTrainPresetItem.Index = 1;
			this.playerTrainPresetItem.Text = StringTable.Get(3452);
			this.playerTrainPresetItem.Click += new System.EventHandler(this.playerTrainPresetItem_Click);

			this.playerHotKeyItem.Index = 2;
			this.playerHotKeyItem.Text = StringTable.Get(3501);
			this.playerHotKeyItem.Click += new System.EventHandler(this.playerHotKeyItem_Click);

			this.playerDeletePresetItem.Index = 3;
			this.playerDeletePresetItem.Text = StringTable.Get(3540);
			this.playerDeletePresetItem.Click += new System.EventHandler(this.playerDeletePresetItem_Click);

			this.playerSeparator2.Index = 6;
			this.playerSeparator2.Text = StringTable.Get(3202);

			this.playerUpgradeItem1.Index = 7;
			this.playerUpgradeItem1.Text = StringTable.Get(3571);
			this.playerUpgradeItem1.Click += new System.EventHandler(this.playerUpgradeItem1_Click);

			this.playerUpgradeItem2.Index = 8;
			this.playerUpgradeItem2.Text = StringTable.Get(3620);
			this.playerUpgradeItem2.Click += new System.EventHandler(this.playerUpgradeItem2_Click);

			// Popup menu
			this.helpMenu.MenuItems.AddRange( new System.Windows.Forms.MenuItem[] {
																				this.helpAboutItem,
																				this.helpSeparator1,
																				this.helpLinkItem1,
																				this.helpSeparator2,
																				this.helpLinkItem2,
																				this.helpUpgradeItem1,
																				this.helpUpgradeItem2,
																				this.helpUpgradeItem3,
																				this.helpSeparator3,
																				this.helpLinkItem3,
																				this.helpSystemInfoItem,
																				this.helpLinkItem4} );

			this.helpAboutItem.Index = 0;
			this.helpAboutItem.Text = StringTable.Get(3641);
			this.helpAboutItem.Click += new System.EventHandler(this.helpAboutItem_Click);

			this.helpSeparator1.Index = 1;
			this.helpSeparator1.Text = StringTable.Get(3202);

			this.helpLinkItem1.Index = 2;
			this.helpLinkItem1.Text = StringTable.Get(3660);
			this.helpLinkItem1.Click += new System.EventHandler(this.helpLinkItem1_Click);

			this.helpSeparator2.Index = 3;
			this.helpSeparator2.Text = StringTable.Get(3202);

			this.helpLinkItem2.Index = 4;
			this.helpLinkItem2.Text = StringTable.Get(3719);
			this.helpLinkItem2.Click += new System.EventHandler(this.helpLinkItem2_Click);

			this.helpUpgradeItem1.Index = 5;
			this.helpUpgradeItem1.Text = StringTable.Get(3774);
			this.helpUpgradeItem1.Click += new System.EventHandler(this.helpUpgradeItem1_Click);

			this.helpUpgradeItem2.Index = 6;
			this.helpUpgradeItem2.Text = StringTable.Get(3821);
			this.helpUpgradeItem2.Click += new System.EventHandler(this.helpUpgradeItem2_Click);

			this.helpUpgradeItem3.Index = 7;
			this.helpUpgradeItem3.Text = StringTable.Get(3872);
			this.helpUpgradeItem3.Click += new System.EventHandler(this.helpUpgradeItem3_Click);

			this.helpSeparator3.Index = 8;
			this.helpSeparator3.Text = StringTable.Get(3202);

			this.helpLinkItem3.Index = 9;
			this.helpLinkItem3.Text = StringTable.Get(3907);
			this.helpLinkItem3.Click += new System.EventHandler(this.helpLinkItem3_Click);

			this.helpSystemInfoItem.Index = 10;
			this.helpSystemInfoItem.Text = StringTable.Get(3940);
			this.helpSystemInfoItem.Click += new System.EventHandler(this.helpSystemInfoItem_Click);

			this.helpLinkItem4.Index = 11;
			this.helpLinkItem4.Text = StringTable.Get(3981);
			this.helpLinkItem4.Click += new System.EventHandler(this.helpLinkItem4_Click);

			this.playerRegistryItem.Index = 3;
			this.playerRegistryItem.Text = StringTable.Get(3998);
			this.playerRegistryItem.Click += new System.EventHandler(this.playerRegistryItem_Click);

			this.Name = StringTable.Get(4051);
			this.Size = new System.Drawing.Size(216, 24);
			this.VisibleChanged += new System.EventHandler(this.SkinMenuBar_VisibleChanged);
			this.Load += new System.EventHandler(this.SkinMenuBar_Load);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.SkinMenuBar_MouseDown);
			this.Move += new System.EventHandler(this.SkinMenuBar_Move);
			this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.SkinMenuBar_MouseMove);
			this.FontChanged += new System.EventHandler(this.SkinMenuBar_FontChanged);
			this.ForeColorChanged += new System.EventHandler(this.SkinMenuBar_ForeColorChanged);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.SkinMenuBar_Paint);
			this.MouseLeave += new System.EventHandler(this.SkinMenuBar_MouseLeave);
			this.ResumeLayout( false );
		}
		#endregion

		/// <summary>
		/// Redraw control
		/// </summary>
		private void SkinMenuBar_Paint( object sender, System.Windows.Forms.PaintEventArgs e )
		{
			// Background
			if( barImage != null )
			{
				// The image is stretched 3 pixels wider than the client area but keeps its own
				// height, so the bar is not filled to its height if the two differ.
				e.Graphics.DrawImage( barImage, 0, 0, ClientRectangle.Width + 3, barImage.Height );
			}
			// Contents
			int left = 0;
			// Each title returns its right edge, which becomes the next title's left; widths 36
			// and 40 give titles spanning 0–36 and 36–76.
			foreach( SkinMenuTitle title in menuTitles )
			{
				left = title.Draw( e.Graphics, left, outlineHighlight );
			}
		}

		/// <summary>
		/// Detects mouse-down events over the menu items and the title
		/// </summary>
		private void SkinMenuBar_MouseDown( object sender, System.Windows.Forms.MouseEventArgs e )
		{
			foreach( SkinMenuTitle title in menuTitles )
			{
				// Only the first title containing the point reacts. The highlight set here stays
				// until MouseMove or ResetHighlight clears it.
				if( title.HitTest( new Point( e.X, e.Y ) ) == true )
				{
					title.Highlighted = true;
					title.ShowMenu( mainForm, menuOffset );
					break;
				}
			}
		}

		/// <summary>
		/// Detects mouse-over events over menu items
		/// </summary>
		private void SkinMenuBar_MouseMove( object sender, System.Windows.Forms.MouseEventArgs e )
		{
			foreach( SkinMenuTitle title in menuTitles )
			{
				// Invalidate runs only when a title's state actually flips, so moving within one
				// title causes no repaint.
				if( title.HitTest( new Point( e.X, e.Y ) ) == true )
				{
					if( title.Highlighted == false )
					{
						hoverTitle = title;
						title.Highlighted = true;
						Invalidate();
					}
				}
				else
				{
					if( title.Highlighted == true )
					{
						title.Highlighted = false;
						Invalidate();
					}
				}
			}
		}

		/// <summary>
		/// Detects when the mouse has left the popup menu, so it can be collapsed
		/// </summary>
		private void SkinMenuBar_MouseLeave( object sender, System.EventArgs e )
		{
			// In outline mode highlights survive leaving the bar; they are cleared when
			// OutlineHighlight is set to false.
			if( outlineHighlight == false )
			{
				ResetHighlight();
			}
		}

		/// <summary>
		/// Solves some mouse-leave problems not deteced by the mouse leave event
		/// </summary>
		private void ResetHighlight()
		{
			// This uses the live cursor position rather than an event argument, so it works from
			// the property setter as well as from MouseLeave.
			Point screenPoint = Control.MousePosition;
			// Any exception inside is swallowed, and in that case no repaint is requested.
			try
			{
				Point clientPoint = PointToClient( screenPoint );
				foreach( SkinMenuTitle title in menuTitles )
				{
					if( title.Highlighted == true )
					{
						if( title.HitTest( clientPoint ) == false )
						{
							title.Highlighted = false;
						}
					}
				}
				// The bar repaints even when no highlight changed.
				Invalidate();
			}
			catch
			{
			}
		}

		private void SkinMenuBar_Move( object sender, System.EventArgs e )
		{
			// Kept in step so ShowMenu still places menus under their titles after the bar moves.
			menuOffset = this.Location;
		}

		private void SkinMenuBar_Load( object sender, System.EventArgs e )
		{
			menuOffset = this.Location;
		}

		private void titleExitItem_Click( object sender, System.EventArgs e )
		{
			UIEvents.Instance.RaiseCloseRequested( this );
		}

		private void SkinMenuBar_FontChanged( object sender, System.EventArgs e )
		{
			foreach( SkinMenuTitle title in menuTitles )
			{
				// Titles already drawn keep their cached bounds, so a new font is drawn in the old
				// rectangle rather than re-measured.
				title.Font = this.Font;
			}
		}

		private void SkinMenuBar_ForeColorChanged( object sender, System.EventArgs e )
		{
			foreach( SkinMenuTitle title in menuTitles )
			{
				title.ForeColor = this.ForeColor;
			}
		}

		private void playerAddPresetItem_Click( object sender, System.EventArgs e )
		{
			mainForm.AddUserPreset( false );
		}

		private void helpAboutItem_Click( object sender, System.EventArgs e )
		{
			// RestoreAfterDialog follows each modal dialog shown through mainForm.
			mainForm.ShowAboutBox();
			mainForm.RestoreAfterDialog();
		}

		private void titleOptionsItem_Click( object sender, System.EventArgs e )
		{
			mainForm.ShowOptionsDialog();
			mainForm.RestoreAfterDialog();
		}

		private void SkinMenuBar_VisibleChanged( object sender, System.EventArgs e )
		{
			// Hiding the bar discards the background image, so after it is shown again no
			// background is drawn until BarImage is assigned again.
			if ( this.Visible == false )
				barImage = null;
		}

		/// <summary>
		/// MakeSelectedPresetCurrent runs before the enable checks, so those checks see the preset
		/// state as it is after that call.
		/// </summary>
		private void playerMenu_Popup( object sender, System.EventArgs e )
		{
			// The checks are re-read from AppPrefs each time the menu opens, so they follow changes
			// made elsewhere.
			playerAudioEngineItem.Checked = AppPrefs.Instance.AudioEngineOn;
			playerDuplexItem.Checked = AppPrefs.Instance.DuplexOn;
			playerMuteMicrophoneItem.Checked = AppPrefs.Instance.MuteMicrophone;
			// Prepare menu
			mainForm.MakeSelectedPresetCurrent();
			// Everything is enabled first and then narrowed. With no current LearningRegistry item,
			// the train, hot key and delete items are off. Otherwise the train and delete items are
			// off when mainForm.IsCurrentUserPreset() returns false. The add item is never disabled
			// here.
			playerTrainPresetItem.Enabled = true;
			playerDeletePresetItem.Enabled = true;
			playerHotKeyItem.Enabled = true;
			if( LearningRegistry.Instance.Current != null )
			{
				playerTrainPresetItem.Enabled = true;
				if( mainForm.IsCurrentUserPreset() == false )
				{
					playerTrainPresetItem.Enabled = false;
					playerDeletePresetItem.Enabled = false;
				}
			}
			else
			{
				playerTrainPresetItem.Enabled = false;
				playerDeletePresetItem.Enabled = false;
				playerHotKeyItem.Enabled = false;
			}
			// Registry state is read again on every popup, so the check follows changes from
			// playerRegistryItem_Click or outside edits.
			playerRegistryItem.Checked = IsRegistryOptionSet();
		}

		private void playerAudioEngineItem_Click( object sender, System.EventArgs e )
		{
			// The check takes the state mainForm.ToggleAudioEngine() returns rather than being flipped here.
			playerAudioEngineItem.Checked = mainForm.ToggleAudioEngine();
		}

		private void playerDuplexItem_Click( object sender, System.EventArgs e )
		{
			// The same pattern as the audio engine item: the check shows the state that
			// ToggleDuplex returns.
			playerDuplexItem.Checked = mainForm.ToggleDuplex();
		}

		/// <summary>
		/// Unlike the other link items, this one passes the bar itself rather than mainForm as
		/// LinkOpener's owner.
		/// </summary>
		private void helpLinkItem3_Click( object sender, System.EventArgs e )
		{
			int productCode = UpgradePrompt.ProductCode;
			string productName = AppInfo.ProductName;
			// Placeholder {0} takes the product name and {1} the product code.
			string url = string.Format( StringTable.Get(4090), productName, productCode );
			LinkOpener.OpenLink( this, url );
		}

		private void helpLinkItem4_Click( object sender, System.EventArgs e )
		{
			int productCode = UpgradePrompt.ProductCode;
			string productName = AppInfo.ProductName;
			string url = string.Format( StringTable.Get(4220), productName, productCode );
			LinkOpener.OpenLink( mainForm, url );
		}

		private void helpLinkItem2_Click( object sender, System.EventArgs e )
		{
			int productCode = UpgradePrompt.ProductCode;
			string productName = AppInfo.ProductName;
			string url = string.Format( StringTable.Get(4378), productName, productCode );
			LinkOpener.OpenLink( mainForm, url );
		}

		private void playerMuteMicrophoneItem_Click( object sender, System.EventArgs e )
		{
			// Unlike the audio engine and duplex items, this toggles the check locally and passes the new state to
			// mainForm.
			playerMuteMicrophoneItem.Checked = !playerMuteMicrophoneItem.Checked;
			// The check is flipped before SetMicrophoneMute is called, so it already shows the new
			// state even if that call throws.
			mainForm.SetMicrophoneMute( playerMuteMicrophoneItem.Checked );
		}

		private void playerHotKeyItem_Click( object sender, System.EventArgs e )
		{
			mainForm.EditPresetHotKey();
		}

		private void playerDeletePresetItem_Click( object sender, System.EventArgs e )
		{
			mainForm.DeleteCurrentUserPreset();
		}

		private void playerTrainPresetItem_Click( object sender, System.EventArgs e )
		{
			mainForm.TrainCurrentPreset();
		}

		private void helpUpgradeItem1_Click( object sender, System.EventArgs e )
		{
			// Each of the eight upgrade items opens a new modal UpgradeDialog hosted by mainForm;
			// only the two string-table texts differ between them.
			UpgradeDialog IUDialog = new UpgradeDialog();
			IUDialog.FeatureName = StringTable.Get(4473);
			IUDialog.Message = StringTable.Get(4508);
			IUDialog.Host = mainForm;
			IUDialog.ShowDialog();
		}

		private void helpUpgradeItem2_Click( object sender, System.EventArgs e )
		{
			UpgradeDialog IUDialog = new UpgradeDialog();
			IUDialog.FeatureName = StringTable.Get(4810);
			IUDialog.Message = StringTable.Get(4859);
			IUDialog.Host = mainForm;
			IUDialog.ShowDialog();
		}

		private void helpUpgradeItem3_Click( object sender, System.EventArgs e )
		{
			UpgradeDialog IUDialog = new UpgradeDialog();
			IUDialog.FeatureName = StringTable.Get(5103);
			IUDialog.Message = StringTable.Get(5136);
			IUDialog.Host = mainForm;
			IUDialog.ShowDialog();
		}

		private void helpSystemInfoItem_Click( object sender, System.EventArgs e )
		{
			// The same string-table entry is passed as both recipient arguments. The body is two
			// blank lines, then one line each for product name with version, OS version and
			// runtime version, then a final string-table text followed by the dot string. Compose
			// receives one more string-table text and that body.
			MailComposer Util = new MailComposer();
			Util.SetRecipient( StringTable.Get( 964 ), StringTable.Get( 964 ), false );
			string dot = StringTable.Get(5472);
			StringBuilder sb = new StringBuilder();
			sb.Append( Environment.NewLine );
			sb.Append( Environment.NewLine );
			sb.Append( Application.ProductName );
			sb.Append( StringTable.Get(5513) );
			sb.Append( Application.ProductVersion );
			sb.Append( Environment.NewLine );
			sb.Append( StringTable.Get(5526) );
			sb.Append( Environment.OSVersion );
			sb.Append( Environment.NewLine );
			sb.Append( StringTable.Get(5535) );
			sb.Append( Environment.Version );
			sb.Append( Environment.NewLine );
			sb.Append( StringTable.Get(5558) );
			sb.Append( dot );
			Util.Compose( StringTable.Get(5571), sb.ToString() );
		}

		private void playerUpgradeItem1_Click( object sender, System.EventArgs e )
		{
			UpgradeDialog IUDialog = new UpgradeDialog();
			IUDialog.FeatureName = StringTable.Get(5620);
			IUDialog.Message = StringTable.Get(5661);
			IUDialog.Host = mainForm;
			IUDialog.ShowDialog();
		}

		private void playerUpgradeItem2_Click( object sender, System.EventArgs e )
		{
			UpgradeDialog IUDialog = new UpgradeDialog();
			IUDialog.FeatureName = StringTable.Get(6031);
			IUDialog.Message = StringTable.Get(6056);
			IUDialog.Host = mainForm;
			IUDialog.ShowDialog();
		}

		private void helpLinkItem1_Click( object sender, System.EventArgs e )
		{
			int productCode = UpgradePrompt.ProductCode;
			string productName = AppInfo.ProductName;
			string url = string.Format( StringTable.Get(6376), productName, productCode );
			LinkOpener.OpenLink( mainForm, url );
		}

		private void titleUpgradeItem1_Click( object sender, System.EventArgs e )
		{
			UpgradeDialog IUDialog = new UpgradeDialog();
			IUDialog.FeatureName = StringTable.Get(6530);
			IUDialog.Message = StringTable.Get(6597);
			IUDialog.Host = mainForm;
			IUDialog.ShowDialog();
		}

		private void titleUpgradeItem2_Click( object sender, System.EventArgs e )
		{
			UpgradeDialog IUDialog = new UpgradeDialog();
			IUDialog.FeatureName = StringTable.Get(6722);
			IUDialog.Message = StringTable.Get(6799);
			IUDialog.Host = mainForm;
			IUDialog.ShowDialog();
		}

		private void titleUpgradeItem3_Click( object sender, System.EventArgs e )
		{
			UpgradeDialog IUDialog = new UpgradeDialog();
			IUDialog.FeatureName = StringTable.Get(6914);
			IUDialog.Message = StringTable.Get(6967);
			IUDialog.Host = mainForm;
			IUDialog.ShowDialog();
		}

		private void playerRegistryItem_Click(object sender, System.EventArgs e)
		{
			try
			{	// Get the registry key
				RegistryKey rkRunOnceKey, rkRootKey;
				rkRootKey = Registry.CurrentUser;
				if( rkRootKey != null )
				{
					// The key is opened writable and created if it is missing. If neither works,
					// the value step is skipped, but the process below still starts.
					rkRunOnceKey = rkRootKey.OpenSubKey( StringTable.Get(7135), true );
					if( rkRunOnceKey == null )
					{
						// Try to create it
						rkRunOnceKey = rkRootKey.CreateSubKey( StringTable.Get(7135) );
					}
					if( rkRunOnceKey != null )
					{
						// Toggles on the current state. When off, two string values are written
						// with the same text, plus two numeric values set to 0. When on, only the
						// two string values are removed, so the numeric ones remain.
						if( IsRegistryOptionSet() == false )
						{
							rkRunOnceKey.SetValue( StringTable.Get(7220), StringTable.Get(7233) );
							rkRunOnceKey.SetValue( StringTable.Get(7286), StringTable.Get(7233) );
							rkRunOnceKey.SetValue( StringTable.Get(7329), 0 );
							rkRunOnceKey.SetValue( StringTable.Get(7356), 0 );
						}
						else
						{
							// DeleteValue throws if a name is absent, so a half-written state goes
							// to the catch's message box without reaching the process start.
							rkRunOnceKey.DeleteValue( StringTable.Get(7220) );
							rkRunOnceKey.DeleteValue( StringTable.Get(7286) );
						}
						rkRunOnceKey.Close();
					}
				}
				// Major version 5 or lower takes the other argument; the program started is the
				// same in both branches.
				if( Environment.OSVersion.Version.Major > 5 ) 	// If newer than or equal to Windows Vista
				{
					Process.Start(StringTable.Get(7419), StringTable.Get(7434));
				}
				else
				{
					Process.Start(StringTable.Get(7419), StringTable.Get(7459));
				}
				// The check is read back from the registry rather than flipped, so it shows what
				// was actually written.
				playerRegistryItem.Checked = IsRegistryOptionSet();
			}
			catch(Exception exc)
			{
				// Any failure, including one from Process.Start, is shown in a message box with
				// the exception text appended, and the check is left unchanged.
				MessageBox.Show( StringTable.Get(7484) + exc.Message, StringTable.Get(7650) );
			}
		}

		/// <summary>
		/// Returns true only when the value named by entry 7220 exists and equals the text of entry
		/// 7233. A missing key or value gives false, and a non-string value makes the cast throw,
		/// which the empty catch also turns into false.
		/// </summary>
		private bool IsRegistryOptionSet()
		{
			// Get the registry key
			bool retVal = false;
			RegistryKey rkRunOnceKey, rkRootKey;
			try
			{
				rkRootKey = Registry.CurrentUser;
				if( rkRootKey != null )
				{
					rkRunOnceKey = rkRootKey.OpenSubKey( StringTable.Get(7135), true );
					if( rkRunOnceKey != null )
					{
						object val = rkRunOnceKey.GetValue( StringTable.Get(7220) );
						if( val != null )
						{
							retVal = ((string)val == StringTable.Get(7233));
						}
					}
				}
			}
			catch
			{
			}
			return retVal;
		}
	}

	/// <summary>
	/// One clickable title of the bar: it caches its bounds on first draw, paints its highlight and
	/// text, hit-tests points and shows its ContextMenu below itself.
	/// </summary>
	public class SkinMenuTitle
	{
		#region Data members
		private string text = "";
		private ContextMenu menu = null;
		private Rectangle bounds = Rectangle.Empty;
		private bool highlighted = false;
		private bool pressed = false;
		/// <summary>
		/// Used until the bar's FontChanged handler pushes the bar's font in.
		/// </summary>
		private Font font = new Font(FontFamily.GenericSansSerif, 8.0F);
		private Color foreColor = Color.Black;
		private Color highlightColor = Color.FromArgb( 100, 100, 200, 255 );
		private Color borderColor = Color.FromArgb( 128, 128, 128 );
		#endregion

		#region Constructor
		public SkinMenuTitle( string text, ContextMenu menu )
		{
			this.text = text;
			this.menu = menu;
		}
		#endregion
		
		#region Properties
		public string Text
		{
			get { return text; }
		}

		public ContextMenu Menu
		{
			get { return menu; }
		}

		public bool Highlighted
		{
			get { return highlighted; }
			set { highlighted = value; }
		}

		public bool Pressed
		{
			get { return pressed; }
			set { pressed = value; }
		}

		public Font Font
		{
			get { return font; }
			set { font = value; }
		}

		public Color ForeColor
		{
			get { return foreColor; }
			set { foreColor = value; }
		}
		/// <summary>
		/// Setting this to Empty makes the next Draw measure the text and place the title again at
		/// the left it is given.
		/// </summary>
		public Rectangle Bounds
		{
			get { return bounds; }
			set { bounds = value; }
		}

		public Color HighlightColor
		{
			get { return highlightColor; }
			set { highlightColor = value; }
		}

		public Color BorderColor
		{
			get { return borderColor; }
			set { borderColor = value; }
		}
		#endregion

		public int Draw( Graphics graphics, int left, bool outline )
		{
			// Bounds are measured only once. Later calls reuse them and ignore the left argument
			// and any change of font.
			if( bounds.IsEmpty == true )
			{
				SizeF textSize = graphics.MeasureString( text, font );
				// Example: text measured at 30 by 13 gives (3,3,30,13), Inflate(3,3) makes it
				// (0,0,36,19), and a left of 36 moves it to span 36–72. Fractional sizes are
				// truncated.
				bounds = new Rectangle( 3, 3, (int) textSize.Width, (int) textSize.Height );
				bounds.Inflate( 3, 3 );
				bounds.Offset( left, 0 );
			}
			// Draw me with different backcolor
			if( highlighted == true )
			{
				if( outline == false )
				{
					// The fill always uses alpha 100, whatever alpha highlightColor carries.
					Brush fillBrush = new SolidBrush( Color.FromArgb( 100, highlightColor.R, highlightColor.G, highlightColor.B ) );
					graphics.FillRectangle( fillBrush, bounds );
					fillBrush.Dispose();
				}
				else
				{
					Rectangle frame = bounds;
					// DrawRectangle covers width+1 by height+1 pixels, so shrinking by one keeps
					// the frame inside bounds.
					frame.Width = frame.Width - 1;
					frame.Height = frame.Height - 1;
					Pen framePen = new Pen( borderColor );
					graphics.DrawRectangle( framePen, frame );
					framePen.Dispose();
				}
			}
			// Draw my text
			StringFormat format = new StringFormat();
			format.Alignment = StringAlignment.Center;
			format.LineAlignment = StringAlignment.Center;
			Brush textBrush = new SolidBrush( foreColor );
			graphics.DrawString( text, font, textBrush, bounds, format );
			textBrush.Dispose();
			format.Dispose();
			return bounds.Right;
		}

		public void ShowMenu( Control owner, Point offset )
		{
			// The menu's top-left sits one pixel above the title's bottom edge, shifted by the
			// bar's offset in its parent.
			Point location = new Point( bounds.Left + offset.X, bounds.Bottom - 1 + offset.Y );
			menu.Show( owner, location );
		}

		public bool HitTest( Point point )
		{
			// Rectangle.Contains excludes the right and bottom edges, so two adjacent titles
			// sharing an edge never both match the same point.
			return bounds.Contains( point );
		}
	}
}
