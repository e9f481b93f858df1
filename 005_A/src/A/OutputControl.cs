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
		EB
	{
		private MH player;
		private System.Windows.Forms.Label lbEntryTitle;
		private System.Windows.Forms.GroupBox gbInputs;
		private System.Windows.Forms.GroupBox gbPlayOptions;
		private System.Windows.Forms.CheckBox cbPlayAll;
		private System.Windows.Forms.GroupBox gbFade;
		private System.Windows.Forms.Label lbFadeSeconds;
		/// <summary>
		/// Holds the fade length times 100, so the range 10..100 stands for 0.1 to 1.0; 25 means
		/// 0.25. Load truncates, so 0.257 shows as 25, and a stored value outside the range makes
		/// that assignment throw.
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

		public MH Player
		{
			get
			{
				return(this.player);
			}

			set
			{
				this.player = value;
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
			this.lbEntryTitle.Font = new System.Drawing.Font(WN.MX(92), 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.lbEntryTitle.ForeColor = System.Drawing.Color.White;
			this.lbEntryTitle.Location = new System.Drawing.Point(8, 16);
			this.lbEntryTitle.Name = WN.MX(24547);
			this.lbEntryTitle.Size = new System.Drawing.Size(352, 40);
			this.lbEntryTitle.TabIndex = 6;
			this.lbEntryTitle.Text = WN.MX(9935);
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
			this.gbInputs.Name = WN.MX(24572);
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
			this.gbFade.Name = WN.MX(24597);
			this.gbFade.Size = new System.Drawing.Size(352, 64);
			this.gbFade.TabIndex = 8;
			this.gbFade.TabStop = false;
			this.gbFade.Text = WN.MX(24624);
			// 
			// tbbFade
			// 
			this.tbbFade.Location = new System.Drawing.Point(112, 16);
			this.tbbFade.Maximum = 100;
			this.tbbFade.Minimum = 10;
			this.tbbFade.Name = WN.MX(24641);
			this.tbbFade.Size = new System.Drawing.Size(232, 45);
			this.tbbFade.TabIndex = 2;
			this.tbbFade.TickFrequency = 10;
			this.tbbFade.Value = 100;
			// 
			// lbFadeSeconds
			// 
			this.lbFadeSeconds.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.lbFadeSeconds.Location = new System.Drawing.Point(16, 24);
			this.lbFadeSeconds.Name = WN.MX(24668);
			this.lbFadeSeconds.Size = new System.Drawing.Size(56, 16);
			this.lbFadeSeconds.TabIndex = 1;
			this.lbFadeSeconds.Text = WN.MX(24689);
			// 
			// gbPlayOptions
			// 
			this.gbPlayOptions.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right;
			this.gbPlayOptions.Controls.Add(this.cbShuffle);
			this.gbPlayOptions.Controls.Add(this.cbPlayAll);
			this.gbPlayOptions.Location = new System.Drawing.Point(8, 64);
			this.gbPlayOptions.Name = WN.MX(24706);
			this.gbPlayOptions.Size = new System.Drawing.Size(352, 88);
			this.gbPlayOptions.TabIndex = 7;
			this.gbPlayOptions.TabStop = false;
			this.gbPlayOptions.Text = WN.MX(24731);
			// 
			// cbShuffle
			// 
			this.cbShuffle.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cbShuffle.Location = new System.Drawing.Point(16, 56);
			this.cbShuffle.Name = WN.MX(17242);
			this.cbShuffle.Size = new System.Drawing.Size(184, 24);
			this.cbShuffle.TabIndex = 1;
			this.cbShuffle.Text = WN.MX(24748);
			// 
			// cbPlayAll
			// 
			this.cbPlayAll.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cbPlayAll.Location = new System.Drawing.Point(16, 24);
			this.cbPlayAll.Name = WN.MX(24811);
			this.cbPlayAll.Size = new System.Drawing.Size(328, 24);
			this.cbPlayAll.TabIndex = 0;
			this.cbPlayAll.Text = WN.MX(24848);
			this.cbPlayAll.CheckedChanged += new System.EventHandler(this.cbPlayAll_CheckedChanged);
			// 
			// gbPlaylist
			// 
			this.gbPlaylist.Controls.Add(this.cbAutoP);
			this.gbPlaylist.Location = new System.Drawing.Point(8, 232);
			this.gbPlaylist.Name = WN.MX(17929);
			this.gbPlaylist.Size = new System.Drawing.Size(352, 64);
			this.gbPlaylist.TabIndex = 9;
			this.gbPlaylist.TabStop = false;
			this.gbPlaylist.Text = WN.MX(24931);
			// 
			// cbAutoP
			// 
			this.cbAutoP.Location = new System.Drawing.Point(16, 24);
			this.cbAutoP.Name = WN.MX(24942);
			this.cbAutoP.TabIndex = 0;
			this.cbAutoP.Text = WN.MX(24961);
			// 
			// OutputControl
			// 
			this.Controls.Add(this.gbInputs);
			this.Name = WN.MX(24992);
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
			this.tbbFade.Value = (Int32) (XH.MX.TX * 100.0f);

			// Options
			this.cbPlayAll.Checked = XH.MX.BX;
			this.cbShuffle.Checked = XH.MX.UX;

			// Playlist
			this.cbAutoP.Checked = XH.MX.IX;
		}

		// -----------------------------------------------------------------
		public Boolean MX()
		{
			// Fade seconds
			XH.MX.TX = ((Single) this.tbbFade.Value) / 100.0f;

			// Options
			XH.MX.UX = this.cbShuffle.Checked;

			// Playlist
			XH.MX.IX = this.cbAutoP.Checked;

			// Play-all is not written here. It reaches the player through
			// cbPlayAll_CheckedChanged, and this method never rejects input.
			return (true);
		}

		// -----------------------------------------------------------------
		private void cbPlayAll_CheckedChanged(System.Object sender, System.EventArgs e)
		{
			// Load's assignment raises this event only if the value changes, so an already-set
			// Player gets the stored flag. Without a Player, the box affects nothing else.
			if (null != this.Player)
				this.Player.l_ = this.cbPlayAll.Checked;
		}

		// -----------------------------------------------------------------
		private void gbInputs_HelpRequested(System.Object sender, System.Windows.Forms.HelpEventArgs hlpevent)
		{
			// Any exception while building or showing the version text falls back to a plain
			// message box.
			try
			{
				int version = NZ.q_;

				String exeName = AT.bf;
				String message = String.Format(
					WN.MX(25031),
					exeName, version);

				FB.MX(this, message);
			}
			catch
			{
				DialogResult result = MessageBox.Show(this,
					WN.MX(10162), 
					WN.MX(10263));
			}

			// Finished with Help request, so cancel it
			hlpevent.Handled = true;
		}
	} // class OutputControl
}
