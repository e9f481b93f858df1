/*
 * Maps four playback preferences in AppPrefs.Instance to a track bar and three check boxes. Load
 * copies the stored values into the controls. Check copies opacity, shuffle and auto-play back,
 * and it always accepts. The play-all box is read from LoadOnStartup but never written back here.
 * Each change to it is pushed to the owning OptionsDialog's RunAtStart instead, so Owner must be
 * set before Load for the initial value to reach the dialog. A help request inside the main group
 * box opens a formatted message through LinkOpener.
 */
using System;
using System.Windows.Forms;

namespace A
{
	// *********************************************************************
	/// <summary>
	/// Settings page for playback options.
	/// </summary>
	public class OutputControl :
		System.Windows.Forms.UserControl,
		IOptionsPage
	{
		private OptionsDialog owner;
		private System.Windows.Forms.Label lbEntryTitle;
		private System.Windows.Forms.GroupBox gbInputs;
		private System.Windows.Forms.GroupBox gbPlayOptions;
		private System.Windows.Forms.CheckBox cbPlayAll;
		private System.Windows.Forms.GroupBox gbFade;
		private System.Windows.Forms.Label lbFadeSeconds;
		/// <summary>
		/// The range 10..100 maps to MaxOpacity by a factor of 100. A stored 0.456 becomes
		/// Math.Round(45.6) = 46 on Load, and Check writes back 0.46, so values round-trip to two
		/// decimals. TrackBar.Value throws ArgumentOutOfRangeException outside Minimum..Maximum. A
		/// stored MaxOpacity that rounds below 10 or above 100 therefore makes Load fail.
		/// </summary>
		private System.Windows.Forms.TrackBar tbbFade;
		private System.Windows.Forms.CheckBox cbShuffle;
		private System.Windows.Forms.GroupBox gbPlaylist;
		private System.Windows.Forms.CheckBox cbAutoP;
		private System.ComponentModel.Container components;

		public OutputControl()
		{
			// This call is required by the Windows.Forms Designer.
			this.InitializeComponent();
		}

		/// <summary>
		/// A plain field with no validation, and null is accepted.
		/// </summary>
		public OptionsDialog Owner
		{
			get
			{
				return(this.owner);
			}

			set
			{
				this.owner = value;
			}
		}

		// ---------------------------------------------------------------------
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (this.components != null)
				{
					this.components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		// -----------------------------------------------------------------
		#region Component Designer generated code

		// -----------------------------------------------------------------
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.lbEntryTitle = new System.Windows.Forms.Label();
			this.gbInputs = new System.Windows.Forms.GroupBox();
			this.gbFade = new System.Windows.Forms.GroupBox();
			this.tbbFade = new System.Windows.Forms.TrackBar();
			this.lbFadeSeconds = new System.Windows.Forms.Label();
			this.gbPlayOptions = new System.Windows.Forms.GroupBox();
			this.cbShuffle = new System.Windows.Forms.CheckBox();
			this.cbPlayAll = new System.Windows.Forms.CheckBox();
			this.gbPlaylist = new System.Windows.Forms.GroupBox();
			this.cbAutoP = new System.Windows.Forms.CheckBox();
			this.gbInputs.SuspendLayout();
			this.gbFade.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.tbbFade)).BeginInit();
			this.gbPlayOptions.SuspendLayout();
			this.gbPlaylist.SuspendLayout();
			this.SuspendLayout();
			// 
			// lbEntryTitle
			// 
			this.lbEntryTitle.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right;
			this.lbEntryTitle.BackColor = System.Drawing.Color.Black;
			this.lbEntryTitle.Font = new System.Drawing.Font(StringTable.Get(92), 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.lbEntryTitle.ForeColor = System.Drawing.Color.White;
			this.lbEntryTitle.Location = new System.Drawing.Point(8, 16);
			this.lbEntryTitle.Name = StringTable.Get(24547);
			this.lbEntryTitle.Size = new System.Drawing.Size(352, 40);
			this.lbEntryTitle.TabIndex = 6;
			this.lbEntryTitle.Text = StringTable.Get(9935);
			this.lbEntryTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// gbInputs
			// 
			this.gbInputs.Anchor = (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right);
			this.gbInputs.Controls.Add(this.gbPlaylist);
			this.gbInputs.Controls.Add(this.gbFade);
			this.gbInputs.Controls.Add(this.gbPlayOptions);
			this.gbInputs.Controls.Add(this.lbEntryTitle);
			this.gbInputs.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.gbInputs.Location = new System.Drawing.Point(8, 0);
			this.gbInputs.Name = StringTable.Get(24572);
			this.gbInputs.Size = new System.Drawing.Size(368, 304);
			this.gbInputs.TabIndex = 7;
			this.gbInputs.TabStop = false;
			this.gbInputs.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.gbInputs_HelpRequested);
			// 
			// gbFade
			// 
			this.gbFade.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right;
			this.gbFade.Controls.Add(this.tbbFade);
			this.gbFade.Controls.Add(this.lbFadeSeconds);
			this.gbFade.Location = new System.Drawing.Point(8, 160);
			this.gbFade.Name = StringTable.Get(24597);
			this.gbFade.Size = new System.Drawing.Size(352, 64);
			this.gbFade.TabIndex = 8;
			this.gbFade.TabStop = false;
			this.gbFade.Text = StringTable.Get(24624);
			// 
			// tbbFade
			// 
			this.tbbFade.Location = new System.Drawing.Point(112, 16);
			this.tbbFade.Maximum = 100;
			this.tbbFade.Minimum = 10;
			this.tbbFade.Name = StringTable.Get(24641);
			this.tbbFade.Size = new System.Drawing.Size(232, 45);
			this.tbbFade.TabIndex = 2;
			this.tbbFade.TickFrequency = 10;
			this.tbbFade.Value = 100;
			// 
			// lbFadeSeconds
			// 
			this.lbFadeSeconds.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbFadeSeconds.Location = new System.Drawing.Point(16, 24);
			this.lbFadeSeconds.Name = StringTable.Get(24668);
			this.lbFadeSeconds.Size = new System.Drawing.Size(56, 16);
			this.lbFadeSeconds.TabIndex = 1;
			this.lbFadeSeconds.Text = StringTable.Get(24689);
			// 
			// gbPlayOptions
			// 
			this.gbPlayOptions.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right;
			this.gbPlayOptions.Controls.Add(this.cbShuffle);
			this.gbPlayOptions.Controls.Add(this.cbPlayAll);
			this.gbPlayOptions.Location = new System.Drawing.Point(8, 64);
			this.gbPlayOptions.Name = StringTable.Get(24706);
			this.gbPlayOptions.Size = new System.Drawing.Size(352, 88);
			this.gbPlayOptions.TabIndex = 7;
			this.gbPlayOptions.TabStop = false;
			this.gbPlayOptions.Text = StringTable.Get(24731);
			// 
			// cbShuffle
			// 
			this.cbShuffle.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cbShuffle.Location = new System.Drawing.Point(16, 56);
			this.cbShuffle.Name = StringTable.Get(17242);
			this.cbShuffle.Size = new System.Drawing.Size(184, 24);
			this.cbShuffle.TabIndex = 1;
			this.cbShuffle.Text = StringTable.Get(24748);
			// 
			// cbPlayAll
			// 
			this.cbPlayAll.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cbPlayAll.Location = new System.Drawing.Point(16, 24);
			this.cbPlayAll.Name = StringTable.Get(24811);
			this.cbPlayAll.Size = new System.Drawing.Size(328, 24);
			this.cbPlayAll.TabIndex = 0;
			this.cbPlayAll.Text = StringTable.Get(24848);
			this.cbPlayAll.CheckedChanged += new System.EventHandler(this.cbPlayAll_CheckedChanged);
			// 
			// gbPlaylist
			// 
			this.gbPlaylist.Controls.Add(this.cbAutoP);
			this.gbPlaylist.Location = new System.Drawing.Point(8, 232);
			this.gbPlaylist.Name = StringTable.Get(17929);
			this.gbPlaylist.Size = new System.Drawing.Size(352, 64);
			this.gbPlaylist.TabIndex = 9;
			this.gbPlaylist.TabStop = false;
			this.gbPlaylist.Text = StringTable.Get(24931);
			// 
			// cbAutoP
			// 
			this.cbAutoP.Location = new System.Drawing.Point(16, 24);
			this.cbAutoP.Name = StringTable.Get(24942);
			this.cbAutoP.TabIndex = 0;
			this.cbAutoP.Text = StringTable.Get(24961);
			// 
			// OutputControl
			// 
			this.Controls.Add(this.gbInputs);
			this.Name = StringTable.Get(24992);
			this.Size = new System.Drawing.Size(392, 310);
			this.Load += new System.EventHandler(this.OutputControl_Load);
			this.gbInputs.ResumeLayout(false);
			this.gbFade.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.tbbFade)).EndInit();
			this.gbPlayOptions.ResumeLayout(false);
			this.gbPlaylist.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		// -----------------------------------------------------------------
		private void OutputControl_Load(System.Object sender, System.EventArgs e)
		{
			// Fade seconds
			this.tbbFade.Value = (Int32) Math.Round(AppPrefs.Instance.MaxOpacity * 100.0f);

			// Options
			this.cbPlayAll.Checked = AppPrefs.Instance.LoadOnStartup;
			this.cbShuffle.Checked = AppPrefs.Instance.Shuffle;

			// Playlist
			this.cbAutoP.Checked = AppPrefs.Instance.AutoPlay;
		}

		// -----------------------------------------------------------------
		public Boolean Check()
		{
			// Fade seconds
			AppPrefs.Instance.MaxOpacity = this.tbbFade.Value / 100.0f;

			// Options
			AppPrefs.Instance.Shuffle = this.cbShuffle.Checked;

			// Playlist
			AppPrefs.Instance.AutoPlay = this.cbAutoP.Checked;

			// Play-all is not written here. It reaches the owning dialog through
			// cbPlayAll_CheckedChanged, and this method never rejects input.
			return (true);
		}

		// -----------------------------------------------------------------
		private void cbPlayAll_CheckedChanged(System.Object sender, System.EventArgs e)
		{
			// Load's assignment raises this event only if the value changes, so an already-set
			// Owner gets the stored flag. Without a Owner, the box affects nothing else.
			if (null != this.Owner)
				this.Owner.RunAtStart = this.cbPlayAll.Checked;
		}

		// -----------------------------------------------------------------
		private void gbInputs_HelpRequested(System.Object sender, System.Windows.Forms.HelpEventArgs hlpevent)
		{
			// Any exception while reading the code, formatting the template or opening the link is
			// caught here. The user then sees a message box, and the request is still marked
			// handled below.
			try
			{
				int version = UpgradePrompt.ProductCode;

				String exeName = AppInfo.ProductName;
				// The template receives the product name as argument 0 and the code as argument 1.
				String message = String.Format(
					StringTable.Get(25031),
					exeName, version);

				LinkOpener.OpenLink(this, message);
			}
			catch
			{
				MessageBox.Show(this,
					StringTable.Get(10162), 
					StringTable.Get(10263));
			}

			// Finished with Help request, so cancel it
			hlpevent.Handled = true;
		}
	} // class OutputControl
}
