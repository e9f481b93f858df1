/*
 * An options page that lists the skins known to SkinLibrary in a drop-down and shows the chosen
 * skin's description, author, date, version and a scaled preview. Load fills the list and
 * preselects the stored skin. A committed user pick refreshes the same detail fields through the
 * library. Check writes the selected key to AppPrefs and flags the owning OptionsDialog.
 * CreateThumbnail builds the previews, and the picture box owns the current one, disposing it
 * before each replacement.
 */
namespace A
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Skin selection page. Browsing the list changes nothing stored; the chosen key is written
    /// back only in Check.
    /// </summary>
    public class SkinControl : UserControl, IOptionsPage
    {
        private const int DefaultSpacing = 5;
        private OptionsDialog owner;
        private Label titleLabel;
        private GroupBox groupBox;
        private PictureBox skinPictureBox;
        private ComboBox skinComboBox;
        private Label descriptionLabel;
        private TextBox descriptionTextBox;
        private TextBox authorTextBox;
        private Label authorLabel;
        private Label dateLabel;
        private TextBox dateTextBox;
        private Label versionLabel;
        private TextBox versionTextBox;
        private System.ComponentModel.Container components;

        public SkinControl()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// This must be set before Check runs whenever the chosen skin can differ from a stored
        /// one, since Check writes SkinChanged through it.
        /// </summary>
        public OptionsDialog Owner
        {
            get
            {
                return this.owner;
            }
            set
            {
                this.owner = value;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.titleLabel = new System.Windows.Forms.Label();
            this.groupBox = new System.Windows.Forms.GroupBox();
            this.versionTextBox = new System.Windows.Forms.TextBox();
            this.versionLabel = new System.Windows.Forms.Label();
            this.dateTextBox = new System.Windows.Forms.TextBox();
            this.dateLabel = new System.Windows.Forms.Label();
            this.authorLabel = new System.Windows.Forms.Label();
            this.authorTextBox = new System.Windows.Forms.TextBox();
            this.descriptionTextBox = new System.Windows.Forms.TextBox();
            this.descriptionLabel = new System.Windows.Forms.Label();
            this.skinComboBox = new System.Windows.Forms.ComboBox();
            this.skinPictureBox = new System.Windows.Forms.PictureBox();
            this.groupBox.SuspendLayout();
            base.SuspendLayout();
            this.titleLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.titleLabel.BackColor = Color.Black;
            this.titleLabel.Font = new System.Drawing.Font(StringTable.Get(0x5c), 14f, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.titleLabel.ForeColor = Color.White;
            this.titleLabel.Location = new Point(8, 0x10);
            this.titleLabel.Name = StringTable.Get(0x6733);
            this.titleLabel.Size = new Size(0x160, 40);
            this.titleLabel.TabIndex = 5;
            this.titleLabel.Text = StringTable.Get(0x26ad);
            this.titleLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.groupBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.groupBox.Controls.Add(this.versionTextBox);
            this.groupBox.Controls.Add(this.versionLabel);
            this.groupBox.Controls.Add(this.dateTextBox);
            this.groupBox.Controls.Add(this.dateLabel);
            this.groupBox.Controls.Add(this.authorLabel);
            this.groupBox.Controls.Add(this.authorTextBox);
            this.groupBox.Controls.Add(this.descriptionTextBox);
            this.groupBox.Controls.Add(this.descriptionLabel);
            this.groupBox.Controls.Add(this.skinComboBox);
            this.groupBox.Controls.Add(this.skinPictureBox);
            this.groupBox.Controls.Add(this.titleLabel);
            this.groupBox.FlatStyle = FlatStyle.System;
            this.groupBox.Location = new Point(8, 0);
            this.groupBox.Name = StringTable.Get(0x6748);
            this.groupBox.Size = new Size(0x170, 0x130);
            this.groupBox.TabIndex = 6;
            this.groupBox.TabStop = false;
            this.versionTextBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.versionTextBox.Location = new Point(0xc0, 0x108);
            this.versionTextBox.Name = StringTable.Get(0x675b);
            this.versionTextBox.ReadOnly = true;
            this.versionTextBox.Size = new Size(160, 0x14);
            this.versionTextBox.TabIndex = 15;
            this.versionTextBox.Text = "";
            this.versionLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.versionLabel.Location = new Point(0xc0, 240);
            this.versionLabel.Name = StringTable.Get(0x6770);
            this.versionLabel.Size = new Size(0x30, 0x17);
            this.versionLabel.TabIndex = 14;
            this.versionLabel.Text = StringTable.Get(0x6789);
            this.versionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.dateTextBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.dateTextBox.Location = new Point(0xc0, 0xd8);
            this.dateTextBox.Name = StringTable.Get(0x679a);
            this.dateTextBox.ReadOnly = true;
            this.dateTextBox.Size = new Size(160, 0x14);
            this.dateTextBox.TabIndex = 13;
            this.dateTextBox.Text = "";
            this.dateLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.dateLabel.Location = new Point(0xc0, 0xc0);
            this.dateLabel.Name = StringTable.Get(0x67ab);
            this.dateLabel.Size = new Size(40, 0x17);
            this.dateLabel.TabIndex = 12;
            this.dateLabel.Text = StringTable.Get(0x67be);
            this.dateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.authorLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.authorLabel.Location = new Point(0xc0, 0x90);
            this.authorLabel.Name = StringTable.Get(0x67c9);
            this.authorLabel.Size = new Size(0x30, 0x17);
            this.authorLabel.TabIndex = 11;
            this.authorLabel.Text = StringTable.Get(0x67e0);
            this.authorLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.authorTextBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.authorTextBox.Location = new Point(0xc0, 0xa8);
            this.authorTextBox.Name = StringTable.Get(0x67ef);
            this.authorTextBox.ReadOnly = true;
            this.authorTextBox.Size = new Size(160, 0x14);
            this.authorTextBox.TabIndex = 10;
            this.authorTextBox.Text = "";
            this.descriptionTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.descriptionTextBox.Location = new Point(0xc0, 0x60);
            this.descriptionTextBox.Multiline = true;
            this.descriptionTextBox.Name = StringTable.Get(0x6804);
            this.descriptionTextBox.ReadOnly = true;
            this.descriptionTextBox.Size = new Size(160, 0x30);
            this.descriptionTextBox.TabIndex = 9;
            this.descriptionTextBox.Text = "";
            this.descriptionLabel.Location = new Point(0xc0, 0x48);
            this.descriptionLabel.Name = StringTable.Get(0x6823);
            this.descriptionLabel.Size = new Size(0x40, 0x17);
            this.descriptionLabel.TabIndex = 8;
            this.descriptionLabel.Text = StringTable.Get(0x6844);
            this.descriptionLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.skinComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.skinComboBox.Location = new Point(8, 0x48);
            this.skinComboBox.Name = StringTable.Get(0x685d);
            this.skinComboBox.Size = new Size(0xb0, 0x15);
            this.skinComboBox.TabIndex = 7;
            this.skinComboBox.SelectedIndexChanged += new EventHandler(this.skinComboBox_SelectedIndexChanged);
            this.skinComboBox.SelectionChangeCommitted += new EventHandler(this.skinComboBox_SelectionChangeCommitted);
            this.skinPictureBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.skinPictureBox.BackColor = Color.White;
            this.skinPictureBox.BorderStyle = BorderStyle.FixedSingle;
            this.skinPictureBox.Location = new Point(8, 0x60);
            this.skinPictureBox.Name = StringTable.Get(0x6878);
            this.skinPictureBox.Size = new Size(0xb0, 0xc0);
            this.skinPictureBox.SizeMode = PictureBoxSizeMode.CenterImage;
            this.skinPictureBox.TabIndex = 6;
            this.skinPictureBox.TabStop = false;
            this.BackColor = SystemColors.Control;
            this.Controls.Add(this.groupBox);
            this.Name = StringTable.Get(0x688f);
            this.Size = new Size(0x188, 310);
            this.Load += new EventHandler(this.SkinControl_Load);
            this.HelpRequested += new HelpEventHandler(this.SkinControl_HelpRequested);
            this.groupBox.ResumeLayout(false);
            base.ResumeLayout(false);
        }

        private void SkinControl_Load(object sender, EventArgs e)
        {
            // Skipping this in the designer keeps SkinLibrary and AppPrefs from being touched at
            // design time.
            if (!base.DesignMode)
            {
                foreach (string key in SkinLibrary.Instance.Skins)
                {
                    SkinItem item = new SkinItem(key);
                    this.skinComboBox.Items.Add(item);
                    // When several keys equal the stored name, the last one stays selected.
                    if (AppPrefs.Instance.SkinName == key)
                    {
                        this.skinComboBox.SelectedItem = item;
                    }
                }
                // With no keys the details stay blank. If no key matched, the first entry is taken
                // so the details always describe a listed skin.
                if (this.skinComboBox.Items.Count > 0)
                {
                    if (this.skinComboBox.SelectedIndex < 0)
                    {
                        this.skinComboBox.SelectedIndex = 0;
                    }
                    // Setting SelectedItem or SelectedIndex in code does not raise
                    // SelectionChangeCommitted, so the details for the initial pick are filled
                    // here rather than by that handler.
                    string skinKey = (this.skinComboBox.SelectedItem as SkinItem).Key;
                    this.descriptionTextBox.Text = SkinLibrary.Instance.GetDescription(skinKey);
                    this.authorTextBox.Text = SkinLibrary.Instance.GetAuthor(skinKey);
                    this.dateTextBox.Text = SkinLibrary.Instance.GetDate(skinKey).ToShortDateString();
                    Image image = this.CreateThumbnail(SkinLibrary.Instance.GetPicture(skinKey));
                    // The old preview is disposed before the new one is set, which releases its
                    // image resources. Unlike the commit handler, this path also assigns a null
                    // thumbnail.
                    if (this.skinPictureBox.Image != null)
                    {
                        this.skinPictureBox.Image.Dispose();
                        this.skinPictureBox.Image = null;
                    }
                    this.skinPictureBox.Image = image;
                    this.versionTextBox.Text = SkinLibrary.Instance.GetVersion(skinKey);
                }
            }
        }

        private void skinComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        private void skinComboBox_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // The list is a DropDownList filled only with SkinItem objects, so the cast yields the
            // key of a listed skin.
            string skinKey = (this.skinComboBox.SelectedItem as SkinItem).Key;
            this.descriptionTextBox.Text = SkinLibrary.Instance.GetDescription(skinKey);
            this.authorTextBox.Text = SkinLibrary.Instance.GetAuthor(skinKey);
            this.dateTextBox.Text = SkinLibrary.Instance.GetDate(skinKey).ToShortDateString();
            Image image = this.CreateThumbnail(SkinLibrary.Instance.GetPicture(skinKey));
            if (this.skinPictureBox.Image != null)
            {
                this.skinPictureBox.Image.Dispose();
                this.skinPictureBox.Image = null;
            }
            // A skin with no picture leaves the box empty.
            if (image != null)
            {
                this.skinPictureBox.Image = image;
            }
            this.versionTextBox.Text = SkinLibrary.Instance.GetVersion(skinKey);
        }

        private Image CreateThumbnail(Image source)
        {
            Image thumbnailImage = null;
            if (source != null)
            {
                // Scaling keeps the aspect ratio and never enlarges, and a null source gives null.
                // Height is capped first, then width, and each cap derives the other side. Take
                // the design box of 176 by 192, which gives limits of 166 by 182, and a 400 by 300
                // source. Capping height at 182 gives width 242. That exceeds 166, so width
                // becomes 166 and height becomes 124.
                int width = source.Width;
                int height = source.Height;
                int maxWidth = this.skinPictureBox.Width - 10;
                int maxHeight = this.skinPictureBox.Height - 10;
                float aspectRatio = (float) source.Width / source.Height;
                if (height > maxHeight)
                {
                    height = maxHeight;
                    width = (int) (height * aspectRatio);
                }
                if (width > maxWidth)
                {
                    width = maxWidth;
                    height = (int) (width / aspectRatio);
                }
                thumbnailImage = source.GetThumbnailImage(width, height, null, IntPtr.Zero);
            }
            return thumbnailImage;
        }

        /// <summary>
        /// The owner's flag is raised only when a non-empty earlier key differs, so a first choice
        /// or the same skin does not raise it. The comparison must run before the overwrite. With
        /// no skin listed nothing is chosen, so nothing changes.
        /// </summary>
        public bool Check()
        {
            SkinItem selected = this.skinComboBox.SelectedItem as SkinItem;
            if (selected == null)
            {
                return true;
            }
            if ((AppPrefs.Instance.SkinName != string.Empty) && (AppPrefs.Instance.SkinName != selected.Key))
            {
                this.Owner.SkinChanged = true;
            }
            AppPrefs.Instance.SkinName = selected.Key;
            return true;
        }

        /// <summary>
        /// As in EngineControl, the formatted string is opened with LinkOpener, any failure shows a
        /// message box, and the event is marked handled.
        /// </summary>
        private void SkinControl_HelpRequested(object sender, HelpEventArgs e)
        {
            try
            {
                int helpId = UpgradePrompt.ProductCode;
                string helpBase = AppInfo.ProductName;
                string text = string.Format(StringTable.Get(0x68b0), helpBase, helpId);
                LinkOpener.OpenLink(this, text);
            }
            catch
            {
                System.Windows.Forms.MessageBox.Show(this, StringTable.Get(0x27b2), StringTable.Get(0x2817));
            }
            e.Handled = true;
        }

        /// <summary>
        /// A combo box entry that pairs a skin key with its display name, fetched once from
        /// SkinLibrary at construction.
        /// </summary>
        public class SkinItem
        {
            private string key;
            private string displayName;

            public SkinItem(string key)
            {
                this.key = key;
                this.displayName = A.SkinLibrary.Instance.GetDisplayName(this.key);
            }

            public string Key
            {
                get
                {
                    return this.key;
                }
            }

            /// <summary>
            /// The combo box shows each item's ToString result, so the list displays the display
            /// name while Key drives every lookup.
            /// </summary>
            public override string ToString()
            {
                return this.displayName;
            }
        }
    }
}
