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

  public class WelcomeDialog : System.Windows.Forms.Form
  {
    private VoiceMorphEngine m_voiceMorph;
    private System.Guid m_internalIterator;
    private string m_wordFile;
    private bool m_testCompleted;
    private const int TEST_IMPULSE_MAX = 15000;
    private const int TEST_IMPULSE_INTERVAL = 250;
    private int m_testImpulseTime;
    private bool m_isNaked;
    private int m_attemptCount;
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
      // Splitting on single spaces yields empty entries for repeated spaces, and these are
      // skipped.
      foreach (string s in g_scriptText.Split(' '))
      {
        if (s.Length > 0)
        {
          int r = g_scriptWordArray.Add(s);
        }
      }

      m_showCheckbox.Checked = MorphSettings.MainSettings.m_showWelcomeDialog;
      m_scriptControl.SelectionAlignment = HorizontalAlignment.Center;

      if (Environment.OSVersion.Version.Major > 5)
      {
        m_toMorphSetupButton.Visible = false;
      }
    }
    
    /// <summary>
    /// This can be raised off the UI thread. BeginInvoke reposts the call without blocking the
    /// caller, and the return makes sure the control updates below only run on the UI thread.
    /// </summary>
    private void MorphStatusCallback(object source, bool isReady)
    {
      // marshal to right threading context
      if (this.InvokeRequired)
      {
        MorphStatusHandler outerCallback = new MorphStatusHandler(MorphStatusCallback);
        IAsyncResult r = this.BeginInvoke(outerCallback, new object[] {source, isReady});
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

      m_morphController.UpdateStatus();
    }

    /// <summary>
    /// Clicks are ignored while the dialog is busy.
    /// </summary>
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

    /// <summary>
    /// A training request or a live change ends any running microphone test.
    /// </summary>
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

    /// <summary>
    /// Next is allowed only when a test has finished and its recording file still exists.
    /// </summary>
    private void Page_Shown(object sender, EventArgs e)
    {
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
      // Navigation stays disabled while training runs. With no recording, the user is told and
      // sent back a page.
      m_morphController.BackEnabled = false;
      m_morphController.NextEnabled = false;

      if (System.IO.File.Exists(m_wordFile))
      {
        string title = A.StringTable.Get(11243);
        string profilePath = MorphPaths.Current.GetProfileDirectory();
        profilePath = String.Concat(profilePath, A.StringTable.Get(7981), title, A.StringTable.Get(11266));
        // Overwrite is on, so training again replaces the profile file from an earlier run.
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

      DialogResult r = MessageBox.Show(A.StringTable.Get(15006));
      m_morphController.GoBack();
    }

    private void LinkLabel_TextChanged(object sender, System.EventArgs e)
    {
    }

    private void LinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      try
      {
        // The help address is formatted with the current hint id.
        int tag = HelpState.m_hintId;
        string url = String.Format(A.StringTable.Get(15067), tag);
        HelpContentDialog.Show(this, url);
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
        HelpContentDialog.Show(this, url);
      }  
      catch 
      {
        DialogResult r = MessageBox.Show(this, A.StringTable.Get(10162), A.StringTable.Get(10263));
      }

      // Marks the help request handled, so WinForms does not pass it on to parent controls.
      e.Handled = true;
    }

    private void TestButton_Click(object sender, EventArgs e)
    {
      m_morphController.BackEnabled = false;
      m_morphController.CancelEnabled = false;
    }

    // Live level indicator update
    private void TestImpulseTimer_Tick(object sender, System.Timers.ElapsedEventArgs e)
    {
      // Ticks come every 250 ms and the counter starts at zero, so 15000 is first exceeded on the
      // 61st tick (15250). The test then stops itself after about 15 seconds, the same length
      // passed as captureSeconds when capture starts.
      m_testImpulseTime += TEST_IMPULSE_INTERVAL;

      if (m_testImpulseTime > TEST_IMPULSE_MAX)
      {        
        m_testImpulseTimer.Enabled = false;
        this.TestStop(); 
        return;
      }

      float level = m_voiceMorph.GetVadLevel();
      // Scales the level by 32000 for both thresholds. For example, a level of 0.5 gives 16000.
      m_replayData.m_startThreshold = level * 32000.0f;
      m_replayData.m_endThreshold = level * 32000.0f;

      // Once speech has been detected, the meter text and the green indicator stay as they are for
      // the rest of the test.
      if (m_testHadImpulse == false)
      {
        if (level > 0.30)
        {
          this.UpdateText(3);
        }

        // A level above 0.15 counts as speech heard, above 0.01 as a faint signal, and anything at
        // or below 0.01 as silence.
        if (level > 0.15)
        {
          this.UpdateText(2);
          m_testHadImpulse = true;
          m_testIndicatorPanel.BackColor = Color.Green;
        }
        else if (level > 0.01)
        {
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

      m_voiceMorph.VoiceMorphStop();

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
      // the status text and the retry link differ.
      m_testCompleted = true;
      m_morphController.NextEnabled = true;
    }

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
      // The button text doubles as playback state. While it shows string 15439, playback is
      // running and a click stops it.
      if (m_replayButton.Text == A.StringTable.Get(15439))
      {
        this.ReplayClear();
      }
      else
      {
        if (System.IO.File.Exists(m_wordFile))
        {
          m_voiceMorph.Play(m_wordFile, this, MorphSettings.MainSettings.m_driver, 1.0);
          m_replayButton.Text = A.StringTable.Get(15439);
          System.IO.FileInfo fi = new System.IO.FileInfo(m_wordFile);
          // Sets the replay length to the file size divided by 44100 bytes per second, in
          // milliseconds, with a floor of one second. For example, 88200 bytes gives 2 s, so 2000
          // ms, and any file under 44100 bytes gives 1000 ms.
          m_replayTimer.Interval = Math.Max(1, (fi.Length / 44100.0)) * 1000;
          m_replayTimer.Enabled = true;
          m_replayTimer.Start();
        }
      }
    }

    // Mouse down on live test initiating play
    private void TestButton_MouseDown(object sender, EventArgs e)
    {
      if (m_testImpulseTimer.Enabled != true)
      {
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
        m_voiceMorph.VoiceMorphStart(m_wordFile, m_internalIterator, fragData,
            15 /*captureSeconds*/, false, 44100.0F, 16, 1);
        // The elapsed counter is reset before the timer is enabled, so the 15000 ms cap counts
        // from this start.
        m_testImpulseTime = 0;
        m_testImpulseTimer.Interval = TEST_IMPULSE_INTERVAL;
        m_testImpulseTimer.AutoReset = true;
        m_testImpulseTimer.Enabled = true;
        m_testImpulseTimer.Start();
        m_testButton.Text = A.StringTable.Get(15439);
        m_replayButton.Enabled = false;
        // These reset the result flag, the status and the indicator, so a retry does not keep the
        // previous outcome.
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

    void UpdateText(int a_isCity)
    {
      // The text is selected (up to 32000 characters) before the color is set and again after Text
      // is replaced, so the color and centering apply to the whole script.
      m_scriptControl.SelectionStart = 0;
      m_scriptControl.SelectionLength = 32000;

      if (a_isCity == 3)
      {
        m_scriptControl.SelectionColor = Color.FromArgb(255,0,0);
      }

      if (a_isCity == 2)
      {
        m_scriptControl.SelectionColor = Color.FromArgb(100,255,100);
      }
      else if (a_isCity == 1)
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
        // If the first launch fails, a second target is tried, and only if both fail is a message
        // shown.
        System.Diagnostics.Process p;        
        p = System.Diagnostics.Process.Start(A.StringTable.Get(15448), A.StringTable.Get(15473));
      }
      catch
      {
        try
        {
          System.Diagnostics.Process p = System.Diagnostics.Process.Start(A.StringTable.Get(15486));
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
          // Opens the key writable and creates it if missing. All values are written before the
          // setup process starts.
          RegistryKey softwareKey  = rootKey.OpenSubKey(A.StringTable.Get(7135), true);
          if (softwareKey == null)
          {
            softwareKey = rootKey.CreateSubKey(A.StringTable.Get(7135));
          }

          if (softwareKey != null)
          {
            softwareKey.SetValue(A.StringTable.Get(7220), A.StringTable.Get(7233));
            softwareKey.SetValue(A.StringTable.Get(7286), A.StringTable.Get(7233));

            softwareKey.SetValue(A.StringTable.Get(7329), 0);
            softwareKey.SetValue(A.StringTable.Get(7356), 0);
          }
        }

        // The setup tool gets a different argument when the OS major version is above 5, the same
        // check that hides this button on load.
        if (Environment.OSVersion.Version.Major > 5)
        {
          System.Diagnostics.Process p;        
          p = System.Diagnostics.Process.Start(A.StringTable.Get(7419), A.StringTable.Get(7434));
        }
        else
        {
          System.Diagnostics.Process p;        
          p = System.Diagnostics.Process.Start(A.StringTable.Get(7419), A.StringTable.Get(7459));
        }
      }
      catch(Exception exc)
      {
        System.Windows.Forms.MessageBox.Show(A.StringTable.Get(7484) + exc.Message, A.StringTable.Get(7650));
      }
    }

    private void JrHelpLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
    {
      int tag = HelpState.m_hintId;
      string url = String.Format(A.StringTable.Get(15794), tag);
      HelpContentDialog.Show(this, url);
    }
  }
}
