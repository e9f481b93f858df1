/*
 * Runs a modal dialog that records a key combination as a space-separated string such as "B
 * SHIFT". Assigning Engine clears the engine's hot keys, registers the preset and AV slots with
 * onHotKeyChanged as the callback, and sets initDone. After that, key presses in the textbox pass
 * through onKeyDown and processKey to rebuild keyResult, and a firing slot hot key replaces
 * keyResult with that slot's label. A 250 ms timer copies keyResult into the read-only textbox. OK
 * and Dispose clear the engine's hot keys, so Engine must be set before either runs.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Timers;

namespace A
{
	// ================================================================
	/// <summary>
	/// Dialog that captures the key sequence used to select one persona.
	/// </summary>
	public class HotKeyDialog : System.Windows.Forms.Form
	{
        /// <summary>
        /// Tokens written into keyResult for the modifier keys; onKeyDown finds them again by
        /// substring search.
        /// </summary>
        private const string SHIFT = "SHIFT";
        private const string CONTROL = "CNTRL";
        private System.Windows.Forms.Label getHotKeyMessage;
		private System.Windows.Forms.Button okButton;
		private System.Windows.Forms.Button cancelButton;
		private System.Windows.Forms.TextBox selectedKeyTextbox;
		private System.Timers.Timer updateTimer;
        private System.Windows.Forms.GroupBox separatorGroupBox;
		private System.Windows.Forms.Button clearButton;

        /// <summary>
        /// Preset slots take indices 100 to 131, which is 32 slots labelled 1 to 32.
        /// </summary>
        private const int FIRST_PRESET = 100;

        private const int NUM_PRESETS = 16 * 2;

		/// <summary>
		/// AV slots start at index 200, but registration begins at j = 2, so only indices 202 to
		/// 207 (labels 3 to 8) are registered.
		/// </summary>
		private const int FIRST_AV = 200;

		private const int NUM_AV = 8;

		private bool initDone = false;

		private MorphEngine engine = null;

		private string keyResult;

		/// <summary>
		/// Static, so every new dialog replaces the delegate that the next Engine assignment
		/// registers.
		/// </summary>
		private static KeyCallback hotKeyCallback = null;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

	    // ---------------------------------------------------------
		public HotKeyDialog()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			HelpForwarder.Attach(this);

			initDone = false;

			keyResult = String.Empty;

			hotKeyCallback = new KeyCallback(this.onHotKeyChanged);
		}

		// -----------------------------------------------------------------
		public MorphEngine Engine
		{
			set 
			{
				engine = value;
				engine.ClearHotKeys();

                // registering available hotkeys
                int i = FIRST_PRESET;
				// i and j move together, so index 100 + j carries label j + 1.
				for (int j= 0;j < NUM_PRESETS; j++, i++)
                {
                    engine.RegisterHotKey(this, i, string.Format(StringTable.Get(28758), j + 1), hotKeyCallback);
				}

				// i starts at FIRST_AV + 2 so that index minus FIRST_AV stays equal to j;
				// onHotKeyChanged depends on this to rebuild the same label.
				i = FIRST_AV + 2;
				for (int j= 2;j < NUM_AV; j++)
                {
                    engine.RegisterHotKey(this, i, string.Format(StringTable.Get(28771), j + 1), hotKeyCallback);
                    i++;
                }
				this.selectedKeyTextbox.Focus();
                // Set last so that key events raised while registering are ignored by
                // onHotKeySelection and HotKeyDialog_KeyDown.
                initDone = true;
            }
		}

		// -----------------------------------------------------------------
		public string SelectedKey
		{
			// Reads the value built by key presses or hot-key callbacks, not the textbox text,
			// which can lag behind by up to one timer tick.
			get { return this.keyResult; }
			set 
			{ 
				selectedKeyTextbox.Text = value;
				keyResult = value;
			}
		}

		// ----------------------------------------------------
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
                // Engine must have been assigned before disposal, since clearHotKeys dereferences
                // engine.
                this.clearHotKeys();
                this.updateTimer.Dispose();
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
			this.getHotKeyMessage = new System.Windows.Forms.Label();
			this.okButton = new System.Windows.Forms.Button();
			this.selectedKeyTextbox = new System.Windows.Forms.TextBox();
			this.cancelButton = new System.Windows.Forms.Button();
            this.updateTimer = new System.Timers.Timer();
            this.separatorGroupBox = new System.Windows.Forms.GroupBox();
            this.clearButton = new System.Windows.Forms.Button();
			((System.ComponentModel.ISupportInitialize)(this.updateTimer)).BeginInit();
			this.SuspendLayout();
			// 
			// getHotKeyMessage
			// 
            this.getHotKeyMessage.Location = new System.Drawing.Point(16, 16);
			this.getHotKeyMessage.Name = "getHotKeyMessage";
			this.getHotKeyMessage.Size = new System.Drawing.Size(272, 32);
			this.getHotKeyMessage.TabIndex = 0;
			this.getHotKeyMessage.Text = @"Press the keys you want to use...";
			// 
			// okButton
			// 
			this.okButton.Anchor = ( (System.Windows.Forms.AnchorStyles)( (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(136, 106);
			this.okButton.Name = "okButton";
			this.okButton.TabIndex = 1;
			this.okButton.Text = "OK";
			this.okButton.Click += new System.EventHandler(this.okButton_Click);
			// 
			// selectedKeyTextbox
			// 
			this.selectedKeyTextbox.Location = new System.Drawing.Point(8, 56);
			this.selectedKeyTextbox.Name = "selectedKeyTextbox";
			this.selectedKeyTextbox.ReadOnly = true;
			this.selectedKeyTextbox.Size = new System.Drawing.Size(280, 20);
			this.selectedKeyTextbox.TabIndex = 5;
			this.selectedKeyTextbox.Text = "";
			this.selectedKeyTextbox.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.selectedKeyTextbox.KeyDown += new System.Windows.Forms.KeyEventHandler(this.HotKeyDialog_KeyDown);
			// 
			// cancelButton
			// 
			this.cancelButton.Anchor = ( (System.Windows.Forms.AnchorStyles)( (System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Location = new System.Drawing.Point(216, 106);
			this.cancelButton.Name = "cancelButton";
			this.cancelButton.TabIndex = 6;
			this.cancelButton.Text = "Cancel";
			// 
			// updateTimer
			// 
			this.updateTimer.Enabled = true;
            this.updateTimer.Interval = 250;
			this.updateTimer.SynchronizingObject = this;
            this.updateTimer.Elapsed += new System.Timers.ElapsedEventHandler(this.updateTimerTick);
			// 
			// separatorGroupBox
			// 
            this.separatorGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.separatorGroupBox.Location = new System.Drawing.Point(8, 88);
            this.separatorGroupBox.Name = "separatorGroupBox";
            this.separatorGroupBox.Size = new System.Drawing.Size(280, 8);
            this.separatorGroupBox.TabIndex = 7;
            this.separatorGroupBox.TabStop = false;
			// 
			// clearButton
			// 
			this.clearButton.Location = new System.Drawing.Point(8, 106);
			this.clearButton.Name = "clearButton";
			this.clearButton.TabIndex = 8;
			this.clearButton.Text = "Clear";
            this.clearButton.Click += new System.EventHandler(this.clearButton_Click);
			// 
			// HotKeyDialog
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.cancelButton;
			this.ClientSize = new System.Drawing.Size(298, 141);
			this.ControlBox = false;
			this.Controls.Add(this.clearButton);
            this.Controls.Add(this.separatorGroupBox);
			this.Controls.Add(this.cancelButton);
			this.Controls.Add(this.selectedKeyTextbox);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.getHotKeyMessage);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "HotKeyDialog";
			this.ShowInTaskbar = false;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Define Key Sequence to Select One Persona";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.HotKeyDialog_KeyDown);
			this.Load += new System.EventHandler(this.HotKeyDialog_Load);
            this.HelpRequested += new HelpEventHandler(HotKeyDialog_HelpRequested);
			this.Activated += new System.EventHandler(this.HotKeyDialog_Activated);
			((System.ComponentModel.ISupportInitialize)(this.updateTimer)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion

		// -------------------------------------------------
		private void onHotKeySelection(object sender, KeyEventArgs e)
		{
			if (initDone)
				onKeyDown(e.KeyCode, true);
		}

		// -------------------------------------------------
		private void onHotKeyChanged(int index, int press)
		{
			// Reacts only when press is 1; any other press value leaves keyResult unchanged.
			if (1 == press)
				{
				// The AV range is tested first because every AV index is also at least
				// FIRST_PRESET. For example, 205 gives the AV label 6 and 131 gives the preset
				// label 32.
				if (index >= FIRST_AV)
				{
					keyResult = string.Format(StringTable.Get(28771), index - FIRST_AV + 1);
				}
				else if (index >= FIRST_PRESET)
				{
					keyResult = string.Format(StringTable.Get(28758), index - FIRST_PRESET + 1);
				}
			}
		}

		// -------------------------------------------------
		private void clearHotKeys()
		{
			engine.ClearHotKeys();
		}

		// -------------------------------------------------
		private void HotKeyDialog_Load(object sender, System.EventArgs e)
		{
		}

		// ---------------------------------------------------------
		private void processKey(string keyCode, bool setOrClear)
		{
			// Finds the position of keyCode among the current space-separated tokens. On an empty
			// keyResult, Split returns one empty token, so no real key matches it.
			bool found = false;
            string currentKeyResult = keyResult;
            int index = 0;
            string[] keyParts = currentKeyResult.Split(new char[] { ' ' });
            foreach (string key in keyParts)
            {
                if (keyCode == key)
                {
                    found = true;
                    break;
                }
                index++;
            }

            // When adding, a token that is already present is skipped, and a space goes in only
            // between tokens. For example, "SHIFT" plus "A" gives "SHIFT A".
            if (setOrClear && !found)
            {
                if (keyResult.Length > 0)
                {
                    keyResult += " ";
                }

                keyResult += keyCode;
            }
            else if (!setOrClear && found)
            {
                // When removing, every token except the one at the matched position is rebuilt,
                // and Trim drops the trailing space left by the loop.
                int index2 = 0;
                string newResult = "";
                foreach (string key in keyParts)
                {
                    if (index2 != index)
                    {
                        newResult += key + " ";
                    }
                    index2++;
                }
                keyResult = newResult.Trim();
            }
        }

        // -------------------------------------------------
        private void okButton_Click(object sender, System.EventArgs e)
        {
            // The dialog closes with DialogResult.OK through the button's setting; this handler
            // only releases the registered hot keys.
            clearHotKeys();
        }

		// -------------------------------------------------
		private void clearButton_Click(object sender, System.EventArgs e)
		{
			keyResult = string.Empty;
			selectedKeyTextbox.Text = string.Empty;
			// Focus returns to the textbox so further presses reach HotKeyDialog_KeyDown through its KeyDown
			// handler.
			selectedKeyTextbox.Focus();
		}

		// -------------------------------------------------
		private void HotKeyDialog_Activated(object sender, System.EventArgs e)
		{
			selectedKeyTextbox.Focus();
		}

		// -------------------------------------------------
		private void updateTimerTick(object sender, System.Timers.ElapsedEventArgs e)
		{
			// The timer's SynchronizingObject is the form, so this handler runs on the UI thread
			// and may touch the textbox directly. The textbox is rewritten only when the text
			// differs.
			if (selectedKeyTextbox.Text != keyResult)
			{
				selectedKeyTextbox.Text = keyResult;
				selectedKeyTextbox.Invalidate();
			}
		}

		// ---------------------------------------------------------
		private void HotKeyDialog_HelpRequested(object sender, HelpEventArgs hlpevent)
		{
			try
			{
				// The help command is built from a StringTable format filled with the product name
				// and product code.
				int objTypeId = UpgradePrompt.ProductCode;
				string topic = AppInfo.ProductName;

                string cmd = string.Format(StringTable.Get(26217), topic, objTypeId);
                LinkOpener.OpenLink(this, cmd);
            }
			catch
			{
				MessageBox.Show(this,  
					"Morph Help is not installed, or could not run",
					"Morph Help Launch Error"
					);
			}
			// Marked handled even after a failure, so the request is not passed on to other
			// handlers.
			hlpevent.Handled = true;
		}
    
        // ---------------------------------------------------------
        private void HotKeyDialog_KeyDown(object sender, KeyEventArgs e)
        {
            // Key presses are ignored until the Engine setter has finished registering slots.
            if (initDone)
                onKeyDown(e.KeyCode, true);
        }

        // -------------------------------------------------
        private void onKeyDown(Keys key, bool setOrClear)
        {
            string strKey = "";

            // Letters, F1 to F20 and the listed editing, OEM and keypad keys use their upper-cased
            // Keys name as the token. Other keys not handled below produce an empty string and are
            // ignored.
            if ((key >= Keys.A && key <= Keys.Z ||
                key >= Keys.F1 && key <= Keys.F20 ||
                Keys.Delete == key ||
                Keys.Insert == key ||
                Keys.Oemtilde == key ||
                Keys.OemSemicolon == key ||
                Keys.OemQuestion == key ||
                Keys.OemQuotes == key ||
                Keys.OemBackslash == key ||
                Keys.OemOpenBrackets == key ||
                Keys.OemCloseBrackets == key ||
                Keys.OemPipe == key ||
                Keys.Add == key ||
                Keys.Subtract == key))
            {
                strKey = key.ToString().ToUpper();
            }
            else if (key >= Keys.D0 && key <= Keys.D9)
            {
                // Digit keys are named D0 to D9, so dropping the first character leaves "0" to
                // "9".
                strKey = key.ToString().Substring(1);
            }
            else if (Keys.Shift == key || Keys.ShiftKey == key)
            {
                strKey = SHIFT;
            }
            else if (Keys.Control == key || Keys.ControlKey == key)
            {
                strKey = CONTROL;
            }

            if (0 < strKey.Length)
            {
                string currentKeyResult = keyResult;
                // The modifiers held in the old result are carried over, and every non-modifier
                // token is discarded. For example, "A SHIFT" followed by B becomes "B SHIFT", and
                // "A" followed by Shift becomes "SHIFT".
                bool bShift = -1 != currentKeyResult.IndexOf(SHIFT);
                bool bControl = -1 != currentKeyResult.IndexOf(CONTROL);
                // Clearing first means the new key always comes first. The modifiers are then
                // appended, and processKey skips the one that was just added. For example,
                // pressing Control on "CNTRL SHIFT" still gives "CNTRL SHIFT".
                keyResult = "";
                processKey(strKey, true);
                if (bShift == true)
                {
                    processKey(SHIFT, true);
                }
                if (bControl == true)
                {
                    processKey(CONTROL, true);
                }
            }
        }
	}
}
