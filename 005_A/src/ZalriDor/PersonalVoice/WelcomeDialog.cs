/*
 * Shows a four-page setup wizard whose pages are handed to a MorphController, which handles paging
 * and the Back, Next and Cancel state. The first page is an introduction. The second is a
 * microphone test: pressing the test button starts capture into a temporary WAV file. A 250 ms
 * timer then polls the voice-activity level and recolours the script text. The test stops on a
 * second press, after 15 seconds, or when the engine raises a train or live-change event. The
 * third page copies that recording into a learning profile and trains on it. The fourth morphs and
 * plays the sample. Engine status events can arrive on another thread and are marshalled back to
 * the UI thread.
 */
namespace ZalriDor.PersonalVoice
{
  using System;
  using System.ComponentModel;
  using System.Windows.Forms;
  using System.Timers;
  using System.Collections;
  using System.Drawing;
  using System.IO;
  using Microsoft.Win32;
  using MorphData = A.MorphData;

  public class WelcomeDialog : System.Windows.Forms.Form
  {
    private VoiceMorphEngine m_voiceMorph;
    private System.Guid m_recordDevice;
    private string m_wordFile;
    private bool m_testCompleted;
    /// <summary>
    /// Upper bound of the test in milliseconds. With 250 ms ticks this allows 60 ticks, and the
    /// 61st stops the test.
    /// </summary>
    private const int TEST_IMPULSE_MAX = 15000;
    private const int TEST_IMPULSE_INTERVAL = 250;
    /// <summary>
    /// Milliseconds elapsed in the current test, reset to zero when a test starts.
    /// </summary>
    private int m_testImpulseTime;
    private bool m_isNaked;
    private int m_attemptCount;
    /// <summary>
    /// Latched true once the level passes 0.15 during a test. After that, the script colour stops
    /// changing and TestStop reports success.
    /// </summary>
    private bool m_testHadImpulse;
    private bool m_isBusy;
    private string g_scriptText;
    private System.Collections.ArrayList g_scriptWordArray;
    private MorphController m_morphController;
    private MorphSample m_origAudio;
    private MorphSample m_audio2;
    private MorphSample m_morphedAudio;
    private MorphSample m_audio4;
    private MorphSample m_audio5;
    private System.Windows.Forms.Label m_headerLabel;
    private System.Windows.Forms.PictureBox m_headerPicture;
    private System.Windows.Forms.Label m_introLabel;
    private System.Windows.Forms.Label m_stepOneLabel;
    private System.Windows.Forms.Label m_stepTwoLabel;
    private System.Windows.Forms.Label m_stepThreeLabel;
    private System.Windows.Forms.PictureBox m_logoPicture;
    private System.Windows.Forms.GroupBox m_testGroup;
    private System.Windows.Forms.Label m_testLabel;
    private System.Windows.Forms.CheckBox m_showCheckbox;
    private System.Windows.Forms.Label m_readLabel;
    private System.Windows.Forms.Label m_levelLabel;
    private System.Windows.Forms.GroupBox m_replayGroup;
    private System.Windows.Forms.LinkLabel m_retryLink;
    private System.Windows.Forms.Button m_testButton;
    private System.Windows.Forms.Button m_replayButton;
    private System.Windows.Forms.Label m_replayLabel;
    private System.Windows.Forms.PictureBox m_micPicture;
    private System.Windows.Forms.Label m_noteLabel;
    private System.Windows.Forms.Label m_hintLabel;
    private System.Windows.Forms.Label m_trainLabel;
    private ProfileTrainer m_trainer;
    private System.Windows.Forms.Label m_morphTitleLabel;
    private System.Windows.Forms.Label m_playTitleLabel;
    private System.Windows.Forms.Label m_playLabel;
    private System.Windows.Forms.Label m_morphLabel;
    private System.Windows.Forms.PictureBox m_speakerPicture;
    private System.Timers.Timer m_testImpulseTimer;
    private System.Timers.Timer m_replayTimer;
    private System.Windows.Forms.ToolTip m_toolTip;
    private System.Timers.Timer m_testTimer;
    private System.Windows.Forms.RichTextBox m_scriptControl;
    private System.Windows.Forms.Panel m_scriptPanel;
    private System.Windows.Forms.Label m_statusLabel;
    private System.Windows.Forms.Label m_replayButtonStatus;
    private VoiceActivityData m_replayData;
    private System.Windows.Forms.Panel m_testIndicatorPanel;
    private System.Windows.Forms.Button m_toMorphSetupButton;
    private System.Windows.Forms.LinkLabel m_morphSetupHomeLink;
    private System.Windows.Forms.Label m_morphSetupLabel;
    private System.Windows.Forms.Button m_closeButton;
    private System.Windows.Forms.Label m_jrHelpLabel;
    private System.ComponentModel.IContainer components;

