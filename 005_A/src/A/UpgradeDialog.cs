/*
 * Shows a modal upgrade prompt naming a feature and a message. The upgrade button builds a link
 * from the product name and a static product code and opens it. Both buttons then restore an
 * optional host form before closing. SkinElement is a separate abstract base that holds a name,
 * size and location for drawable elements.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace A
{
	public class UpgradeDialog : Form
	{
		/// <summary>
		/// While this stays null, both buttons only close the dialog and restore nothing.
		/// </summary>
		private MainForm host = null;
		private System.Windows.Forms.Label featureLabel;
		private System.Windows.Forms.Button upgradeButton;
		private System.Windows.Forms.GroupBox separatorBox;
		private System.Windows.Forms.Label messageLabel;
		private System.Windows.Forms.PictureBox Picture;
		private System.Windows.Forms.Button cancelButton;
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public UpgradeDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			host = null;	
		}

		public string FeatureName
		{
			set
			{
				// The same table entry is placed on both sides of the feature name.
				featureLabel.Text = StringTable.Get(8851) + value + StringTable.Get(8851);
			}
		}

		public string Message
		{
			set
			{
				messageLabel.Text = value;
			}
		}

		public MainForm Host
		{
			set
			{
				host = value;
			}
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(UpgradeDialog));
			this.featureLabel = new System.Windows.Forms.Label();
			this.messageLabel = new System.Windows.Forms.Label();
			this.upgradeButton = new System.Windows.Forms.Button();
			this.separatorBox = new System.Windows.Forms.GroupBox();
			this.Picture = new System.Windows.Forms.PictureBox();
			this.cancelButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// featureLabel
			// 
			this.featureLabel.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.featureLabel.Font = new System.Drawing.Font(StringTable.Get(92), 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.featureLabel.ForeColor = System.Drawing.SystemColors.ControlText;
			this.featureLabel.Location = new System.Drawing.Point(8, 96);
			this.featureLabel.Name = StringTable.Get(17805);
			this.featureLabel.Size = new System.Drawing.Size(368, 23);
			this.featureLabel.TabIndex = 2;
			this.featureLabel.Text = StringTable.Get(17826);
			this.featureLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// messageLabel
			// 
			this.messageLabel.Font = new System.Drawing.Font(StringTable.Get(92), 10F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.messageLabel.ForeColor = System.Drawing.Color.Navy;
			this.messageLabel.Location = new System.Drawing.Point(8, 128);
			this.messageLabel.Name = StringTable.Get(17845);
			this.messageLabel.Size = new System.Drawing.Size(368, 72);
			this.messageLabel.TabIndex = 3;
			this.messageLabel.Text = StringTable.Get(17870);
			// 
			// upgradeButton
			// 
			this.upgradeButton.Anchor = ((System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right));
			this.upgradeButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.upgradeButton.Font = new System.Drawing.Font(StringTable.Get(92), 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.upgradeButton.Location = new System.Drawing.Point(184, 224);
			this.upgradeButton.Name = StringTable.Get(17889);
			this.upgradeButton.Size = new System.Drawing.Size(112, 24);
			this.upgradeButton.TabIndex = 4;
			this.upgradeButton.Text = StringTable.Get(17902);
			this.upgradeButton.Click += new System.EventHandler(this.OnUpgradeClick);
			// 
			// separatorBox
			// 
			this.separatorBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
				| System.Windows.Forms.AnchorStyles.Right)));
			this.separatorBox.Location = new System.Drawing.Point(6, 205);
			this.separatorBox.Name = StringTable.Get(17929);
			this.separatorBox.Size = new System.Drawing.Size(374, 8);
			this.separatorBox.TabIndex = 5;
			this.separatorBox.TabStop = false;
			// 
			// Picture
			// 
			this.Picture.BackColor = System.Drawing.Color.Black;
			this.Picture.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.Picture.Image = ((System.Drawing.Image)(resources.GetObject(StringTable.Get(12498))));
			this.Picture.Location = new System.Drawing.Point(8, 8);
			this.Picture.Name = StringTable.Get(12533);
			this.Picture.Size = new System.Drawing.Size(368, 72);
			this.Picture.TabIndex = 7;
			this.Picture.TabStop = false;
			// 
			// cancelButton
			// 
			this.cancelButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.cancelButton.Location = new System.Drawing.Point(304, 224);
			this.cancelButton.Name = StringTable.Get(452);
			this.cancelButton.TabIndex = 8;
			this.cancelButton.Text = StringTable.Get(463);
			this.cancelButton.Click += new System.EventHandler(this.OnCancelClick);
			// 
			// UpgradeDialog
			// 
			this.AcceptButton = this.upgradeButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.ClientSize = new System.Drawing.Size(386, 256);
			this.ControlBox = false;
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.Picture);
			this.Controls.Add(this.separatorBox);
			this.Controls.Add(this.upgradeButton);
			this.Controls.Add(this.messageLabel);
			this.Controls.Add(this.featureLabel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = StringTable.Get(17948);
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = StringTable.Get(17967);
			this.TopMost = true;
			this.ResumeLayout(false);
		}
		#endregion

		private void OnUpgradeClick(object sender, EventArgs e)
		{
			// Any failure while building or opening the link is discarded, so the host is still
			// restored and the dialog still closes.
			try
			{			
				int productCode = UpgradePrompt.ProductCode;
				string productName = AppInfo.ProductName;

				// The table entry is a format string that takes the product name as argument 0 and
				// the code as argument 1.
				string url = String.Format(StringTable.Get(6376),productName,productCode);
								
				LinkOpener.OpenLink(this,url);
			}
			catch
			{}

			if( host != null )
			{
				// Only the upgrade path sends the host to the back before restoring it.
				host.SendToBack();
				host.RestoreAfterDialog();
			}
			Close();
		}

		private void OnCancelClick(object sender, EventArgs e)
		{
			if( host != null )
			{
				host.RestoreAfterDialog();
			}

			Close();
		}
	}
	
	public class UpgradePrompt
	{
		/// <summary>
		/// ProductCode stays 0 until an instance is built or the setter runs, and each new instance
		/// overwrites any code set earlier.
		/// </summary>
		public UpgradePrompt()
		{
			productCode = AppInfo.ProductCode;
		}

		static private int productCode = 0;

		static public int ProductCode
		{
			get
			{
				return productCode;
			}
			set
			{
				productCode = value;
			}
		}

		static public void Show(string featureName)
		{
			try
			{
				UpgradeDialog dlg = new UpgradeDialog();
				dlg.FeatureName = featureName;
				// Host is never assigned here, so neither button restores a window, and any
				// exception is ignored.
				dlg.ShowDialog();
			}
			catch
			{
			}
		}
	}

	/// <summary>
	/// Size and Location start empty, and the name is fixed at construction.
	/// </summary>
	public abstract class SkinElement
	{
		public SkinElement(string name)
		{
			elementSize = Size.Empty;
			elementLocation = Point.Empty;
			elementName = name;
		}
		public Size Size
		{
			get
			{
				return elementSize;
			}
			set
			{
				elementSize = value;
			}
		}

		public Point Location
		{
			get
			{
				return elementLocation;
			}
			set
			{
				elementLocation = value;
			}
		}

		public string Name
		{
			get
			{
				return elementName;
			}
		}

		public abstract void Draw(Graphics graphics, Rectangle bounds, Rectangle clip);
		
		protected Size elementSize;
		protected Point elementLocation;
		protected string elementName;			
	}
}
