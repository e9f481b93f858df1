/*
 * Builds a read-only text report when the dialog is constructed, covering the machine, runtime,
 * network addresses, install path, audio devices and voice settings, and lets the user copy it to
 * the clipboard. The constructor lays out the controls, switches the text box to a monospace font,
 * then calls FillInfo. FillInfo appends the system section and then the extra section, which adds
 * nothing. Each row is a caption, then padding cut from one shared string, then a value, so the
 * values line up in a column only under a fixed-width font. The copy button selects everything,
 * copies it and confirms with a message box.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Net;
using System.Reflection;
using System.Runtime.InteropServices;
using MorphGlue;
using MorphSkinTypes;

namespace A {
    public class SystemInfoDialog : System.Windows.Forms.Form {
        private const string Padding = "                 ";
        private const string MachineNameCaption = "Machine Name";
        private const string CurrentUserCaption = "Current User";
        private const string DomainCaption = "Domain";
        private const string OperatingSystemCaption = "Operating System";
        private const string TimeRunningCaption = "Time Running";
        private const string IpAddressCaption = "IP Address";
        private const string InstallPathCaption = "INSTALL PATH";
        private const string FrameworkCaption = ".NET Framework";

        private System.Windows.Forms.RichTextBox infoTextBox;
        private System.Windows.Forms.Button okButton;
        private PictureButton copyPictureBox;
        private System.ComponentModel.Container components;
        private string newLine = System.Environment.NewLine;
        public SystemInfoDialog() {
            InitializeComponent();
            // Replaces the designer font before FillInfo appends any text, so every row is laid
            // out in a fixed-width font and the padded values align.
            this.infoTextBox.Font = new Font(System.Drawing.FontFamily.GenericMonospace, 9);
            FillInfo();
        }
        private void FillInfo() {
            this.AppendSystemInfo();
            this.AppendExtraInfo();
        }
        private void AppendSystemInfo() {
            // Setting SelectionFont with the caret at the end styles the text appended next, so
            // the heading is underlined and the following call switches the rows back to plain.
            this.infoTextBox.SelectionFont = new Font(
                System.Drawing.FontFamily.GenericMonospace, 9, FontStyle.Underline);
            this.infoTextBox.AppendText(StringTable.Get(1309) + this.newLine + this.newLine);
            this.infoTextBox.SelectionFont = new Font(
                System.Drawing.FontFamily.GenericMonospace, 9);
            // The caption appended comes from StringTable.Get(1348), but the padding is measured
            // against StringTable.Get(1412), so the value column lines up only while the two have
            // the same length. With a 17-character padding string and a 12-character caption,
            // Substring(12) adds 5 characters and the value starts at column 17.
            this.infoTextBox.AppendText(StringTable.Get(1348));
            // Each row pads its caption with the tail of StringTable.Get(1377) beyond the measured caption's
            // length. A caption longer than that string makes Substring throw
            // ArgumentOutOfRangeException.
            this.infoTextBox.AppendText(StringTable.Get(1377).Substring(StringTable.Get(1412).Length));
            this.infoTextBox.AppendText(System.Environment.MachineName + this.newLine);
            this.infoTextBox.AppendText(StringTable.Get(1437));
            this.infoTextBox.AppendText(StringTable.Get(1377).Substring(StringTable.Get(1466).Length));
            this.infoTextBox.AppendText(System.Environment.UserName + this.newLine);
            this.infoTextBox.AppendText(StringTable.Get(1491));
            this.infoTextBox.AppendText(StringTable.Get(1377).Substring(StringTable.Get(1524).Length));
            // Environment.Version is the runtime version, not the product version, which is shown
            // further down.
            this.infoTextBox.AppendText(System.Environment.Version
            .ToString() + this.newLine);
            this.infoTextBox.AppendText(StringTable.Get(1553));
            this.infoTextBox.AppendText(
            StringTable.Get(1377).Substring(StringTable.Get(1590).Length));
            this.infoTextBox.AppendText(System.Environment.OSVersion
            .ToString() + this.newLine);
            // TickCount counts milliseconds since system start as an int. It turns negative after
            // about 24.9 days, so it is read unsigned, which holds about 49.7 days.
            int tickCount = System.Environment.TickCount;
            TimeSpan uptime = TimeSpan.FromMilliseconds((uint)tickCount);
            // Hours come from TotalHours and are not wrapped at 24; e.g. 90,061,000 ms gives 25
            // hours, 1 minute and 1 second.
            string uptimeText = (int)uptime.TotalHours + StringTable.Get(1623) + uptime.Minutes +  StringTable.Get(1640) + uptime.Seconds +  StringTable.Get(1661);
            this.infoTextBox.AppendText(StringTable.Get(1678));
            this.infoTextBox.AppendText(
            StringTable.Get(1377).Substring(StringTable.Get(1707).Length));
            this.infoTextBox.AppendText(uptimeText + this.newLine);
            // Resolves the local host name. This can block. A name that does not resolve leaves
            // the address list empty.
            IPAddress[] addresses = new IPAddress[0];
            // Only SocketException is caught; any other exception from the lookup leaves the
            // constructor, and the dialog is not created.
            try {
                addresses = Dns.GetHostEntry(
                    System.Environment.MachineName).AddressList;
            } catch (System.Net.Sockets.SocketException) {
            }
            // Addresses are joined with StringTable.Get(1732) between them and none after the
            // last, so three addresses get two separators and an empty list gives an empty value.
            string addressText = "";
            for (int i = 0; i < addresses.Length; i++) {
                addressText += addresses[i].ToString();
                if (i < addresses.Length - 1) {
                    addressText += StringTable.Get(1732);
                }
            }
            this.infoTextBox.AppendText(StringTable.Get(1737));
            this.infoTextBox.AppendText(
            StringTable.Get(1377).Substring(StringTable.Get(1762).Length));
            this.infoTextBox.AppendText(addressText + this.newLine);
            this.infoTextBox.AppendText(this.newLine);
            // A blank line, then the product name with the full, unsplit ProductVersion.
            this.infoTextBox.AppendText(System.Windows.Forms.Application.ProductName);
            this.infoTextBox.AppendText(StringTable.Get(1116) +
                System.Windows.Forms.Application.ProductVersion);
            this.infoTextBox.AppendText(this.newLine);
            // CodeBase is a URI string, not a plain path. StringTable.Get(1783) is removed from its
            // directory part before display.
            string installPath = System.IO.Path.
                GetDirectoryName(Assembly.GetExecutingAssembly().
                CodeBase).Replace(StringTable.Get(1783), "");
            this.infoTextBox.AppendText(StringTable.Get(1796));
            this.infoTextBox.AppendText(StringTable.Get(1377).Substring(StringTable.Get(1825).Length));
            this.infoTextBox.AppendText(installPath + this.newLine);
            this.infoTextBox.AppendText(this.newLine);
            this.infoTextBox.AppendText(StringTable.Get(1850) + this.newLine);
            // RecordDevice holds the current capture device's id from the shared preferences,
            // compared by Guid equality below.
            Guid currentId = AppPrefs.Instance.RecordDevice;
            // The entry whose Id equals the current id gets StringTable.Get(1875) appended.
            foreach (NamedId item in MorphEngine.GetCaptureDevices(false,
                false, true)) {
                this.infoTextBox.AppendText(item.Name);
                if (item.Id == currentId) {
                    this.infoTextBox.AppendText(StringTable.Get(1875));
                }
                this.infoTextBox.AppendText(this.newLine);
            }
            this.infoTextBox.AppendText(this.newLine);
            this.infoTextBox.AppendText(StringTable.Get(1902) +
                this.newLine);
            // The same variable is reused for the playback device, so the marker in the playback
            // list compares against this id.
            currentId = AppPrefs.Instance.PlaybackDevice;
            foreach (NamedId item in MorphEngine.
                GetPlaybackDevices(false, false)) {
                this.infoTextBox.AppendText(item.Name);
                if (item.Id == currentId) {
                    this.infoTextBox.AppendText(
                    StringTable.Get(1875));
                }
                this.infoTextBox.AppendText(this.newLine);
            }
            this.infoTextBox.AppendText(this.newLine);
            // Each setting row appends StringTable.Get(1985) when its flag is true and
            // StringTable.Get(1978) when it is false.
            this.infoTextBox.AppendText(StringTable.Get(1939) +
                (AppPrefs.Instance.EchoCancel ? StringTable.Get(1985) : StringTable.Get(1978)) + this.newLine);
            this.infoTextBox.AppendText(this.newLine);
            this.infoTextBox.AppendText(StringTable.Get(1990) +
                (AppPrefs.Instance.MuteMicrophone ? StringTable.Get(1985) : StringTable.Get(1978)) + this.newLine);
            // The single & evaluates both operands, so TalkKeyOn is read even when TalkKeyValue is empty. The bool
            // result matches &&.
            this.infoTextBox.AppendText(StringTable.Get(2025) +
                (AppPrefs.Instance.TalkKeyValue != String.Empty &
                AppPrefs.Instance.TalkKeyOn ? StringTable.Get(1985) : StringTable.Get(1978)) + this.newLine);
            this.infoTextBox.AppendText(this.newLine);
        }
        /// <summary>
        /// Called by FillInfo after AppendSystemInfo; its body is empty, so the report ends with
        /// the system section.
        /// </summary>
        private void AppendExtraInfo() {
        }
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (this.components != null) {
                    this.components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #region Windows Form Designer generated code
        /// <summary>
        /// The text box is anchored on all four sides so it grows with the form, which cannot
        /// shrink below 300 by 240, and the OK and copy buttons stay at the bottom right. Only the
        /// copy button gets a Click handler; OK closes the dialog through its DialogResult.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources =
               new System.ComponentModel.ComponentResourceManager(typeof(SystemInfoDialog));
            infoTextBox = new System.Windows.Forms.RichTextBox();
            okButton = new System.Windows.Forms.Button();
            copyPictureBox = new PictureButton();
            ((System.ComponentModel.ISupportInitialize)copyPictureBox).BeginInit();
            this.SuspendLayout();
            infoTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)
                ((((System.Windows.Forms.AnchorStyles.Top |
                System.Windows.Forms.AnchorStyles.Bottom) |
                System.Windows.Forms.AnchorStyles.Left) |
                System.Windows.Forms.AnchorStyles.Right)));
            infoTextBox.Font = new System.Drawing.Font(StringTable.Get(2054), 9F,
                System.Drawing.FontStyle.Regular,
                System.Drawing.GraphicsUnit.Point, (System.Byte)0);
            infoTextBox.Location = new System.Drawing.Point(8, 8);
            infoTextBox.Name = StringTable.Get(2077);
            infoTextBox.ReadOnly = true;
            infoTextBox.Size = new System.Drawing.Size(368, 216);
            infoTextBox.TabIndex = 0;
            infoTextBox.TabStop = false;
            infoTextBox.Text = "";
            infoTextBox.WordWrap = false;
            okButton.Anchor = ((System.Windows.Forms.AnchorStyles)
                ((System.Windows.Forms.AnchorStyles.Bottom |
                System.Windows.Forms.AnchorStyles.Right)));
            okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            okButton.FlatStyle = System.Windows.Forms.FlatStyle.System;
            okButton.Location = new System.Drawing.Point(304, 232);
            okButton.Name = StringTable.Get(452);
            okButton.Size = new System.Drawing.Size(75, 23);
            okButton.TabIndex = 1;
            okButton.Text = StringTable.Get(463);

            copyPictureBox.Highlight = false;
            copyPictureBox.Anchor = ((System.Windows.Forms.AnchorStyles)
                ((System.Windows.Forms.AnchorStyles.Bottom |
                System.Windows.Forms.AnchorStyles.Right)));
            copyPictureBox.BackgroundImage = ((System.Drawing.Image)
                (resources.GetObject(StringTable.Get(2098))));
            copyPictureBox.HotTracking = false;
            copyPictureBox.HotImage = null;
            copyPictureBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            copyPictureBox.InitialImage = ((System.Drawing.Image)
                (resources.GetObject(StringTable.Get(2153))));
            copyPictureBox.Location = new System.Drawing.Point(277, 232);
            copyPictureBox.Name = StringTable.Get(2202);
            copyPictureBox.Size = new System.Drawing.Size(21, 20);
            copyPictureBox.TabIndex = 6;
            copyPictureBox.TabStop = false;
            copyPictureBox.ToolTipText = StringTable.Get(2225);
            copyPictureBox.Click += new System.EventHandler(this.OnCopyClick);
            this.AcceptButton = this.okButton;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(390, 268);
            this.ControlBox = false;
            this.Controls.Add(this.copyPictureBox);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.infoTextBox);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(300, 240);
            this.Name = StringTable.Get(2250);
            this.ShowInTaskbar = false;
            this.StartPosition =
                System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = StringTable.Get(2283);
            ((System.ComponentModel.ISupportInitialize)copyPictureBox).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
        private void OnCopyClick(object sender, System.EventArgs e) {
            // Under Mono, SelectAll selects nothing while the caret sits after a closing newline,
            // where AppendText leaves it.
            infoTextBox.Select(0, 0);
            infoTextBox.SelectAll();
            // Copy puts the whole selection on the clipboard before the confirmation box, owned by
            // this dialog, is shown.
            infoTextBox.Copy();
            System.Windows.Forms.MessageBox.Show(
                this, StringTable.Get(2320), StringTable.Get(2666),
                System.Windows.Forms.MessageBoxButtons.OK,
                System.Windows.Forms.MessageBoxIcon.Asterisk);
        }
    }
}
