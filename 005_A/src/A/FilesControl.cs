/*
 * Lets the user pick a folder and stores it in AppPrefs.Instance.TempDir. Load fills the text box
 * from the stored preference, the browse button can replace that text, and Check reads the text
 * box and writes the preference back. The text box is the only state shared between these steps.
 * Nothing is saved until Check runs, and it saves only when the text names an existing directory.
 */
#region Using directives

using System;
using System.Drawing;
using System.Drawing.Text;
using System.IO;
using System.Windows.Forms;
using System.ComponentModel;

#endregion

namespace A
{
	// *********************************************************************
	/// <summary>
	/// Settings page for choosing the files folder.
	/// </summary>
	public class FilesControl :
		System.Windows.Forms.UserControl,
		IOptionsPage
	{
		// -----------------------------------------------------------------
		private System.Windows.Forms.GroupBox gbInputs;
		private System.Windows.Forms.Label lbEntryTitle;
		private System.Windows.Forms.Label lbEntryFolder;
		private System.Windows.Forms.TextBox tbFolder;
		private System.Windows.Forms.Button btnBrowse;

		private FolderBrowserDialog folderBrowserDialog;

		// -----------------------------------------------------------------
		private System.ComponentModel.Container components;

		// -----------------------------------------------------------------
		public FilesControl()
		{
			// This call is required by the Windows.Forms Designer.
			this.InitializeComponent();
		}

		// ---------------------------------------------------------------------
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		// -----------------------------------------------------------------
		#region Windows Form Designer generated code

		// -----------------------------------------------------------------
		private void InitializeComponent()
		{
			this.gbInputs = new System.Windows.Forms.GroupBox();
			this.btnBrowse = new System.Windows.Forms.Button();
			this.tbFolder = new System.Windows.Forms.TextBox();
			this.lbEntryFolder = new System.Windows.Forms.Label();
			this.lbEntryTitle = new System.Windows.Forms.Label();
			this.folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
			this.gbInputs.SuspendLayout();
			this.SuspendLayout();
			// 
			// gbInputs
			// 
			this.gbInputs.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right;
			this.gbInputs.Controls.Add(this.btnBrowse);
			this.gbInputs.Controls.Add(this.tbFolder);
			this.gbInputs.Controls.Add(this.lbEntryFolder);
			this.gbInputs.Controls.Add(this.lbEntryTitle);
			this.gbInputs.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.gbInputs.Location = new System.Drawing.Point(8, 0);
			this.gbInputs.Name = StringTable.Get(24349);
			this.gbInputs.Size = new System.Drawing.Size(368, 304);
			this.gbInputs.TabIndex = 8;
			this.gbInputs.TabStop = false;
			// 
			// btnBrowse
			// 
			this.btnBrowse.FlatStyle = System.Windows.Forms.FlatStyle.System;
			this.btnBrowse.Location = new System.Drawing.Point(320, 72);
			this.btnBrowse.Name = StringTable.Get(24372);
			this.btnBrowse.Size = new System.Drawing.Size(24, 23);
			this.btnBrowse.TabIndex = 9;
			this.btnBrowse.Text = StringTable.Get(3164);
			this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
			// 
			// tbFolder
			// 
			this.tbFolder.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right;
			this.tbFolder.Location = new System.Drawing.Point(80, 74);
			this.tbFolder.Name = StringTable.Get(24399);
			this.tbFolder.Size = new System.Drawing.Size(232, 20);
			this.tbFolder.TabIndex = 8;
			this.tbFolder.Text = "";
			// 
			// lbEntryFolder
			// 
			this.lbEntryFolder.Location = new System.Drawing.Point(8, 72);
			this.lbEntryFolder.Name = StringTable.Get(24426);
			this.lbEntryFolder.Size = new System.Drawing.Size(72, 23);
			this.lbEntryFolder.TabIndex = 7;
			this.lbEntryFolder.Text = StringTable.Get(24447);
			this.lbEntryFolder.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// lbEntryTitle
			// 
			this.lbEntryTitle.Anchor = (System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right;
			this.lbEntryTitle.BackColor = System.Drawing.Color.Black;
			this.lbEntryTitle.Font = new System.Drawing.Font(StringTable.Get(92), 14F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, 0);
			this.lbEntryTitle.ForeColor = System.Drawing.Color.White;
			this.lbEntryTitle.Location = new System.Drawing.Point(8, 16);
			this.lbEntryTitle.Name = StringTable.Get(24472);
			this.lbEntryTitle.Size = new System.Drawing.Size(352, 40);
			this.lbEntryTitle.TabIndex = 6;
			this.lbEntryTitle.Text = StringTable.Get(24495);
			this.lbEntryTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// FilesControl
			// 
			this.Controls.Add(this.gbInputs);
			this.Name = StringTable.Get(24510);
			this.Size = new System.Drawing.Size(392, 310);
			this.Load += new System.EventHandler(this.FilesControl_Load);

			this.gbInputs.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		// -----------------------------------------------------------------
		public Boolean Check()
		{
			Boolean isValid = false;

			// Directory.Exists returns false for an empty string, a malformed path or a path that
			// names a file. In each of those cases the stored preference is left unchanged and the
			// page reports invalid input.
			if (Directory.Exists(this.tbFolder.Text))
			{
				// valid
				AppPrefs.Instance.TempDir = this.tbFolder.Text;
				isValid = true;
			}

			return (isValid);
		}

		// -----------------------------------------------------------------
		private void FilesControl_Load(System.Object sender, System.EventArgs e)
		{
			// A stored folder that no longer exists is shown as the temp folder. That fallback is
			// only displayed until Check accepts it.
			String folder = AppPrefs.Instance.TempDir;

			// Directory.Exists is also false for a null or empty value, so an unset preference
			// takes the same fallback.
			if (!Directory.Exists(folder))
				folder = Path.GetTempPath();

			this.tbFolder.Text = folder;
		}

		// -----------------------------------------------------------------
		private void btnBrowse_Click(System.Object sender, System.EventArgs e)
		{
			// Cancelling the dialog leaves whatever is already typed in the box.
			if (DialogResult.OK == this.folderBrowserDialog.ShowDialog())
			{
				this.tbFolder.Text = this.folderBrowserDialog.SelectedPath;
			}
		}

	} // class FilesControl
}
