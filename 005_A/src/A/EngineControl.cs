/*
 * An options page that edits engine preferences in AppPrefs through three track bars and a check
 * box. The constructor loads the stored values into the controls and remembers the starting
 * quality and sensitivity. Nothing is written until Check runs, which saves each control and calls
 * ApplyQuality to turn the quality step back into a frame size and count. A change to quality or
 * sensitivity asks UIEvents for a reset. Moving the quality bar past step 2 snaps it back and
 * opens UpgradeDialog.
 */
namespace A
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class EngineControl : UserControl, IOptionsPage
    {
        private int initialQuality;
        private int initialSensitivity;
        private MorphEngine engine;
        private Label titleLabel;
        private GroupBox groupBox;
        private Label qualityLabel;
        private TrackBar qualityTrackBar;
        private Label qualityLowLabel;
        private Label qualityHighLabel;
        private ToolTip toolTip;
        private IContainer components;
        private Label sensitivityLabel;
        private Label sensitivityHighLabel;
        private Label sensitivityLowLabel;
        private TrackBar sensitivityTrackBar;
        private CheckBox optionCheckBox;
        private Label gainHighLabel;
        private Label gainLowLabel;
        private Label gainLabel;
        private TrackBar gainTrackBar;

        /// <summary>
        /// Maps the stored pair to a step: 1024/4 is 1, 2048/4 is 2, 2048/8 is 3, and any other
        /// pair is 4. The starting values are kept so Check can tell what changed.
        /// </summary>
        public EngineControl()
        {
            this.InitializeComponent();
            int blockSize = AppPrefs.Instance.FFTFrame;
            int blockCount = AppPrefs.Instance.STFT;
            if ((0x400 == blockSize) && (4 == blockCount))
            {
                this.qualityTrackBar.Value = 1;
            }
            else if ((0x800 == blockSize) && (4 == blockCount))
            {
                this.qualityTrackBar.Value = 2;
            }
            else if ((0x800 == blockSize) && (8 == blockCount))
            {
                this.qualityTrackBar.Value = 3;
            }
            else
            {
                this.qualityTrackBar.Value = 4;
            }
            this.initialQuality = this.qualityTrackBar.Value;
            // The sensitivity bar runs from 0 to 3200, as set in InitializeComponent, so
            // MorphThreshold must lie in that range for this assignment to succeed.
            this.sensitivityTrackBar.Value = AppPrefs.Instance.MorphThreshold;
            this.initialSensitivity = this.sensitivityTrackBar.Value;
            // The gain bar spans 0 to 7, so the stored FullDuplexDelay, cast to int, must lie in
            // that range, or TrackBar.Value throws ArgumentOutOfRangeException.
            this.gainTrackBar.SetRange(0, 7);
            this.gainTrackBar.TickFrequency = 1;
            this.gainTrackBar.Value = (int) AppPrefs.Instance.FullDuplexDelay;
            this.optionCheckBox.Checked = AppPrefs.Instance.EchoCancel;
        }

        public MorphEngine Engine
        {
            set
            {
                this.engine = value;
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
            this.components = new Container();
            this.titleLabel = new Label();
            this.groupBox = new GroupBox();
            this.gainLabel = new Label();
            this.gainHighLabel = new Label();
            this.gainLowLabel = new Label();
            this.gainTrackBar = new TrackBar();
            this.optionCheckBox = new System.Windows.Forms.CheckBox();
            this.sensitivityHighLabel = new Label();
            this.sensitivityLowLabel = new Label();
            this.sensitivityTrackBar = new TrackBar();
            this.sensitivityLabel = new Label();
            this.qualityHighLabel = new Label();
            this.qualityLowLabel = new Label();
            this.qualityTrackBar = new TrackBar();
            this.qualityLabel = new Label();
            this.toolTip = new ToolTip(this.components);
            this.groupBox.SuspendLayout();
            this.gainTrackBar.BeginInit();
            this.sensitivityTrackBar.BeginInit();
            this.qualityTrackBar.BeginInit();
            base.SuspendLayout();
            this.titleLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.titleLabel.BackColor = Color.Black;
            this.titleLabel.Font = new System.Drawing.Font(StringTable.Get(0x5c), 14f, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.titleLabel.ForeColor = Color.White;
            this.titleLabel.Location = new Point(8, 0x10);
            this.titleLabel.Name = StringTable.Get(0x696c);
            this.titleLabel.Size = new Size(0x160, 40);
            this.titleLabel.TabIndex = 7;
            this.titleLabel.Text = StringTable.Get(0x267d);
            this.titleLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.groupBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.groupBox.Controls.Add(this.gainLabel);
            this.groupBox.Controls.Add(this.gainHighLabel);
            this.groupBox.Controls.Add(this.gainLowLabel);
            this.groupBox.Controls.Add(this.gainTrackBar);
            this.groupBox.Controls.Add(this.optionCheckBox);
            this.groupBox.Controls.Add(this.sensitivityHighLabel);
            this.groupBox.Controls.Add(this.sensitivityLowLabel);
            this.groupBox.Controls.Add(this.sensitivityTrackBar);
            this.groupBox.Controls.Add(this.sensitivityLabel);
            this.groupBox.Controls.Add(this.qualityHighLabel);
            this.groupBox.Controls.Add(this.qualityLowLabel);
            this.groupBox.Controls.Add(this.qualityTrackBar);
            this.groupBox.Controls.Add(this.qualityLabel);
            this.groupBox.Controls.Add(this.titleLabel);
            this.groupBox.FlatStyle = FlatStyle.System;
            this.groupBox.Location = new Point(8, 0);
            this.groupBox.Name = StringTable.Get(0x5dc5);
            this.groupBox.Size = new Size(0x170, 0x130);
            this.groupBox.TabIndex = 8;
            this.groupBox.TabStop = false;
            this.gainLabel.Location = new Point(8, 0xd8);
            this.gainLabel.Name = StringTable.Get(0x3848);
            this.gainLabel.Size = new Size(0x58, 0x17);
            this.gainLabel.TabIndex = 0x20;
            this.gainLabel.Text = StringTable.Get(0x6983);
            this.toolTip.SetToolTip(this.gainLabel, StringTable.Get(0x699e));
            this.gainHighLabel.Location = new Point(0x130, 0xf8);
            this.gainHighLabel.Name = StringTable.Get(0x2f3f);
            this.gainHighLabel.Size = new Size(0x38, 0x17);
            this.gainHighLabel.TabIndex = 0x1f;
            this.gainHighLabel.Text = StringTable.Get(0x69e1);
            this.gainHighLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.gainLowLabel.Location = new Point(0x70, 0xf8);
            this.gainLowLabel.Name = StringTable.Get(0x332c);
            this.gainLowLabel.Size = new Size(0x30, 0x17);
            this.gainLowLabel.TabIndex = 30;
            this.gainLowLabel.Text = StringTable.Get(0x69ea);
            this.gainTrackBar.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.gainTrackBar.AutoSize = false;
            this.gainTrackBar.Location = new Point(0x70, 0xd0);
            this.gainTrackBar.Name = StringTable.Get(0x69f5);
            this.gainTrackBar.Size = new Size(0xf8, 40);
            this.gainTrackBar.TabIndex = 0x1d;
            this.optionCheckBox.FlatStyle = FlatStyle.System;
            this.optionCheckBox.Location = new Point(8, 0x110);
            this.optionCheckBox.Name = StringTable.Get(0x3094);
            this.optionCheckBox.Size = new Size(0xd8, 0x18);
            this.optionCheckBox.TabIndex = 0x1b;
            this.optionCheckBox.Text = StringTable.Get(12463);
            this.toolTip.SetToolTip(this.optionCheckBox, StringTable.Get(0x6a10));
            this.sensitivityHighLabel.Location = new Point(0x130, 0x70);
            this.sensitivityHighLabel.Name = StringTable.Get(0x3167);
            this.sensitivityHighLabel.Size = new Size(0x38, 0x17);
            this.sensitivityHighLabel.TabIndex = 0x1a;
            this.sensitivityHighLabel.Text = StringTable.Get(0x6a4f);
            this.sensitivityHighLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.sensitivityLowLabel.Location = new Point(0x70, 0x70);
            this.sensitivityLowLabel.Name = StringTable.Get(0x3012);
            this.sensitivityLowLabel.Size = new Size(0x30, 0x17);
            this.sensitivityLowLabel.TabIndex = 0x19;
            this.sensitivityLowLabel.Text = StringTable.Get(0x6a58);
            this.sensitivityTrackBar.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.sensitivityTrackBar.AutoSize = false;
            this.sensitivityTrackBar.LargeChange = 1;
            this.sensitivityTrackBar.Location = new Point(0x70, 80);
            this.sensitivityTrackBar.Maximum = 0xc80;
            this.sensitivityTrackBar.Name = StringTable.Get(0x6a5f);
            this.sensitivityTrackBar.Size = new Size(0xf8, 0x20);
            this.sensitivityTrackBar.TabIndex = 0x18;
            this.sensitivityTrackBar.TickFrequency = 100;
            this.toolTip.SetToolTip(this.sensitivityTrackBar, StringTable.Get(0x6a8c));
            this.sensitivityTrackBar.Value = 0x4b0;
            this.sensitivityLabel.Location = new Point(8, 0x58);
            this.sensitivityLabel.Name = StringTable.Get(0x278);
            this.sensitivityLabel.Size = new Size(0x60, 0x17);
            this.sensitivityLabel.TabIndex = 0x17;
            this.sensitivityLabel.Text = StringTable.Get(0x6ac9);
            this.toolTip.SetToolTip(this.sensitivityLabel, StringTable.Get(0x6aea));
            this.qualityHighLabel.Location = new Point(0x130, 0xb0);
            this.qualityHighLabel.Name = StringTable.Get(0x6b2b);
            this.qualityHighLabel.Size = new Size(0x38, 0x17);
            this.qualityHighLabel.TabIndex = 0x13;
            this.qualityHighLabel.Text = StringTable.Get(0x6a4f);
            this.qualityHighLabel.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.qualityLowLabel.Location = new Point(0x70, 0xb0);
            this.qualityLowLabel.Name = StringTable.Get(0x6b3a);
            this.qualityLowLabel.Size = new Size(0x30, 0x17);
            this.qualityLowLabel.TabIndex = 0x12;
            this.qualityLowLabel.Text = StringTable.Get(0x6a58);
            this.qualityTrackBar.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.qualityTrackBar.AutoSize = false;
            this.qualityTrackBar.LargeChange = 1;
            this.qualityTrackBar.Location = new Point(0x70, 0x90);
            this.qualityTrackBar.Maximum = 4;
            this.qualityTrackBar.Minimum = 1;
            this.qualityTrackBar.Name = StringTable.Get(0x6b47);
            this.qualityTrackBar.Size = new Size(0xf8, 0x20);
            this.qualityTrackBar.TabIndex = 0x11;
            this.toolTip.SetToolTip(this.qualityTrackBar, StringTable.Get(0x6b66));
            this.qualityTrackBar.Value = 3;
            this.qualityTrackBar.Scroll += new EventHandler(this.qualityTrackBar_Scroll);
            this.qualityLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.qualityLabel.Location = new Point(8, 0x90);
            this.qualityLabel.Name = StringTable.Get(0x6ba3);
            this.qualityLabel.Size = new Size(0x60, 0x17);
            this.qualityLabel.TabIndex = 0x10;
            this.qualityLabel.Text = StringTable.Get(0x6bbc);
            this.qualityLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.toolTip.SetToolTip(this.qualityLabel, StringTable.Get(0x6b66));
            this.Controls.Add(this.groupBox);
            this.Name = StringTable.Get(0x6bd9);
            this.Size = new Size(0x188, 310);
            this.Load += new EventHandler(this.EngineControl_Load);
            this.HelpRequested += new HelpEventHandler(this.EngineControl_HelpRequested);
            this.groupBox.ResumeLayout(false);
            this.gainTrackBar.EndInit();
            this.sensitivityTrackBar.EndInit();
            this.qualityTrackBar.EndInit();
            base.ResumeLayout(false);
        }

        /// <summary>
        /// The option and gain are always written. Sensitivity is written only when moved, and then
        /// RaiseResetRequested runs, possibly a second time after ApplyQuality.
        /// </summary>
        public bool Check()
        {
            AppPrefs.Instance.EchoCancel = this.optionCheckBox.Checked;
            this.ApplyQuality();
            if (this.initialSensitivity != this.sensitivityTrackBar.Value)
            {
                AppPrefs.Instance.MorphThreshold = this.sensitivityTrackBar.Value;
                UIEvents.Instance.RaiseResetRequested(this);
            }
            AppPrefs.Instance.FullDuplexDelay = this.gainTrackBar.Value;
            return true;
        }

        private void ApplyQuality()
        {
            // The bar's Minimum and Maximum limit the step to 1 through 4, so one case always
            // matches. Step 4 writes 2048 with 16, which the constructor reads back as 4 through
            // its catch-all branch.
            switch (this.qualityTrackBar.Value)
            {
                case 1:
                    AppPrefs.Instance.FFTFrame = 0x400;
                    AppPrefs.Instance.STFT = 4;
                    break;

                case 2:
                    AppPrefs.Instance.FFTFrame = 0x800;
                    AppPrefs.Instance.STFT = 4;
                    break;

                case 3:
                    AppPrefs.Instance.FFTFrame = 0x800;
                    AppPrefs.Instance.STFT = 8;
                    break;

                case 4:
                    AppPrefs.Instance.FFTFrame = 0x800;
                    AppPrefs.Instance.STFT = 0x10;
                    break;
            }
            // The comparison is made against the step seen at construction, so moving the bar away
            // and back again requests no reset.
            if (this.initialQuality != this.qualityTrackBar.Value)
            {
                UIEvents.Instance.RaiseResetRequested(this);
            }
        }

        private void EngineControl_Load(object sender, EventArgs e)
        {
            // Replaces the quality tooltip given in InitializeComponent and adds one for the gain
            // bar.
            this.toolTip.SetToolTip(this.qualityTrackBar, StringTable.Get(0x6bfc));
            this.toolTip.SetToolTip(this.gainTrackBar, StringTable.Get(0x6d5e));
        }

        private void EngineControl_HelpRequested(object sender, HelpEventArgs e)
        {
            // The product name and code are formatted into a string table template and opened with
            // LinkOpener; any exception in these steps shows a message box instead.
            try
            {
                int helpId = UpgradePrompt.ProductCode;
                string helpBase = AppInfo.ProductName;
                string text = string.Format(StringTable.Get(0x6dcd), helpBase, helpId);
                LinkOpener.OpenLink(this, text);
            }
            catch
            {
                System.Windows.Forms.MessageBox.Show(this, StringTable.Get(0x27b2), StringTable.Get(0x2817));
            }
            // Marking the event handled keeps the request from passing on to parent controls.
            e.Handled = true;
        }

        private void qualityTrackBar_Scroll(object sender, EventArgs e)
        {
            // Only user moves raise Scroll, so a stored step of 3 or 4 still shows after loading.
            // Once the user moves the bar above 2, it is set back to 2 and UpgradeDialog is shown
            // modally. For example, dragging from 2 to 4 leaves 2, and Check then writes 2048 with
            // 4.
            if (this.qualityTrackBar.Value > 2)
            {
                this.qualityTrackBar.Value = 2;
                new UpgradeDialog { 
                    FeatureName = StringTable.Get(0x6e99),
                    Message = StringTable.Get(0x6ecc)
                }.ShowDialog();
            }
        }
    }
}
