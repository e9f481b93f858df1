namespace A
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Voice selection page. Browsing the list changes nothing stored; the chosen key is written
    /// back only in MX.
    /// </summary>
    public class HN : UserControl, EB
    {
        private const int DefaultSpacing = 5;
        private MH owner;
        private Label titleLabel;
        private GroupBox groupBox;
        private PictureBox voicePictureBox;
        private ComboBox voiceComboBox;
        private Label descriptionLabel;
        private TextBox descriptionTextBox;
        private TextBox authorTextBox;
        private Label authorLabel;
        private Label dateLabel;
        private TextBox dateTextBox;
        private Label versionLabel;
        private TextBox versionTextBox;
        private System.ComponentModel.Container components;

        public HN()
        {
            this.InitializeComponent();
        }

        public MH x_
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
            this.voiceComboBox = new System.Windows.Forms.ComboBox();
            this.voicePictureBox = new System.Windows.Forms.PictureBox();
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
            this.groupBox.Controls.Add(this.voiceComboBox);
            this.groupBox.Controls.Add(this.voicePictureBox);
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
            this.voiceComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.voiceComboBox.Location = new Point(8, 0x48);
            this.voiceComboBox.Name = StringTable.Get(0x685d);
            this.voiceComboBox.Size = new Size(0xb0, 0x15);
            this.voiceComboBox.TabIndex = 7;
            this.voiceComboBox.SelectedIndexChanged += new EventHandler(this.voiceComboBox_SelectedIndexChanged);
            this.voiceComboBox.SelectionChangeCommitted += new EventHandler(this.voiceComboBox_SelectionChangeCommitted);
            this.voicePictureBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left;
            this.voicePictureBox.BackColor = Color.White;
            this.voicePictureBox.BorderStyle = BorderStyle.FixedSingle;
            this.voicePictureBox.Location = new Point(8, 0x60);
            this.voicePictureBox.Name = StringTable.Get(0x6878);
            this.voicePictureBox.Size = new Size(0xb0, 0xc0);
            this.voicePictureBox.SizeMode = PictureBoxSizeMode.CenterImage;
            this.voicePictureBox.TabIndex = 6;
            this.voicePictureBox.TabStop = false;
            this.BackColor = SystemColors.Control;
            this.Controls.Add(this.groupBox);
            this.Name = StringTable.Get(0x688f);
            this.Size = new Size(0x188, 310);
            this.Load += new EventHandler(this.HN_Load);
            this.HelpRequested += new HelpEventHandler(this.HN_HelpRequested);
            this.groupBox.ResumeLayout(false);
            base.ResumeLayout(false);
        }

        private void HN_Load(object sender, EventArgs e)
        {
            if (!base.DesignMode)
            {
                // A stored key that matches is preselected. With duplicate keys, the last match
                // wins.
                foreach (string str in UH.Instance.Skins)
                {
                    BN item = new BN(str);
                    int index = this.voiceComboBox.Items.Add(item);
                    if (AppPrefs.Instance.SkinName == str)
                    {
                        this.voiceComboBox.SelectedItem = item;
                    }
                }
                // With no keys the details stay blank. If no key matched, the first entry is taken
                // so the details always describe a listed voice.
                if (this.voiceComboBox.Items.Count > 0)
                {
                    if (this.voiceComboBox.SelectedIndex < 0)
                    {
                        this.voiceComboBox.SelectedIndex = 0;
                    }
                    string voiceKey = (this.voiceComboBox.SelectedItem as BN).MX;
                    this.descriptionTextBox.Text = UH.Instance.XX(voiceKey);
                    this.authorTextBox.Text = UH.Instance.LX(voiceKey);
                    this.dateTextBox.Text = UH.Instance.abr(voiceKey).ToShortDateString();
                    Image image = this.CreateThumbnail(UH.Instance.abq(voiceKey));
                    // The old image is disposed before being replaced, so repeated loads do not
                    // keep old bitmaps alive.
                    if (this.voicePictureBox.Image != null)
                    {
                        this.voicePictureBox.Image.Dispose();
                        this.voicePictureBox.Image = null;
                    }
                    this.voicePictureBox.Image = image;
                    this.versionTextBox.Text = UH.Instance.TX(voiceKey);
                }
            }
        }

        private void voiceComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
        }

        private void voiceComboBox_SelectionChangeCommitted(object sender, EventArgs e)
        {
            string voiceKey = (this.voiceComboBox.SelectedItem as BN).MX;
            this.descriptionTextBox.Text = UH.Instance.XX(voiceKey);
            this.authorTextBox.Text = UH.Instance.LX(voiceKey);
            this.dateTextBox.Text = UH.Instance.abr(voiceKey).ToShortDateString();
            Image image = this.CreateThumbnail(UH.Instance.abq(voiceKey));
            if (this.voicePictureBox.Image != null)
            {
                this.voicePictureBox.Image.Dispose();
                this.voicePictureBox.Image = null;
            }
            // A voice with no picture leaves the box empty.
            if (image != null)
            {
                this.voicePictureBox.Image = image;
            }
            this.versionTextBox.Text = UH.Instance.TX(voiceKey);
        }

        /// <summary>
        /// Shrinks to fit the box less 5 pixels per side, keeping the aspect ratio. Smaller images
        /// are not enlarged, and null gives null. Example: a 176x192 box allows 166x182, so 400x300
        /// becomes 242x182, then 166x124.
        /// </summary>
        private Image CreateThumbnail(Image source)
        {
            Image thumbnailImage = null;
            if (source != null)
            {
                int width = source.Width;
                int height = source.Height;
                // Read at call time because the box is anchored top and bottom and grows with the
                // page.
                int maxWidth = this.voicePictureBox.Width - 10;
                int maxHeight = this.voicePictureBox.Height - 10;
                float aspectRatio = ((float) source.Width) / ((float) source.Height);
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
        /// or the same voice does not raise it. The comparison must run before the overwrite. With
        /// no voice listed nothing is chosen, so nothing changes.
        /// </summary>
        public bool MX()
        {
            BN bn = this.voiceComboBox.SelectedItem as BN;
            if (bn == null)
            {
                return true;
            }
            if ((AppPrefs.Instance.SkinName != string.Empty) && (AppPrefs.Instance.SkinName != bn.MX))
            {
                this.x_.MX = true;
            }
            AppPrefs.Instance.SkinName = bn.MX;
            return true;
        }

        private void HN_HelpRequested(object sender, HelpEventArgs e)
        {
            try
            {
                int helpId = UpgradePrompt.ProductCode;
                string helpBase = AT.bf;
                string text = string.Format(StringTable.Get(0x68b0), helpBase, helpId);
                FB.MX(this, text);
            }
            catch
            {
                DialogResult result = System.Windows.Forms.MessageBox.Show(this, StringTable.Get(0x27b2), StringTable.Get(0x2817));
            }
            // Handled on both paths so the request does not reach parent controls.
            e.Handled = true;
        }

        public class BN
        {
            private string key;
            private string displayName;

            /// <summary>
            /// The display name is looked up once here; ToString makes the combo box show it.
            /// </summary>
            public BN(string key)
            {
                this.key = key;
                this.displayName = A.UH.Instance.MX(this.key);
            }

            public string MX
            {
                get
                {
                    return this.key;
                }
            }

            public override string ToString()
            {
                return this.displayName;
            }
        }
    }
}
