/*
 * Shows a fixed-size modal about box, centered on its parent and closed by OK. The constructor
 * runs the designer layout, then overwrites the version, info caption and info text with runtime
 * values. Double-clicking the version shows the full version. The links open a formatted web
 * address or a mail to the contact label's own text, and the system info button opens
 * SystemInfoDialog.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using SBControls;
using MorphSkinTypes;
using MorphGlue;
namespace A {
    public class AboutDialog : System.Windows.Forms.Form {
        private System.Windows.Forms.PictureBox logoPictureBox;
        private System.Windows.Forms.GroupBox separatorGroupBox;
        private System.Windows.Forms.Label versionLabel;
        private System.Windows.Forms.Label descriptionLabel;
        private System.Windows.Forms.Label infoCaptionLabel;
        private System.Windows.Forms.TextBox infoTextBox;
        private System.Windows.Forms.Button okButton;
        private System.Windows.Forms.Button sysInfoButton;
        private System.Windows.Forms.Label copyrightLabel;
        private System.Windows.Forms.LinkLabel webLinkLabel;
        private System.Windows.Forms.Label noticeLabel;
        private System.Windows.Forms.Label webCaptionLabel;
        private System.Windows.Forms.Label contactCaptionLabel;
        private System.Windows.Forms.LinkLabel contactLinkLabel;
        private System.ComponentModel.Container components;
        /// <summary>
        /// Field initializers run before the constructor body, so this base address is set before
        /// any link click can use it.
        /// </summary>
        private string webAddressBase = StringTable.Get(1119);
        public AboutDialog() {
            InitializeComponent();
            string[] versionParts = System.Windows.Forms.Application.ProductVersion.Split(new char[] { '.' });
            versionLabel.Text = System.Windows.Forms.Application.ProductName + StringTable.Get(1116) +
                versionParts[0] + StringTable.Get(1174) + versionParts[1] + StringTable.Get(1174) + versionParts[2];
            infoCaptionLabel.Text = StringTable.Get(1177);
            infoTextBox.Text = StringTable.Get(1220);
        }
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #region Windows Form Designer generated code
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources
                = new System.ComponentModel.ComponentResourceManager(typeof(AboutDialog));
            this.logoPictureBox = new System.Windows.Forms.PictureBox();
            this.separatorGroupBox = new System.Windows.Forms.GroupBox();
            this.versionLabel = new System.Windows.Forms.Label();
            this.descriptionLabel = new System.Windows.Forms.Label();
            this.infoCaptionLabel = new System.Windows.Forms.Label();
            this.infoTextBox = new System.Windows.Forms.TextBox();
            this.okButton = new System.Windows.Forms.Button();
            this.sysInfoButton = new System.Windows.Forms.Button();
            this.copyrightLabel = new System.Windows.Forms.Label();
            this.webLinkLabel = new System.Windows.Forms.LinkLabel();
            this.noticeLabel = new System.Windows.Forms.Label();
            this.webCaptionLabel = new System.Windows.Forms.Label();
            this.contactCaptionLabel = new System.Windows.Forms.Label();
            this.contactLinkLabel = new System.Windows.Forms.LinkLabel();
            ((System.ComponentModel.ISupportInitialize)(this.logoPictureBox)).BeginInit();
            this.SuspendLayout();
            this.logoPictureBox.BackColor = System.Drawing.Color.Black;
            this.logoPictureBox.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.logoPictureBox.Image = ((System.Drawing.Image)
                (resources.GetObject(StringTable.Get(1))));
            this.logoPictureBox.Location = new System.Drawing.Point(8, 11);
            this.logoPictureBox.Name = StringTable.Get(38);
            this.logoPictureBox.Size = new System.Drawing.Size(152, 237);
            this.logoPictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.logoPictureBox.TabIndex = 0;
            this.logoPictureBox.TabStop = false;
            this.separatorGroupBox.Location = new System.Drawing.Point(8, 248);
            this.separatorGroupBox.Name = StringTable.Get(63);
            this.separatorGroupBox.Size = new System.Drawing.Size(384, 8);
            this.separatorGroupBox.TabIndex = 1;
            this.separatorGroupBox.TabStop = false;
            this.versionLabel.AutoSize = true;
            this.versionLabel.Font = new System.Drawing.Font(StringTable.Get(92), 8.25F,
                System.Drawing.FontStyle.Regular,
                System.Drawing.GraphicsUnit.Point, ((System.Byte) (0)));
            this.versionLabel.Location = new System.Drawing.Point(176, 11);
            this.versionLabel.Name = StringTable.Get(133);
            this.versionLabel.Size = new System.Drawing.Size(91, 13);
            this.versionLabel.TabIndex = 2;
            this.versionLabel.Text = StringTable.Get(166);
            this.versionLabel.DoubleClick += new System.EventHandler(this.OnVersionDoubleClick);
            this.descriptionLabel.Location = new System.Drawing.Point(176, 30);
            this.descriptionLabel.Name = StringTable.Get(199);
            this.descriptionLabel.Size = new System.Drawing.Size(224, 32);
            this.descriptionLabel.TabIndex = 3;
            this.descriptionLabel.Text = StringTable.Get(228);
            this.infoCaptionLabel.Location = new System.Drawing.Point(176, 168);
            this.infoCaptionLabel.Name = StringTable.Get(349);
            this.infoCaptionLabel.Size = new System.Drawing.Size(152, 16);
            this.infoCaptionLabel.TabIndex = 4;
            this.infoCaptionLabel.Text = StringTable.Get(374);
            this.infoTextBox.Location = new System.Drawing.Point(176, 184);
            this.infoTextBox.Multiline = true;
            this.infoTextBox.Name = StringTable.Get(431);
            this.infoTextBox.ReadOnly = true;
            this.infoTextBox.Size = new System.Drawing.Size(216, 64);
            this.infoTextBox.TabIndex = 5;
            this.infoTextBox.TabStop = false;
            this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.okButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.okButton.Location = new System.Drawing.Point(304, 264);
            this.okButton.Name = StringTable.Get(452);
            this.okButton.Size = new System.Drawing.Size(88, 23);
            this.okButton.TabIndex = 6;
            this.okButton.Text = StringTable.Get(463);
            this.sysInfoButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.sysInfoButton.Location = new System.Drawing.Point(304, 293);
            this.sysInfoButton.Name = StringTable.Get(468);
            this.sysInfoButton.Size = new System.Drawing.Size(88, 24);
            this.sysInfoButton.TabIndex = 7;
            this.sysInfoButton.Text = StringTable.Get(487);
            this.sysInfoButton.Click += new System.EventHandler(this.OnSysInfoClick);
            this.copyrightLabel.Font = new System.Drawing.Font(StringTable.Get(92), 8.25F, System.Drawing.FontStyle.Regular,
                System.Drawing.GraphicsUnit.Point, ((System.Byte) (0)));
            this.copyrightLabel.Location = new System.Drawing.Point(8, 264);
            this.copyrightLabel.Name = StringTable.Get(516);
            this.copyrightLabel.Size = new System.Drawing.Size(272, 72);
            this.copyrightLabel.TabIndex = 8;
            this.copyrightLabel.Text = resources.GetString(StringTable.Get(541));
            this.webLinkLabel.AutoSize = true;
            this.webLinkLabel.Location = new System.Drawing.Point(242, 112);
            this.webLinkLabel.Name = StringTable.Get(576);
            this.webLinkLabel.Size = new System.Drawing.Size(123, 13);
            this.webLinkLabel.TabIndex = 9;
            this.webLinkLabel.TabStop = true;
            this.webLinkLabel.Text = StringTable.Get(591);
            this.webLinkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnWebLinkClicked);
            this.noticeLabel.Location = new System.Drawing.Point(176, 65);
            this.noticeLabel.Name = StringTable.Get(632);
            this.noticeLabel.Size = new System.Drawing.Size(224, 48);
            this.noticeLabel.TabIndex = 12;
            this.noticeLabel.Text = StringTable.Get(645);
            this.webCaptionLabel.Location = new System.Drawing.Point(176, 112);
            this.webCaptionLabel.Name = StringTable.Get(861);
            this.webCaptionLabel.Size = new System.Drawing.Size(64, 16);
            this.webCaptionLabel.TabIndex = 14;
            this.webCaptionLabel.Text = StringTable.Get(880);
            this.contactCaptionLabel.Location = new System.Drawing.Point(176, 136);
            this.contactCaptionLabel.Name = StringTable.Get(899);
            this.contactCaptionLabel.Size = new System.Drawing.Size(64, 16);
            this.contactCaptionLabel.TabIndex = 15;
            this.contactCaptionLabel.Text = StringTable.Get(924);
            this.contactLinkLabel.Location = new System.Drawing.Point(242, 136);
            this.contactLinkLabel.Name = StringTable.Get(941);
            this.contactLinkLabel.Size = new System.Drawing.Size(152, 16);
            this.contactLinkLabel.TabIndex = 16;
            this.contactLinkLabel.TabStop = true;
            this.contactLinkLabel.Text = StringTable.Get(964);
            this.contactLinkLabel.LinkClicked += new System.
                Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnContactLinkClicked);
            this.AcceptButton = this.okButton;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(410, 352);
            this.ControlBox = false;
            this.Controls.Add(this.contactLinkLabel);
            this.Controls.Add(this.contactCaptionLabel);
            this.Controls.Add(this.webLinkLabel);
            this.Controls.Add(this.webCaptionLabel);
            this.Controls.Add(this.noticeLabel);
            this.Controls.Add(this.infoTextBox);
            this.Controls.Add(this.versionLabel);
            this.Controls.Add(this.copyrightLabel);
            this.Controls.Add(this.sysInfoButton);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.infoCaptionLabel);
            this.Controls.Add(this.descriptionLabel);
            this.Controls.Add(this.separatorGroupBox);
            this.Controls.Add(this.logoPictureBox);
            this.FormBorderStyle =
                System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = StringTable.Get(1013);
            this.ShowInTaskbar = false;
            this.StartPosition =
                System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = StringTable.Get(1030);
            ((System.ComponentModel.ISupportInitialize)
                (this.logoPictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion
        /// <summary>
        /// A form shown with ShowDialog is hidden, not disposed, when it closes, so it is disposed
        /// here.
        /// </summary>
        private void OnSysInfoClick(object sender, System.EventArgs e) {
            SystemInfoDialog sysInfoDialog = new SystemInfoDialog();
            sysInfoDialog.ShowDialog();
            sysInfoDialog.Dispose();
        }
        private void OnWebLinkClicked(object sender,
            System.Windows.Forms.LinkLabelLinkClickedEventArgs e) {
            int versionCode = UpgradePrompt.ProductCode;
            string productId = AppInfo.ProductName;
            // The format arguments are {0} the base address, {1} the product name and {2} the
            // product code.
            string address = string.Format(StringTable.Get(1069), this.webAddressBase, productId, versionCode);
            LinkOpener.OpenLink(this, address);
        }
        private void OnVersionDoubleClick(object sender, System.EventArgs e) {
            this.versionLabel.Text = System.Windows.Forms.Application.ProductName + StringTable.Get(1116)
                + System.Windows.Forms.Application.ProductVersion;
        }
        private void OnContactLinkClicked(object sender,
            System.Windows.Forms.LinkLabelLinkClickedEventArgs e) {
            LinkOpener.OpenMail(this, StringTable.Get(964));
        }
    }
}