    public WelcomeDialog(A.MorphEngine engine)
    {
      m_voiceMorph = new VoiceMorphEngine(engine);
      m_recordDevice = A.AppPrefs.Instance.RecordDevice;
      // A GUID in "N" format gives a unique file name per dialog, so separate dialogs never share
      // a recording.
      m_wordFile = Path.Combine(A.AppPrefs.Instance.TempDir, Guid.NewGuid().ToString("N") + ".wav");
      m_origAudio = new MorphSample(m_wordFile);
      // ChangeExtension swaps ".wav" for ".morphed.wav", so "abc.wav" becomes "abc.morphed.wav"
      // beside the original.
      m_morphedAudio = new MorphSample(Path.ChangeExtension(m_wordFile, ".morphed.wav"));

      // Must run before the controller is built, because the controller and pages receive control
      // references that are null until here.
      InitializeComponent();

      m_morphController = new MorphController(this, m_closeButton, m_voiceMorph, m_morphedAudio);
      m_morphController.AddPage(null, m_introLabel, m_stepOneLabel, m_stepTwoLabel, m_stepThreeLabel, m_logoPicture,
          m_morphSetupLabel, m_morphSetupHomeLink);
      // Pages are indexed in the order added, 0 to 3. Only the test page, index 1, has a shown
      // handler, and it decides whether Next starts enabled.
      m_morphController.AddPage(new EventHandler(this.Page_Shown), m_testGroup, m_replayGroup);
      m_morphController.AddPage(null, m_trainLabel, m_hintLabel, m_trainer);
      m_morphController.AddPage(null, m_morphTitleLabel, m_micPicture, m_morphLabel, m_playTitleLabel, m_speakerPicture,
          m_playLabel, m_statusLabel);
      m_morphController.ShowPage(0);

      m_voiceMorph.UserTrain += new VoiceMorphEventHandler(this.VoiceMorph_UserTrain);
      m_voiceMorph.LiveChange += new VoiceMorphEventHandler(this.VoiceMorph_LiveChange);
      m_voiceMorph.StatusChanged += new MorphStatusHandler(this.MorphStatusCallback);
    }

