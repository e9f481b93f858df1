/*
 * Shows one settings page at a time beside a list of the page names, and the list's selection
 * decides which page is visible. On load every page is selected once, last to first, so the first
 * page is the one left showing. OK asks each page in turn to check its values. On the first
 * refusal it shows that page and keeps the dialog open. Otherwise it applies the run-at-start
 * choice as a shortcut in the Startup folder and saves the preferences.
 */
using System;
using System.IO;
using System.Windows.Forms;
using IWshRuntimeLibrary;

namespace A
{
	/// <summary>
	/// The options dialog: a list of the six settings pages and the chosen page beside it. OK
	/// closes it only when every page accepts its values; then the preferences are saved.
	/// </summary>
	public class OptionsDialog : Form
	{
		private ListBox pageList;
		private Panel pagePanel;
		private Button okButton;
		private Button cancelButton;
		private UserControl[] pages;
		private bool skinChanged;
		private bool runAtStart;

		public OptionsDialog(MorphEngine engine)
		{
			InitializeComponent();
			// Keeps the stored value, so OK can tell whether the output page changed it.
			runAtStart = AppPrefs.Instance.LoadOnStartup;
			SkinControl skins = new SkinControl();
			skins.Owner = this;
			EngineControl quality = new EngineControl();
			quality.Engine = engine;
			OutputControl output = new OutputControl();
			output.Owner = this;
			SecondaryOptions devices = new SecondaryOptions();
			devices.Target = engine;
			// The array order is the list order, and OK checks the pages in this order. Each page
			// must implement IOptionsPage, or the cast there throws.
			pages = new UserControl[] { skins, new EmptyControl(), quality, new FilesControl(), output, devices };
			foreach (UserControl page in pages)
			{
				page.Visible = false;
				pagePanel.Controls.Add(page);
				pageList.Items.Add(page.Name);
			}
			HelpForwarder.Attach(this);
		}

		/// <summary>
		/// Raised by the skin page when another skin was chosen.
		/// </summary>
		public bool SkinChanged
		{
			get { return skinChanged; }
			set { skinChanged = value; }
		}

		/// <summary>
		/// Whether the program runs at start, as the output page sets it.
		/// </summary>
		public bool RunAtStart
		{
			get { return runAtStart; }
			set { runAtStart = value; }
		}

		private void InitializeComponent()
		{
			this.pageList = new ListBox();
			this.pagePanel = new Panel();
			this.okButton = new Button();
			this.cancelButton = new Button();
			this.SuspendLayout();
			this.pageList.Location = new System.Drawing.Point(8, 8);
			this.pageList.Size = new System.Drawing.Size(136, 310);
			this.pageList.SelectedIndexChanged += new EventHandler(this.pageList_SelectedIndexChanged);
			this.pagePanel.Location = new System.Drawing.Point(152, 8);
			this.pagePanel.Size = new System.Drawing.Size(392, 310);
			this.okButton.Location = new System.Drawing.Point(384, 326);
			this.okButton.Size = new System.Drawing.Size(75, 23);
			this.okButton.Text = "OK";
			this.okButton.Click += new EventHandler(this.okButton_Click);
			this.cancelButton.DialogResult = DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(469, 326);
			this.cancelButton.Size = new System.Drawing.Size(75, 23);
			this.cancelButton.Text = "Cancel";
			this.AcceptButton = this.okButton;
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(552, 357);
			this.Controls.Add(this.pageList);
			this.Controls.Add(this.pagePanel);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.cancelButton);
			this.FormBorderStyle = FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.ShowInTaskbar = false;
			this.StartPosition = FormStartPosition.CenterScreen;
			this.Load += new EventHandler(this.OptionsDialog_Load);
			this.ResumeLayout(false);
		}

		private void OptionsDialog_Load(object sender, EventArgs e)
		{
			// Each page reads its values when it is first shown, so every page is shown once.
			for (int i = pages.Length - 1; i >= 0; i--)
				pageList.SelectedIndex = i;
		}

		private void pageList_SelectedIndexChanged(object sender, EventArgs e)
		{
			for (int i = 0; i < pages.Length; i++)
				pages[i].Visible = i == pageList.SelectedIndex;
		}

		private void okButton_Click(object sender, EventArgs e)
		{
			for (int i = 0; i < pages.Length; i++)
			{
				if (!((IOptionsPage)pages[i]).Check())
				{
					pageList.SelectedIndex = i;
					return;
				}
			}
			// The shortcut is created or deleted only when the choice differs from the stored one.
			if (runAtStart != AppPrefs.Instance.LoadOnStartup)
			{
				AppPrefs.Instance.LoadOnStartup = runAtStart;
				string link = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Startup), StringTable.Get(10310));
				if (runAtStart)
				{
					IWshShortcut shortcut = (IWshShortcut)new WshShell().CreateShortcut(link);
					shortcut.TargetPath = Application.ExecutablePath;
					// ",0" selects the first icon in the executable.
					shortcut.IconLocation = Application.ExecutablePath + ",0";
					shortcut.Save();
				}
				else if (System.IO.File.Exists(link))
				{
					System.IO.File.Delete(link);
				}
			}
			AppPrefs.Instance.Save();
			DialogResult = DialogResult.OK;
			Close();
		}
	}
}
