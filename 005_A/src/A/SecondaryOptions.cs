/*
 * Lists the morph engine's capture and playback devices in two drop-downs when Target is set, and
 * preselects the ones saved in AppPrefs. Check stores each selected device's Id back into AppPrefs
 * and returns true in every case. Pressing help over the group box opens a help page through
 * LinkOpener, and shows a warning box if that fails.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using ZalriDor.VoiceMorph;

namespace A
{
	/// <summary>
	/// Options page for choosing the morph input and output devices. Check writes the choices back.
	/// </summary>
	public class SecondaryOptions : UserControl, IOptionsPage
	{
        MorphEngine target;
		private GroupBox groupBox;
		private System.Windows.Forms.Label lblMorphIn;
		private System.Windows.Forms.Label lblMorphOut;
		private System.Windows.Forms.ComboBox cmbMorphIn;
		private System.Windows.Forms.ComboBox cmbMorphOut;
		private System.Windows.Forms.ToolTip tip;
		private System.Windows.Forms.Label lblVoiceForge;
		private System.ComponentModel.IContainer components;

		public SecondaryOptions()
		{
			InitializeComponent();
		}

        public MorphEngine Target
        {
            set
            {
                this.target = value;

                // The lists are only filled here, so they stay empty until Target is assigned.
                foreach (NamedId inputDevice in MorphEngine.GetCaptureDevices(false, false, false))
                {
                    this.cmbMorphIn.Items.Add(inputDevice);
                }

                foreach (NamedId outputDevice in MorphEngine.GetPlaybackDevices(false, false))
                {
                    this.cmbMorphOut.Items.Add(outputDevice);
                }

                // Selects the entry whose Id equals the saved playback device. If none matches,
                // the list stays without a selection.
                Guid selOut = AppPrefs.Instance.PlaybackDevice;

                foreach (NamedId m in this.cmbMorphOut.Items)
                {
                    if (m.Id == selOut)
                    {
                        this.cmbMorphOut.SelectedItem = m;
                        break;
                    }
                }

                Guid selIn = AppPrefs.Instance.RecordDevice;

                foreach (NamedId m in this.cmbMorphIn.Items)
                {
                    if (m.Id == selIn)
                    {
                        this.cmbMorphIn.SelectedItem = m;
                        break;
                    }
                }
            }
        }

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

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.lblVoiceForge = new System.Windows.Forms.Label();
			this.groupBox = new System.Windows.Forms.GroupBox();
			this.cmbMorphOut = new System.Windows.Forms.ComboBox();
			this.cmbMorphIn = new System.Windows.Forms.ComboBox();
			this.lblMorphIn = new System.Windows.Forms.Label();
			this.lblMorphOut = new System.Windows.Forms.Label();
			this.tip = new System.Windows.Forms.ToolTip(this.components);
			this.groupBox.SuspendLayout();
			this.SuspendLayout();
			// 
			// lblVoiceForge
			// 
			this.lblVoiceForge.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.lblVoiceForge.BackColor = System.Drawing.Color.Black;
			this.lblVoiceForge.Font = new System.Drawing.Font("Microsoft Sans Serif", 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.lblVoiceForge.ForeColor = System.Drawing.Color.White;
			this.lblVoiceForge.Location = new System.Drawing.Point(8, 16);
			this.lblVoiceForge.Name = "lblVoiceForge";
			this.lblVoiceForge.Size = new System.Drawing.Size(352, 40);
			this.lblVoiceForge.TabIndex = 7;
			this.lblVoiceForge.Text = "Select Your Sound Engines";
			this.lblVoiceForge.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// groupBox
			// 
			this.groupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
				| System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox.Controls.Add(this.cmbMorphOut);
			this.groupBox.Controls.Add(this.cmbMorphIn);
			this.groupBox.Controls.Add(this.lblMorphIn);
			this.groupBox.Controls.Add(this.lblMorphOut);
			this.groupBox.Controls.Add(this.lblVoiceForge);
			this.groupBox.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.groupBox.Location = new System.Drawing.Point(8, 0);
			this.groupBox.Name = "groupBox";
			this.groupBox.Size = new System.Drawing.Size(368, 304);
			this.groupBox.TabIndex = 8;
			this.groupBox.TabStop = false;
			this.groupBox.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.groupBox_HelpRequested);
			// 
			// cmbMorphOut
			// 
			this.cmbMorphOut.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbMorphOut.Location = new System.Drawing.Point(120, 120);
			this.cmbMorphOut.Name = "cmbMorphOut";
			this.cmbMorphOut.Size = new System.Drawing.Size(240, 21);
			this.cmbMorphOut.TabIndex = 11;
			// 
			// cmbMorphIn
			// 
			this.cmbMorphIn.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbMorphIn.Location = new System.Drawing.Point(120, 80);
			this.cmbMorphIn.Name = "cmbMorphIn";
			this.cmbMorphIn.Size = new System.Drawing.Size(240, 21);
			this.cmbMorphIn.TabIndex = 10;
			// 
			// lblMorphIn
			// 
			this.lblMorphIn.Location = new System.Drawing.Point(8, 80);
			this.lblMorphIn.Name = "lblMorphIn";
			this.lblMorphIn.TabIndex = 9;
			this.lblMorphIn.Text = "Morph Input:";
			this.lblMorphIn.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lblMorphOut
			// 
			this.lblMorphOut.Location = new System.Drawing.Point(8, 120);
			this.lblMorphOut.Name = "lblMorphOut";
			this.lblMorphOut.Size = new System.Drawing.Size(96, 23);
			this.lblMorphOut.TabIndex = 8;
			this.lblMorphOut.Text = "Morph Output:";
			this.lblMorphOut.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// SecondaryOptions
			// 
			this.Controls.Add(this.groupBox);
			this.Name = "SecondaryOptions";
			this.Size = new System.Drawing.Size(392, 310);
			this.Load += new System.EventHandler(this.SecondaryOptions_Load);
			this.groupBox.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		public bool Check()
		{
            try
            {
                // With nothing selected, the cast or the Id read throws, and the empty catch
                // leaves the saved device unchanged. The input device is handled the same way
                // below.
                AppPrefs.Instance.PlaybackDevice = ((NamedId)this.cmbMorphOut.SelectedItem).Id;
            }
            catch
            {
            }

            try
            {
                AppPrefs.Instance.RecordDevice = ((NamedId)this.cmbMorphIn.SelectedItem).Id;
            }
            catch
            {
            }

			return true;
		}

		private void SecondaryOptions_Load(object sender, System.EventArgs e)
		{
			
		}

		private void groupBox_HelpRequested(object sender, HelpEventArgs hlpevent)
		{
			try
			{
				int productCode = UpgradePrompt.ProductCode;
				string productId = AppInfo.ProductName;
				string url = string.Format("http://www.zalridor.com/helpfiles/1.0/index.html", productId, productCode);
				LinkOpener.OpenLink(this, url);
			}
			catch
			{
				// Shown for any exception in the block above, including one from LinkOpener.
				MessageBox.Show(this, "Could not locate \"DefaultHelpFileAddress\" in Configuration.xml", "Warning");
			}

			// Set on both paths so the help request is not passed on to parent controls.
			hlpevent.Handled = true;
		}
	}
}