    #region Windows Form Designer generated code
    /// <summary>
    /// Creates and lays out every control and wires the event handlers. The three timers use this
    /// form as their SynchronizingObject, so their Elapsed handlers run on the UI thread and may
    /// touch controls directly. m_jrHelpLabel is a Label field but holds a LinkLabel, so its
    /// LinkClicked event can be wired.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      this.m_headerLabel = new System.Windows.Forms.Label();
      this.m_headerPicture = new System.Windows.Forms.PictureBox();
      this.m_introLabel = new System.Windows.Forms.Label();
      this.m_stepOneLabel = new System.Windows.Forms.Label();
      this.m_stepTwoLabel = new System.Windows.Forms.Label();
      this.m_stepThreeLabel = new System.Windows.Forms.Label();
      this.m_logoPicture = new System.Windows.Forms.PictureBox();
      this.m_testGroup = new System.Windows.Forms.GroupBox();
      this.m_testLabel = new System.Windows.Forms.Label();
      this.m_showCheckbox = new System.Windows.Forms.CheckBox();
      this.m_readLabel = new System.Windows.Forms.Label();
      this.m_levelLabel = new System.Windows.Forms.Label();
      this.m_replayGroup = new System.Windows.Forms.GroupBox();
      this.m_retryLink = new System.Windows.Forms.LinkLabel();
      this.m_testButton = new System.Windows.Forms.Button();
      this.m_replayButton = new System.Windows.Forms.Button();
      this.m_replayLabel = new System.Windows.Forms.Label();
      this.m_micPicture = new System.Windows.Forms.PictureBox();
      this.m_noteLabel = new System.Windows.Forms.Label();
      this.m_hintLabel = new System.Windows.Forms.Label();
      this.m_trainLabel = new System.Windows.Forms.Label();
      this.m_trainer = new ProfileTrainer();
      this.m_morphTitleLabel = new System.Windows.Forms.Label();
      this.m_playTitleLabel = new System.Windows.Forms.Label();
      this.m_playLabel = new System.Windows.Forms.Label();
      this.m_morphLabel = new System.Windows.Forms.Label();
      this.m_speakerPicture = new System.Windows.Forms.PictureBox();
      this.m_testImpulseTimer = new System.Timers.Timer();
      this.m_replayTimer = new System.Timers.Timer();
      this.m_toolTip = new System.Windows.Forms.ToolTip(this.components);
      this.m_testTimer = new System.Timers.Timer();
      this.m_scriptControl = new System.Windows.Forms.RichTextBox();
      this.m_scriptPanel = new System.Windows.Forms.Panel();
      this.m_statusLabel = new System.Windows.Forms.Label();
      this.m_replayButtonStatus = new System.Windows.Forms.Label();
      this.m_replayData = new VoiceActivityData();
      this.m_testIndicatorPanel = new System.Windows.Forms.Panel();
      this.m_toMorphSetupButton = new System.Windows.Forms.Button();
      this.m_morphSetupHomeLink = new System.Windows.Forms.LinkLabel();
      this.m_morphSetupLabel = new System.Windows.Forms.Label();
      this.m_closeButton = new System.Windows.Forms.Button();
      System.Windows.Forms.LinkLabel jrHelpLink = new System.Windows.Forms.LinkLabel();
      this.m_jrHelpLabel = jrHelpLink;
      ((System.ComponentModel.ISupportInitialize)(this.m_headerPicture)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_logoPicture)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_micPicture)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_speakerPicture)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_testImpulseTimer)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_replayTimer)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_testTimer)).BeginInit();
      this.m_testGroup.SuspendLayout();
      this.m_replayGroup.SuspendLayout();
      this.m_scriptPanel.SuspendLayout();
      this.SuspendLayout();
      // 
      // m_headerLabel
      // 
      this.m_headerLabel.BackColor = System.Drawing.Color.White;
      this.m_headerLabel.Font = new System.Drawing.Font(this.Font.FontFamily, 12F, System.Drawing.FontStyle.Bold);
      this.m_headerLabel.Location = new System.Drawing.Point(12, 16);
      this.m_headerLabel.Name = "m_headerLabel";
      this.m_headerLabel.Size = new System.Drawing.Size(456, 24);
      // 
      // m_headerPicture
      // 
      this.m_headerPicture.BackColor = System.Drawing.Color.White;
      this.m_headerPicture.Location = new System.Drawing.Point(0, 0);
      this.m_headerPicture.Name = "m_headerPicture";
      this.m_headerPicture.Size = new System.Drawing.Size(480, 56);
      this.m_headerPicture.TabStop = false;
      this.m_headerPicture.Click += new System.EventHandler(this.HeaderPanel_Click);
      // 
      // m_introLabel
      // 
      this.m_introLabel.Location = new System.Drawing.Point(120, 72);
      this.m_introLabel.Name = "m_introLabel";
      this.m_introLabel.Size = new System.Drawing.Size(348, 44);
      // 
      // m_stepOneLabel
      // 
      this.m_stepOneLabel.Location = new System.Drawing.Point(120, 124);
      this.m_stepOneLabel.Name = "m_stepOneLabel";
      this.m_stepOneLabel.Size = new System.Drawing.Size(348, 32);
      // 
      // m_stepTwoLabel
      // 
      this.m_stepTwoLabel.Location = new System.Drawing.Point(120, 160);
      this.m_stepTwoLabel.Name = "m_stepTwoLabel";
      this.m_stepTwoLabel.Size = new System.Drawing.Size(348, 32);
      // 
      // m_stepThreeLabel
      // 
      this.m_stepThreeLabel.Location = new System.Drawing.Point(120, 196);
      this.m_stepThreeLabel.Name = "m_stepThreeLabel";
      this.m_stepThreeLabel.Size = new System.Drawing.Size(348, 32);
      // 
      // m_logoPicture
      // 
      this.m_logoPicture.BackColor = System.Drawing.Color.Black;
      this.m_logoPicture.Location = new System.Drawing.Point(12, 72);
      this.m_logoPicture.Name = "m_logoPicture";
      this.m_logoPicture.Size = new System.Drawing.Size(96, 156);
      this.m_logoPicture.TabStop = false;
      // 
      // m_morphSetupLabel
      // 
      this.m_morphSetupLabel.Location = new System.Drawing.Point(12, 240);
      this.m_morphSetupLabel.Name = "m_morphSetupLabel";
      this.m_morphSetupLabel.Size = new System.Drawing.Size(456, 28);
      // 
      // m_toMorphSetupButton
      // 
      this.m_toMorphSetupButton.Location = new System.Drawing.Point(12, 272);
      this.m_toMorphSetupButton.Name = "m_toMorphSetupButton";
      this.m_toMorphSetupButton.Size = new System.Drawing.Size(140, 24);
      this.m_toMorphSetupButton.Text = "Sound settings";
      this.m_toMorphSetupButton.Click += new System.EventHandler(this.LaunchMorphSetupButton_Click);
      // 
      // m_morphSetupHomeLink
      // 
      this.m_morphSetupHomeLink.Location = new System.Drawing.Point(160, 276);
      this.m_morphSetupHomeLink.Name = "m_morphSetupHomeLink";
      this.m_morphSetupHomeLink.Size = new System.Drawing.Size(200, 16);
      this.m_morphSetupHomeLink.TabStop = true;
      this.m_morphSetupHomeLink.Text = "Setup help";
      this.m_morphSetupHomeLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.MorphSetupHomeLink_LinkClicked);
      // 
      // m_testGroup
      // 
      this.m_testGroup.Controls.Add(this.m_testLabel);
      this.m_testGroup.Controls.Add(this.m_readLabel);
      this.m_testGroup.Controls.Add(this.m_scriptPanel);
      this.m_testGroup.Controls.Add(this.m_testIndicatorPanel);
      this.m_testGroup.Controls.Add(this.m_levelLabel);
      this.m_testGroup.Controls.Add(this.m_testButton);
      this.m_testGroup.Location = new System.Drawing.Point(12, 64);
      this.m_testGroup.Name = "m_testGroup";
      this.m_testGroup.Size = new System.Drawing.Size(456, 140);
      this.m_testGroup.TabStop = false;
      this.m_testGroup.Text = "Microphone test";
      // 
      // m_testLabel
      // 
      this.m_testLabel.Location = new System.Drawing.Point(8, 16);
      this.m_testLabel.Name = "m_testLabel";
      this.m_testLabel.Size = new System.Drawing.Size(440, 16);
      // 
      // m_readLabel
      // 
      this.m_readLabel.Location = new System.Drawing.Point(8, 36);
      this.m_readLabel.Name = "m_readLabel";
      this.m_readLabel.Size = new System.Drawing.Size(360, 16);
      // 
      // m_scriptPanel
      // 
      this.m_scriptPanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.m_scriptPanel.Controls.Add(this.m_scriptControl);
      this.m_scriptPanel.Location = new System.Drawing.Point(8, 56);
      this.m_scriptPanel.Name = "m_scriptPanel";
      this.m_scriptPanel.Size = new System.Drawing.Size(360, 76);
      this.m_scriptPanel.Click += new System.EventHandler(this.SoulPanel_Click);
      // 
      // m_scriptControl
      // 
      this.m_scriptControl.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.m_scriptControl.Dock = System.Windows.Forms.DockStyle.Fill;
      this.m_scriptControl.Name = "m_scriptControl";
      this.m_scriptControl.ReadOnly = true;
      // 
      // m_testIndicatorPanel
      // 
      this.m_testIndicatorPanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.m_testIndicatorPanel.Location = new System.Drawing.Point(376, 56);
      this.m_testIndicatorPanel.Name = "m_testIndicatorPanel";
      this.m_testIndicatorPanel.Size = new System.Drawing.Size(20, 20);
      // 
      // m_levelLabel
      // 
      this.m_levelLabel.Location = new System.Drawing.Point(400, 58);
      this.m_levelLabel.Name = "m_levelLabel";
      this.m_levelLabel.Size = new System.Drawing.Size(48, 16);
      // 
      // m_testButton
      // 
      this.m_testButton.Location = new System.Drawing.Point(376, 100);
      this.m_testButton.Name = "m_testButton";
      this.m_testButton.Size = new System.Drawing.Size(72, 24);
      this.m_testButton.Text = A.StringTable.Get(7220);
      this.m_testButton.Click += new System.EventHandler(this.TestButton_Click);
      this.m_testButton.MouseDown += new System.Windows.Forms.MouseEventHandler(this.TestButton_MouseDown);
      // 
      // m_replayGroup
      // 
      this.m_replayGroup.Controls.Add(this.m_replayLabel);
      this.m_replayGroup.Controls.Add(this.m_replayButton);
      this.m_replayGroup.Controls.Add(this.m_replayButtonStatus);
      this.m_replayGroup.Controls.Add(this.m_retryLink);
      this.m_replayGroup.Controls.Add(this.m_noteLabel);
      this.m_replayGroup.Location = new System.Drawing.Point(12, 210);
      this.m_replayGroup.Name = "m_replayGroup";
      this.m_replayGroup.Size = new System.Drawing.Size(456, 96);
      this.m_replayGroup.TabStop = false;
      this.m_replayGroup.Text = "Replay";
      // 
      // m_replayLabel
      // 
      this.m_replayLabel.Location = new System.Drawing.Point(8, 16);
      this.m_replayLabel.Name = "m_replayLabel";
      this.m_replayLabel.Size = new System.Drawing.Size(440, 16);
      // 
      // m_replayButton
      // 
      this.m_replayButton.Enabled = false;
      this.m_replayButton.Location = new System.Drawing.Point(8, 38);
      this.m_replayButton.Name = "m_replayButton";
      this.m_replayButton.Size = new System.Drawing.Size(88, 24);
      this.m_replayButton.Text = A.StringTable.Get(14119);
      this.m_replayButton.Click += new System.EventHandler(this.ReplayButton_Click);
      // 
      // m_replayButtonStatus
      // 
      this.m_replayButtonStatus.Location = new System.Drawing.Point(104, 42);
      this.m_replayButtonStatus.Name = "m_replayButtonStatus";
      this.m_replayButtonStatus.Size = new System.Drawing.Size(200, 16);
      this.m_replayButtonStatus.Visible = false;
      // 
      // m_retryLink
      // 
      this.m_retryLink.Location = new System.Drawing.Point(312, 42);
      this.m_retryLink.Name = "m_retryLink";
      this.m_retryLink.Size = new System.Drawing.Size(136, 16);
      this.m_retryLink.TabStop = true;
      this.m_retryLink.Text = "Help";
      this.m_retryLink.Visible = false;
      this.m_retryLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.LinkLabel_LinkClicked);
      this.m_retryLink.TextChanged += new System.EventHandler(this.LinkLabel_TextChanged);
      this.m_retryLink.HelpRequested += new System.Windows.Forms.HelpEventHandler(this.LinkLabel_Help);
      // 
      // m_noteLabel
      // 
      this.m_noteLabel.Location = new System.Drawing.Point(8, 68);
      this.m_noteLabel.Name = "m_noteLabel";
      this.m_noteLabel.Size = new System.Drawing.Size(440, 20);
      // 
      // m_trainLabel
      // 
      this.m_trainLabel.Cursor = System.Windows.Forms.Cursors.Hand;
      this.m_trainLabel.Font = new System.Drawing.Font(this.Font, System.Drawing.FontStyle.Underline);
      this.m_trainLabel.ForeColor = System.Drawing.Color.Blue;
      this.m_trainLabel.Location = new System.Drawing.Point(12, 72);
      this.m_trainLabel.Name = "m_trainLabel";
      this.m_trainLabel.Size = new System.Drawing.Size(456, 24);
      this.m_trainLabel.Text = "Train";
      this.m_trainLabel.Click += new System.EventHandler(this.TrainButton_Click);
      // 
      // m_hintLabel
      // 
      this.m_hintLabel.Location = new System.Drawing.Point(12, 104);
      this.m_hintLabel.Name = "m_hintLabel";
      this.m_hintLabel.Size = new System.Drawing.Size(456, 40);
      // 
      // m_trainer
      // 
      this.m_trainer.Location = new System.Drawing.Point(12, 152);
      this.m_trainer.Name = "m_trainer";
      this.m_trainer.Size = new System.Drawing.Size(456, 48);
      // 
      // m_morphTitleLabel
      // 
      this.m_morphTitleLabel.Location = new System.Drawing.Point(12, 72);
      this.m_morphTitleLabel.Name = "m_morphTitleLabel";
      this.m_morphTitleLabel.Size = new System.Drawing.Size(220, 16);
      this.m_morphTitleLabel.Text = "Morph";
      // 
      // m_micPicture
      // 
      this.m_micPicture.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.m_micPicture.Cursor = System.Windows.Forms.Cursors.Hand;
      this.m_micPicture.Location = new System.Drawing.Point(12, 92);
      this.m_micPicture.Name = "m_micPicture";
      this.m_micPicture.Size = new System.Drawing.Size(64, 64);
      this.m_micPicture.TabStop = false;
      this.m_micPicture.Click += new System.EventHandler(this.MorphButton_Click);
      // 
      // m_morphLabel
      // 
      this.m_morphLabel.Location = new System.Drawing.Point(84, 92);
      this.m_morphLabel.Name = "m_morphLabel";
      this.m_morphLabel.Size = new System.Drawing.Size(148, 64);
      this.m_morphLabel.Text = A.StringTable.Get(13299);
      // 
      // m_playTitleLabel
      // 
      this.m_playTitleLabel.Location = new System.Drawing.Point(248, 72);
      this.m_playTitleLabel.Name = "m_playTitleLabel";
      this.m_playTitleLabel.Size = new System.Drawing.Size(220, 16);
      this.m_playTitleLabel.Text = "Play";
      // 
      // m_speakerPicture
      // 
      this.m_speakerPicture.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.m_speakerPicture.Cursor = System.Windows.Forms.Cursors.Hand;
      this.m_speakerPicture.Location = new System.Drawing.Point(248, 92);
      this.m_speakerPicture.Name = "m_speakerPicture";
      this.m_speakerPicture.Size = new System.Drawing.Size(64, 64);
      this.m_speakerPicture.TabStop = false;
      this.m_speakerPicture.Click += new System.EventHandler(this.PlayButton_Click);
      // 
      // m_playLabel
      // 
      this.m_playLabel.Location = new System.Drawing.Point(320, 92);
      this.m_playLabel.Name = "m_playLabel";
      this.m_playLabel.Size = new System.Drawing.Size(148, 64);
      this.m_playLabel.Text = A.StringTable.Get(13195);
      // 
      // m_statusLabel
      // 
      this.m_statusLabel.Location = new System.Drawing.Point(12, 176);
      this.m_statusLabel.Name = "m_statusLabel";
      this.m_statusLabel.Size = new System.Drawing.Size(456, 40);
      // 
      // m_testImpulseTimer
      // 
      this.m_testImpulseTimer.SynchronizingObject = this;
      this.m_testImpulseTimer.Elapsed += new System.Timers.ElapsedEventHandler(this.TestImpulseTimer_Tick);
      // 
      // m_replayTimer
      // 
      this.m_replayTimer.SynchronizingObject = this;
      this.m_replayTimer.Elapsed += new System.Timers.ElapsedEventHandler(this.ReplayTimer_Tick);
      // 
      // m_testTimer
      // 
      this.m_testTimer.SynchronizingObject = this;
      // 
      // m_showCheckbox
      // 
      this.m_showCheckbox.Location = new System.Drawing.Point(12, 316);
      this.m_showCheckbox.Name = "m_showCheckbox";
      this.m_showCheckbox.Size = new System.Drawing.Size(300, 20);
      this.m_showCheckbox.Text = "Show this guide at start";
      this.m_showCheckbox.CheckedChanged += new System.EventHandler(this.ShowCheckbox_CheckedChanged);
      // 
      // m_jrHelpLabel
      // 
      jrHelpLink.Location = new System.Drawing.Point(12, 346);
      jrHelpLink.Name = "m_jrHelpLabel";
      jrHelpLink.Size = new System.Drawing.Size(120, 16);
      jrHelpLink.TabStop = true;
      jrHelpLink.Text = "Help";
      jrHelpLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.JrHelpLink_LinkClicked);
      // 
      // m_closeButton
      // 
      this.m_closeButton.Location = new System.Drawing.Point(388, 342);
      this.m_closeButton.Name = "m_closeButton";
      this.m_closeButton.Size = new System.Drawing.Size(80, 24);
      this.m_closeButton.Text = "Close";
      this.m_closeButton.Click += new System.EventHandler(this.CloseButton_Click);
      // 
      // WelcomeDialog
      // 
      this.CancelButton = this.m_closeButton;
      this.ClientSize = new System.Drawing.Size(480, 376);
      this.Controls.Add(this.m_headerLabel);
      this.Controls.Add(this.m_headerPicture);
      this.Controls.Add(this.m_introLabel);
      this.Controls.Add(this.m_stepOneLabel);
      this.Controls.Add(this.m_stepTwoLabel);
      this.Controls.Add(this.m_stepThreeLabel);
      this.Controls.Add(this.m_logoPicture);
      this.Controls.Add(this.m_morphSetupLabel);
      this.Controls.Add(this.m_toMorphSetupButton);
      this.Controls.Add(this.m_morphSetupHomeLink);
      this.Controls.Add(this.m_testGroup);
      this.Controls.Add(this.m_replayGroup);
      this.Controls.Add(this.m_trainLabel);
      this.Controls.Add(this.m_hintLabel);
      this.Controls.Add(this.m_trainer);
      this.Controls.Add(this.m_morphTitleLabel);
      this.Controls.Add(this.m_micPicture);
      this.Controls.Add(this.m_morphLabel);
      this.Controls.Add(this.m_playTitleLabel);
      this.Controls.Add(this.m_speakerPicture);
      this.Controls.Add(this.m_playLabel);
      this.Controls.Add(this.m_statusLabel);
      this.Controls.Add(this.m_showCheckbox);
      this.Controls.Add(this.m_jrHelpLabel);
      this.Controls.Add(this.m_closeButton);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "WelcomeDialog";
      this.ShowInTaskbar = false;
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = System.Windows.Forms.Application.ProductName;
      this.Load += new System.EventHandler(this.WelcomeDialog_Load);
      ((System.ComponentModel.ISupportInitialize)(this.m_headerPicture)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_logoPicture)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_micPicture)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_speakerPicture)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_testImpulseTimer)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_replayTimer)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.m_testTimer)).EndInit();
      this.m_testGroup.ResumeLayout(false);
      this.m_replayGroup.ResumeLayout(false);
      this.m_scriptPanel.ResumeLayout(false);
      this.ResumeLayout(false);
    }
    #endregion

    private void CloseButton_Click(object sender, System.EventArgs e)
    {
      this.Close();
    }

    private void ShowCheckbox_CheckedChanged(object sender, System.EventArgs e)
    {
      // Writes through on every change. This includes the change caused when Load copies the
      // stored setting into the box, which writes the same value back.
      MorphSettings.MainSettings.ShowWelcomeDialog = m_showCheckbox.Checked;
    }

    protected override void Dispose(bool disposing)
    {
      if( disposing && components != null )
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    //////////////////////////////////////////////////////////////////////
    // Private functions

    private void WelcomeDialog_Load(object sender, System.EventArgs e)
    {      
      g_scriptText    = A.StringTable.Get(14787);
      g_scriptWordArray = new ArrayList();
      // Splitting on single spaces yields empty entries for repeated spaces; those are dropped.
      // For example, "a  b" gives "a", "", "b", and two words are kept.
      foreach (string s in g_scriptText.Split(' '))
      {
        if (s.Length > 0)
        {
          g_scriptWordArray.Add(s);
        }
      }

      m_showCheckbox.Checked = MorphSettings.MainSettings.ShowWelcomeDialog;
      m_scriptControl.SelectionAlignment = HorizontalAlignment.Center;

      // On Windows versions whose major number is above 5, the sound-settings button is hidden.
      if (Environment.OSVersion.Version.Major > 5)
      {
        m_toMorphSetupButton.Visible = false;
      }
    }
    
    private void MorphStatusCallback(object source, bool isReady)
    {
      // marshal to right threading context
      if (this.InvokeRequired)
      {
        MorphStatusHandler outerCallback = new MorphStatusHandler(MorphStatusCallback);
        // The call is reposted asynchronously on the UI thread and this call returns. The repost
        // then finds InvokeRequired false and runs the label updates.
        this.BeginInvoke(outerCallback, new object[] {source, isReady});
        return;
      }

      if (isReady)
      {
        m_morphLabel.Text = A.StringTable.Get(14878);
        m_playLabel.Text = A.StringTable.Get(14921);
      }
      else
      {
        m_morphLabel.Text = A.StringTable.Get(13299);
        m_playLabel.Text = A.StringTable.Get(13195);
      }

      // Runs after the labels change so the controller can refresh its own state.
      m_morphController.UpdateStatus();
    }

    private void MorphButton_Click(object sender, System.EventArgs e)
    {
      if (!m_isBusy)
      {
        m_morphController.StartMorph(m_origAudio);
      }
    }

    private void PlayButton_Click(object sender, System.EventArgs e)
    {
      if (!m_isBusy)
      {
        m_morphController.StartPlay(m_morphedAudio);
      }
    }

    private void VoiceMorph_UserTrain(object sender, VoiceMorphEventArgs e)
    {
      if (m_testImpulseTimer.Enabled)
      {
        this.TestStop();
      }
    }

    private void VoiceMorph_LiveChange(object sender, VoiceMorphEventArgs e)
    {
      if (m_testImpulseTimer.Enabled)
      {
        this.TestStop();
      }
    }

    private void Page_Shown(object sender, EventArgs e)
    {
      // Next is enabled only when a test has finished and the recording file is on disk. Every
      // other case disables it.
      if (m_testCompleted)
      {
        if (System.IO.File.Exists(m_wordFile))
        {
          m_morphController.NextEnabled = true;
          return;
        }
      }

      m_morphController.NextEnabled = false;
    }

    private void TrainButton_Click(object sender, EventArgs e)
    {
      // Back and Next are disabled before training starts, so the wizard cannot leave the page
      // while the trainer runs.
      m_morphController.BackEnabled = false;
      m_morphController.NextEnabled = false;

      if (System.IO.File.Exists(m_wordFile))
      {
        string title = A.StringTable.Get(11243);
        string profilePath = MorphPaths.Current.GetProfileDirectory();
        // The target path is built from the profile directory, the title and two table strings.
        profilePath = String.Concat(profilePath, A.StringTable.Get(7981), title, A.StringTable.Get(11266));
        // Overwrite is allowed, so retraining replaces an earlier copy of the same profile file.
        System.IO.File.Copy(m_wordFile, profilePath, true);

        ZalriDor.VoiceMorph.LearningProfile profile = new ZalriDor.VoiceMorph.LearningProfile();
        profile.FilePath = profilePath;
        profile.Title = title;
        profile.Description = A.StringTable.Get(11275);

        m_trainer.Profile = profile;
        m_trainer.Mode = LearningSettings.Current.Mode;
        m_trainer.VoiceMorph = m_voiceMorph;
        m_trainer.Start();
        return;
      }

      // Without a recording there is nothing to train on, so the user is told and sent back to the
      // test page.
      MessageBox.Show(A.StringTable.Get(15006));
      m_morphController.GoBack();
    }

    private void LinkLabel_TextChanged(object sender, System.EventArgs e)
    {
    }

    private void LinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      try
      {
        int tag = HelpState.m_hintId;
        // The current hint id is formatted into a table URL template. Any failure, from formatting
        // or from opening the link, ends in the same message box.
        string url = String.Format(A.StringTable.Get(15067), tag);
        A.LinkOpener.OpenLink(this, url);
      }  
      catch 
      {
        MessageBox.Show(this, A.StringTable.Get(10162), A.StringTable.Get(10263));
      }       
    }

    private void LinkLabel_Help(object sender, HelpEventArgs e)
    {
      try
      {
        int tag = HelpState.m_hintId;
        string url = String.Format(A.StringTable.Get(15211), tag);
        A.LinkOpener.OpenLink(this, url);
      }  
      catch 
      {
        MessageBox.Show(this, A.StringTable.Get(10162), A.StringTable.Get(10263));
      }

      // Marks the help request handled, so the default help processing does not also run.
      e.Handled = true;
    }

    /// <summary>
    /// Handles Click for the test button. Recording itself is started and stopped in
    /// TestButton_MouseDown. Here Back and Cancel are turned off, and TestStop turns them back on.
    /// </summary>
    private void TestButton_Click(object sender, EventArgs e)
    {
      m_morphController.BackEnabled = false;
      m_morphController.CancelEnabled = false;
    }

    // Live level indicator update
    private void TestImpulseTimer_Tick(object sender, System.Timers.ElapsedEventArgs e)
    {
      m_testImpulseTime += TEST_IMPULSE_INTERVAL;

      if (m_testImpulseTime > TEST_IMPULSE_MAX)
      {        
        m_testImpulseTimer.Enabled = false;
        this.TestStop(); 
        return;
      }

      float level = m_voiceMorph.GetVadLevel();
      // The 0 to 1 level is scaled by 32000 into both replay thresholds. A level of 0.5 gives
      // 16000.
      m_replayData.m_startThreshold = level * 32000.0f;
      m_replayData.m_endThreshold = level * 32000.0f;

      if (m_testHadImpulse == false)
      {
        // A level above 0.30 also passes the 0.15 test below. For example, 0.4 calls UpdateText(3)
        // and then UpdateText(2), so the script ends in the level-2 colour.
        if (level > 0.30)
        {
          this.UpdateText(3);
        }

        if (level > 0.15)
        {
          this.UpdateText(2);
          // From here on this block is skipped, but the thresholds above keep tracking the level
          // until the test stops.
          m_testHadImpulse = true;
          m_testIndicatorPanel.BackColor = Color.Green;
        }
        else if (level > 0.01)
        {
          // For example, 0.05 gives level 1, while 0.01 or below gives level 0 and grey text.
          this.UpdateText(1);
        }
        else
        {
          this.UpdateText(0);
        }
      }
    }

    // End morph test by stopping timers and resetting
    private void TestStop()
    {
      m_testImpulseTimer.Enabled = false;

      // Capture is stopped before the UI is updated, so the recording file is finished when Replay
      // is enabled below.
      m_voiceMorph.VoiceMorphStop();

      // Thresholds return to zero so the replay indicator no longer reflects live input.
      m_replayData.m_startThreshold = 0;
      m_replayData.m_endThreshold = 0;

      if (m_testHadImpulse == false)
      {
        m_replayButtonStatus.Text = A.StringTable.Get(15389);
        m_replayButtonStatus.ForeColor = Color.Red;
        m_retryLink.Visible = true;
        m_replayButtonStatus.Visible = true;
      }
      else
      {
        m_replayButtonStatus.Text = A.StringTable.Get(15418);
        m_replayButtonStatus.ForeColor = Color.Green;
        m_retryLink.Visible = false;
        m_replayButtonStatus.Visible = true;
      }

      m_testButton.Text = A.StringTable.Get(7220);
      m_replayButton.Enabled = true;
      // The test counts as completed and Next is enabled whether or not speech was detected. Only
      // the status text and the retry link differ. Back and Cancel, disabled by the test button,
      // come back too.
      m_testCompleted = true;
      m_morphController.NextEnabled = true;
      m_morphController.BackEnabled = true;
      m_morphController.CancelEnabled = true;
    }

    /// <summary>
    /// Stops the timer and playback and restores the button label. It is reached from the button,
    /// when it shows its stop label, and from the timer's end of clip.
    /// </summary>
    private void ReplayClear()
    {
      m_replayTimer.Stop();
      m_replayTimer.Enabled = false;
      m_voiceMorph.StopPlay();
      m_replayButton.Text = A.StringTable.Get(14119);
    }

    // End fragment playback by stopping timers and resetting buton
    private void ReplayTimer_Tick(object sender, System.Timers.ElapsedEventArgs e)
    {
      this.ReplayClear();
    }

    private void ReplayButton_Click(object sender, EventArgs e)
    {
      // The button's current label serves as its state: the stop label means playback is running.
      if (m_replayButton.Text == A.StringTable.Get(15439))
      {
        this.ReplayClear();
      }
      else
      {
        if (System.IO.File.Exists(m_wordFile))
        {
          // Playback starts only if a recording exists; otherwise the click does nothing.
          m_voiceMorph.Play(m_wordFile, this, MorphSettings.MainSettings.PlaybackDevice, 1.0);
          m_replayButton.Text = A.StringTable.Get(15439);
          System.IO.FileInfo fi = new System.IO.FileInfo(m_wordFile);
          // Sets the replay length to the file size divided by 88200 bytes per second (44.1 kHz
          // 16-bit mono, as recorded), in milliseconds, with a floor of one second. For example,
          // 176400 bytes gives 2 s, so 2000 ms, and any file under 88200 bytes gives 1000 ms.
          m_replayTimer.Interval = Math.Max(1, (fi.Length / 88200.0)) * 1000;
          m_replayTimer.Enabled = true;
          m_replayTimer.Start();
        }
      }
    }

    // Mouse down on live test initiating play
    private void TestButton_MouseDown(object sender, EventArgs e)
    {
      // The running impulse timer marks an active test, so the same press either starts a test or
      // stops the current one.
      if (m_testImpulseTimer.Enabled != true)
      {
        // Settings for the test capture: overall morph at 1.0, vowel and consonant morph and all
        // pitch values at zero, pitch order 30, with smoothing off.
        MorphData fragData = new MorphData();
        fragData.m_overallMorph = 1.0F;
        fragData.m_vowelMorph = 0;
        fragData.m_consonantMorph = 0;
        fragData.m_pitch = 0.0F;
        fragData.m_loPitch = 0.0F;
        fragData.m_hiPitch = 0.0F;
        fragData.m_pitchOrder = 30;
        fragData.m_morphEnabled = true;
        fragData.m_morphFilter = 0;
        fragData.m_smoothOctaves = false;
        fragData.m_smoothPitch = false;
        // Captures up to 15 seconds at 44100 Hz, 16 bits, one channel, into the recording file.
        // The replay length estimate relies on this format.
        m_voiceMorph.VoiceMorphStart(m_wordFile, m_recordDevice, fragData,
            15 /*captureSeconds*/, false, 44100.0F, 16, 1);
        m_testImpulseTime = 0;
        m_testImpulseTimer.Interval = TEST_IMPULSE_INTERVAL;
        m_testImpulseTimer.AutoReset = true;
        m_testImpulseTimer.Enabled = true;
        m_testImpulseTimer.Start();
        m_testButton.Text = A.StringTable.Get(15439);
        m_replayButton.Enabled = false;
        // All per-test state is reset so a retry starts clean: impulse latch, status text, retry
        // link, indicator colour and script colour.
        m_testHadImpulse = false;
        m_replayButtonStatus.Visible = false;
        m_retryLink.Visible = false;
        m_testIndicatorPanel.BackColor = SystemColors.Control;
        this.UpdateText(0);
      }
      else
      {
        this.TestStop();
      }
    }

    /// <summary>
    /// Maps a level to a text colour: 3 red, 2 light green, 1 olive, and any other value grey. The
    /// whole script text is selected, coloured, rewritten and selected again, up to 32000
    /// characters, and kept centred.
    /// </summary>
    void UpdateText(int level)
    {
      m_scriptControl.SelectionStart = 0;
      m_scriptControl.SelectionLength = 32000;

      if (level == 3)
      {
        m_scriptControl.SelectionColor = Color.FromArgb(255,0,0);
      }
      else if (level == 2)
      {
        m_scriptControl.SelectionColor = Color.FromArgb(100,255,100);
      }
      else if (level == 1)
      {
        m_scriptControl.SelectionColor = Color.FromArgb(150,150,70);
      }
      else
      {
        m_scriptControl.SelectionColor = Color.Gray;
      }

      m_scriptControl.Text = g_scriptText;
      m_scriptControl.SelectionStart = 0;
      m_scriptControl.SelectionLength = 32000;
      m_scriptControl.SelectionAlignment = HorizontalAlignment.Center;
    }

    private void SoulPanel_Click(object sender, EventArgs e)
    {
    }

    private void HeaderPanel_Click(object sender, EventArgs e)
    {
    }

    private void MorphSetupHomeLink_LinkClicked(object sender, EventArgs e)
    {
      try
      {
        // First tries a program with an argument. If that start throws, it tries a single target.
        // If both throw, an error message is shown.
        System.Diagnostics.Process.Start(A.StringTable.Get(15448), A.StringTable.Get(15473));
      }
      catch
      {
        try
        {
          System.Diagnostics.Process.Start(A.StringTable.Get(15486));
        }
        catch
        {
          System.Windows.Forms.MessageBox.Show(A.StringTable.Get(15507), A.StringTable.Get(15753));          
        }
      }
    }

    private void LaunchMorphSetupButton_Click(object sender, EventArgs e)
    {
      try
      {
        RegistryKey rootKey = Registry.CurrentUser;

        if (rootKey != null)
        {
          // The subkey is opened writable, or created when missing, before the values are written.
          RegistryKey softwareKey  = rootKey.OpenSubKey(A.StringTable.Get(7135), true);
          if (softwareKey == null)
          {
            softwareKey = rootKey.CreateSubKey(A.StringTable.Get(7135));
          }

          if (softwareKey != null)
          {
            // Two values get the same table string, and two more get the integer 0.
            softwareKey.SetValue(A.StringTable.Get(7220), A.StringTable.Get(7233));
            softwareKey.SetValue(A.StringTable.Get(7286), A.StringTable.Get(7233));

            softwareKey.SetValue(A.StringTable.Get(7329), 0);
            softwareKey.SetValue(A.StringTable.Get(7356), 0);
            softwareKey.Close();
          }
        }

        // The process argument is chosen by the Windows major version, with above 5 taking the
        // first.
        if (Environment.OSVersion.Version.Major > 5)
        {
          System.Diagnostics.Process.Start(A.StringTable.Get(7419), A.StringTable.Get(7434));
        }
        else
        {
          System.Diagnostics.Process.Start(A.StringTable.Get(7419), A.StringTable.Get(7459));
        }
      }
      catch(Exception exc)
      {
        // Any failure in the registry writes or the process start is shown with the exception's
        // message appended.
        System.Windows.Forms.MessageBox.Show(A.StringTable.Get(7484) + exc.Message, A.StringTable.Get(7650));
      }
    }

    private void JrHelpLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      int tag = HelpState.m_hintId;
      // Builds the help URL from the current hint id and a table template, then opens it with this
      // form as owner.
      string url = String.Format(A.StringTable.Get(15794), tag);
      A.LinkOpener.OpenLink(this, url);
    }
  }
}
