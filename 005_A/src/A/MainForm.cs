using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ZalriDor.PersonalVoice;
using ZalriDor.VoiceMorph;

namespace A
{
	/// <summary>
	/// The main window: the menu bar, the caption panel with the current preset's name, the preset
	/// list with its scroll bar, and the text elements of the skin. It owns the engine and hands
	/// it on.
	/// </summary>
	public class MainForm : Form
	{
		private SkinMenuBar menuBar;
		private SkinnedCaptionPanel captionPanel;
		private PresetListView presetList;
		private VerticalScrollBar listScrollBar;
		private ArrayList textElements = new ArrayList();
		private MorphEngine engine = new MorphEngine();
		private TabControl views;
		private TrackBar[] eqBands = new TrackBar[10];
		private ComboBox eqPresetList;
		private Button eqSave;
		private Button eqRemove;
		private EqualizerPresets eqPresets = new EqualizerPresets();
		private ListBox soundList;

		[STAThread]
		static void Main()
		{
			AssemblyResolver.Initialize();
			Start();
		}

		// Separate from Main, so nothing here is resolved before the resolver is in place.
		static void Start()
		{
			AppPrefs.Instance.Load();
			new UpgradePrompt();
			PresetManager.Instance.Load();
			Application.EnableVisualStyles();
			ProcessUtil.AttemptApplicationStart(new MainForm());
		}

		public MainForm()
		{
			InitializeComponent();
			InitializeViews();
			this.menuBar.MainForm = this;
			this.presetList.ItemSelected += new ItemSelectedHandler(this.presetList_ItemSelected);
			this.listScrollBar.Scroll += new ScrollActionHandler(this.listScrollBar_Scroll);
		}

		public MorphEngine Engine
		{
			get { return engine; }
		}

		private void InitializeComponent()
		{
			this.menuBar = new SkinMenuBar();
			this.captionPanel = new SkinnedCaptionPanel();
			this.presetList = new PresetListView();
			this.listScrollBar = new VerticalScrollBar();
			this.SuspendLayout();
			this.menuBar.Location = new Point(0, 0);
			this.menuBar.Size = new Size(300, 24);
			this.captionPanel.Location = new Point(8, 32);
			this.captionPanel.Size = new Size(284, 28);
			this.presetList.Location = new Point(8, 68);
			this.presetList.Size = new Size(266, 320);
			this.presetList.BackColor = SystemColors.Window;
			this.listScrollBar.Location = new Point(276, 68);
			this.listScrollBar.Size = new Size(16, 320);
			this.ClientSize = new Size(300, 416);
			this.Controls.Add(this.menuBar);
			this.Controls.Add(this.captionPanel);
			this.Controls.Add(this.presetList);
			this.Controls.Add(this.listScrollBar);
			this.Text = Application.ProductName;
			this.Load += new EventHandler(this.MainForm_Load);
			this.Closing += new System.ComponentModel.CancelEventHandler(this.MainForm_Closing);
			this.ResumeLayout(false);
		}

		private void MainForm_Load(object sender, EventArgs e)
		{
			UIEvents.Instance.CloseRequested += new CloseRequestedHandler(this.OnCloseRequested);
			UIEvents.Instance.ResetRequested += new ResetRequestedHandler(this.OnResetRequested);
			UIEvents.Instance.PresetsChanged += new PresetsChangedHandler(this.OnPresetsChanged);
			UIEvents.Instance.PresetSelected += new PresetSelectedHandler(this.OnPresetSelected);
			AppPrefs prefs = AppPrefs.Instance;
			if (!prefs.AppSize.IsEmpty)
			{
				this.StartPosition = FormStartPosition.Manual;
				this.Location = prefs.AppLocation;
				this.Size = prefs.AppSize;
			}
			this.WindowState = prefs.AppWindowState;
			this.Opacity = prefs.MaxOpacity;
			LoadSkin();
			engine.Open(this);
			WaveCache.Instance.Engine = engine;
			WaveCache.Instance.TargetControl = this;
			FillPresetList();
			SelectPreset(PresetManager.Instance.GetPreset(prefs.LastPreset));
			// The personal-voice guide shows beside the main window while the stored setting asks for it.
			if (prefs.TipOfDay)
				new WelcomeDialog(engine).Show(this);
		}

		private void MainForm_Closing(object sender, System.ComponentModel.CancelEventArgs e)
		{
			AppPrefs prefs = AppPrefs.Instance;
			prefs.AppWindowState = this.WindowState == FormWindowState.Minimized ? FormWindowState.Normal : this.WindowState;
			if (this.WindowState == FormWindowState.Normal)
			{
				prefs.AppLocation = this.Location;
				prefs.AppSize = this.Size;
			}
			prefs.Save();
			engine.Close();
		}

		protected override void OnClosed(EventArgs e)
		{
			UIEvents.Instance.CloseRequested -= new CloseRequestedHandler(this.OnCloseRequested);
			UIEvents.Instance.ResetRequested -= new ResetRequestedHandler(this.OnResetRequested);
			UIEvents.Instance.PresetsChanged -= new PresetsChangedHandler(this.OnPresetsChanged);
			UIEvents.Instance.PresetSelected -= new PresetSelectedHandler(this.OnPresetSelected);
			base.OnClosed(e);
		}

		/// <summary>
		/// Opens the chosen skin (or the first) and draws the window from it.
		/// </summary>
		private void LoadSkin()
		{
			SkinLibrary skin = SkinLibrary.Instance;
			if (!skin.Open(AppPrefs.Instance.SkinName))
				return;
			// The skin in use is the one the options dialog compares a new choice with.
			AppPrefs.Instance.SkinName = skin.Current;
			captionPanel.Skin = skin.Caption;
			textElements.Clear();
			foreach (TextDefinition definition in skin.Texts)
				textElements.Add(new TextElement(definition));
			menuBar.BarImage = skin.Image("MenuBar", "image");
			string color = skin.Value("MenuBar", "color");
			if (color.Length > 0)
				menuBar.ForeColor = ColorTranslator.FromHtml(color);
			color = skin.Value("MenuBar", "highlightColor");
			if (color.Length > 0)
				menuBar.HighlightColor = ColorTranslator.FromHtml(color);
			listScrollBar.UpArrowImage = skin.Image("ScrollBar", "up");
			listScrollBar.UpArrowHotImage = skin.Image("ScrollBar", "upHot");
			listScrollBar.UpArrowPressedImage = skin.Image("ScrollBar", "upPressed");
			listScrollBar.DownArrowImage = skin.Image("ScrollBar", "down");
			listScrollBar.DownArrowHotImage = skin.Image("ScrollBar", "downHot");
			listScrollBar.DownArrowPressedImage = skin.Image("ScrollBar", "downPressed");
			listScrollBar.ShaftImage = skin.Image("ScrollBar", "shaft");
			listScrollBar.ShaftTopImage = skin.Image("ScrollBar", "shaftTop");
			listScrollBar.ShaftBottomImage = skin.Image("ScrollBar", "shaftBottom");
			listScrollBar.ThumbImage = skin.Image("ScrollBar", "thumb");
			listScrollBar.ThumbHotImage = skin.Image("ScrollBar", "thumbHot");
			listScrollBar.ThumbPressedImage = skin.Image("ScrollBar", "thumbPressed");
			if (listScrollBar.UpArrowImage != null)
				listScrollBar.ArrowHeight = listScrollBar.UpArrowImage.Height;
			Invalidate(true);
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			foreach (TextElement element in textElements)
				element.Draw(e.Graphics, new Rectangle(element.Location, element.Size), ClientRectangle);
		}

		private void FillPresetList()
		{
			presetList.Nodes.Clear();
			PresetManager.Instance.AddPresetNodes(presetList);
			listScrollBar.Maximum = Math.Max(presetList.RowCount, 1);
			listScrollBar.LargeChange = Math.Min(presetList.VisibleRowCount, listScrollBar.Maximum);
			listScrollBar.Value = presetList.TopIndex;
			presetList.TopIndex = listScrollBar.Value;
			presetList.Invalidate();
		}

		private PresetListNode FindNode(PresetItem preset)
		{
			foreach (PresetListNode product in presetList.Nodes)
			{
				foreach (PresetListNode node in product.Nodes)
				{
					if (node.Tag == preset)
						return node;
				}
			}
			return null;
		}

		/// <summary>
		/// Selects a preset in the list, which makes it current.
		/// </summary>
		public void SelectPreset(PresetItem preset)
		{
			PresetListNode node = preset == null ? null : FindNode(preset);
			if (node != null)
				presetList.SelectedItem = node;
		}

		private void presetList_ItemSelected(object sender, PresetListNode item)
		{
			PresetItem preset = item == null ? null : item.Tag as PresetItem;
			LearningRegistry.Instance.Current = preset;
			if (preset != null)
			{
				AppPrefs.Instance.LastPreset = preset.PresetID;
				captionPanel.Caption = preset.PresetName;
				engine.SetVoice(preset);
				PresetManager.Instance.PlaySample(preset, 1.0);
			}
		}

		private void listScrollBar_Scroll(object sender, ScrollAction action)
		{
			presetList.TopIndex = listScrollBar.Value;
		}

		private void OnCloseRequested(object sender)
		{
			Close();
		}

		private void OnResetRequested(object sender)
		{
			engine.Close();
			engine.Open(this);
			if (LearningRegistry.Instance.Current != null)
				engine.SetVoice(LearningRegistry.Instance.Current);
		}

		private void OnPresetsChanged(object sender)
		{
			FillPresetList();
			SelectPreset(LearningRegistry.Instance.Current);
		}

		private void OnPresetSelected(object sender, PresetItem preset)
		{
			LearningRegistry.Instance.Current = preset;
		}

		// ---- called by the menu bar and the locked-feature dialog ----

		/// <summary>
		/// Opens the options dialog; a changed skin is loaded after OK.
		/// </summary>
		public void ShowOptionsDialog()
		{
			using (OptionsDialog options = new OptionsDialog(engine))
			{
				if (options.ShowDialog(this) == DialogResult.OK && options.SkinChanged)
					LoadSkin();
			}
		}

		/// <summary>
		/// Opens the about box.
		/// </summary>
		public void ShowAboutBox()
		{
			using (AboutDialog about = new AboutDialog())
				about.ShowDialog(this);
		}

		/// <summary>
		/// Restores the window after a dialog.
		/// </summary>
		public void RestoreAfterDialog()
		{
			this.Opacity = AppPrefs.Instance.MaxOpacity;
			Invalidate(true);
		}

		/// <summary>
		/// Turns the engine on or off; returns the new state.
		/// </summary>
		public bool ToggleAudioEngine()
		{
			bool on = !AppPrefs.Instance.AudioEngineOn;
			AppPrefs.Instance.AudioEngineOn = on;
			OnResetRequested(this);
			return on;
		}

		/// <summary>
		/// Turns listening (full duplex) on or off; returns the new state.
		/// </summary>
		public bool ToggleDuplex()
		{
			bool on = !AppPrefs.Instance.DuplexOn;
			AppPrefs.Instance.DuplexOn = on;
			engine.SetListen(on);
			return on;
		}

		/// <summary>
		/// Mutes or unmutes the microphone.
		/// </summary>
		public void SetMicrophoneMute(bool mute)
		{
			AppPrefs.Instance.MuteMicrophone = mute;
			engine.SetMute(mute);
		}

		/// <summary>
		/// Prepares the player menu: the selected preset is the current one.
		/// </summary>
		public void MakeSelectedPresetCurrent()
		{
			PresetListNode node = presetList.SelectedItem;
			LearningRegistry.Instance.Current = node == null ? null : node.Tag as PresetItem;
		}

		/// <summary>
		/// Whether the current preset is a user preset.
		/// </summary>
		public bool IsCurrentUserPreset()
		{
			return LearningRegistry.Instance.Current != null && LearningRegistry.Instance.GetItem(LearningRegistry.Instance.Current) != null;
		}

		/// <summary>
		/// Adds a user preset from the stored voice values, or from the current preset's.
		/// </summary>
		public void AddUserPreset(bool fromCurrent)
		{
			AppPrefs prefs = AppPrefs.Instance;
			PresetItem source = fromCurrent ? LearningRegistry.Instance.Current : null;
			EqualizerItem eq = source != null ? source.EQ : new EqualizerItem();
			if (source == null)
				eq.CopyFromEqualizer();
			Guid id = PresetManager.Instance.AddUserPreset(PitchSettings.DefaultName,
				source != null ? source.PitchShift : prefs.PitchShift,
				source != null ? source.Timbre : prefs.TimbreShift,
				source != null ? source.TimbreStrength : prefs.TimbreStrength,
				string.Empty, string.Empty, string.Empty, eq.GetBandTable(), new ArrayList());
			PresetItem preset = PresetManager.Instance.GetPreset(id);
			LearningRegistry.Instance.Add(new LearningItem(preset));
			LearningRegistry.Instance.Current = preset;
			PresetManager.Instance.SetModified();
		}

		/// <summary>
		/// Deletes the current user preset.
		/// </summary>
		public void DeleteCurrentUserPreset()
		{
			PresetItem preset = LearningRegistry.Instance.Current;
			if (preset == null || LearningRegistry.Instance.GetItem(preset) == null)
				return;
			PresetManager.Instance.RemovePresetNode(presetList, preset);
			PresetManager.Instance.Presets.Remove(preset);
			LearningRegistry.Instance.Remove(preset);
			LearningRegistry.Instance.Current = null;
			PresetManager.Instance.SetModified();
		}

		/// <summary>
		/// Defines the hot key sequence of the current preset.
		/// </summary>
		public void EditPresetHotKey()
		{
			PresetItem preset = LearningRegistry.Instance.Current;
			using (HotKeyDialog keys = new HotKeyDialog())
			{
				keys.Engine = engine;
				keys.SelectedKey = preset.HotKey;
				if (keys.ShowDialog(this) == DialogResult.OK)
					preset.HotKey = keys.SelectedKey;
			}
			RegisterHotKeys();
		}

		// Referenced here while the engine may call it.
		private KeyCallback hotKeyPressed;

		/// <summary>
		/// Registers every preset's hot key with the engine again (HotKeyDialog clears them all); the id is
		/// the preset's place in the list, and a press selects that preset on the window's thread.
		/// </summary>
		private void RegisterHotKeys()
		{
			ArrayList presets = new ArrayList(PresetManager.Instance.Presets);
			hotKeyPressed = delegate(int index, int press)
			{
				if (press == 1)
					BeginInvoke(new Action<PresetItem>(SelectPreset), presets[index]);
			};
			for (int i = 0; i < presets.Count; i++)
			{
				string keys = ((PresetItem)presets[i]).HotKey;
				if (keys.Length > 0)
					engine.RegisterHotKey(this, i, keys, hotKeyPressed);
			}
		}

		/// <summary>
		/// Trains the current user preset: a window shows the training's progress, and the voice
		/// learned becomes the preset's learned item.
		/// </summary>
		public void TrainCurrentPreset()
		{
			ProgressMonitor monitor = new ProgressMonitor();
			monitor.Profile = new LearningProfile();
			monitor.Phrases = new ArrayList(new object[] { LearningRegistry.Instance.Current });
			monitor.Target = engine;
			TrainingWindow(monitor).ShowDialog(this);
			monitor.StopNow();
			foreach (LearningItem item in monitor.Profile.LearnedItems)
				LearningRegistry.Instance.Add(item);
		}

		/// <summary>
		/// A small window around a progress monitor: it starts the monitor when shown, and its
		/// button closes it.
		/// </summary>
		private static Form TrainingWindow(ProgressMonitor monitor)
		{
			Form window = new Form();
			Button close = new Button();
			close.DialogResult = DialogResult.Cancel;
			close.Bounds = new Rectangle(monitor.Width - 88, monitor.Height + 8, 80, 24);
			close.Text = "Close";
			window.CancelButton = close;
			window.ClientSize = new Size(monitor.Width, monitor.Height + 40);
			window.Controls.Add(monitor);
			window.Controls.Add(close);
			window.FormBorderStyle = FormBorderStyle.FixedDialog;
			window.StartPosition = FormStartPosition.CenterParent;
			window.Text = Application.ProductName;
			window.Shown += delegate { monitor.StartUp(); };
			return window;
		}

		// ---- the EQ and SOUNDFX views, one tab each below the preset list ----

		private void InitializeViews()
		{
			views = new TabControl();
			views.SetBounds(8, 416, 284, 176);
			TabPage eq = AddView(ViewModeType.EQ);
			int[] frequencies = new EqualizerItem().GetBandFrequencies();
			for (int i = 0; i < eqBands.Length; i++)
			{
				eqBands[i] = new TrackBar();
				eqBands[i].AutoSize = false;
				eqBands[i].Orientation = Orientation.Vertical;
				eqBands[i].TickStyle = TickStyle.None;
				eqBands[i].SetRange(-12, 12);
				eqBands[i].SetBounds(2 + i * 27, 2, 26, 96);
				Label label = new Label();
				label.Text = frequencies[i].ToString();
				label.Font = new Font(Font.FontFamily, 6);
				label.SetBounds(2 + i * 27, 98, 27, 12);
				eq.Controls.Add(eqBands[i]);
				eq.Controls.Add(label);
			}
			EqualizerItem stored = new EqualizerItem();
			stored.CopyFromEqualizer();
			ShowBands(stored.GetBandValues());
			foreach (TrackBar band in eqBands)
				band.ValueChanged += new EventHandler(this.eqBand_ValueChanged);
			eqPresetList = new ComboBox();
			eqPresetList.SetBounds(2, 114, 150, 21);
			eqPresetList.SelectedIndexChanged += new EventHandler(this.eqPresetList_SelectedIndexChanged);
			eqSave = new Button();
			eqSave.Text = "Save";
			eqSave.SetBounds(156, 113, 56, 23);
			eqSave.Click += new EventHandler(this.eqSave_Click);
			eqRemove = new Button();
			eqRemove.Text = "Remove";
			eqRemove.SetBounds(214, 113, 56, 23);
			eqRemove.Click += new EventHandler(this.eqRemove_Click);
			eq.Controls.AddRange(new Control[] { eqPresetList, eqSave, eqRemove });
			eqPresets.LoadDefaultPresets();
			eqPresets.LoadUserPresets();
			FillEqualizerPresets();

			soundList = new ListBox();
			soundList.Dock = DockStyle.Fill;
			foreach (string entry in new ZipLibrary("Runtime").GetFileNames("*.wav"))
				soundList.Items.Add(new SoundItem(Guid.NewGuid(), Path.GetFileNameWithoutExtension(entry), "Runtime", entry));
			soundList.SelectedIndexChanged += new EventHandler(this.soundList_SelectedIndexChanged);
			AddView(ViewModeType.SOUNDFX).Controls.Add(soundList);

			foreach (TabPage page in views.TabPages)
			{
				if ((ViewModeType)page.Tag == AppPrefs.Instance.ViewMode)
					views.SelectedTab = page;
			}
			views.SelectedIndexChanged += new EventHandler(this.views_SelectedIndexChanged);
			this.Controls.Add(views);
			this.ClientSize = new Size(300, 612);
		}

		private TabPage AddView(ViewModeType mode)
		{
			TabPage page = new TabPage(mode.ToString());
			page.Tag = mode;
			views.TabPages.Add(page);
			return page;
		}

		private void views_SelectedIndexChanged(object sender, EventArgs e)
		{
			AppPrefs.Instance.ViewMode = (ViewModeType)views.SelectedTab.Tag;
		}

		private void ShowBands(int[] values)
		{
			for (int i = 0; i < eqBands.Length; i++)
				eqBands[i].Value = values[i];
		}

		/// <summary>
		/// Stores the bands shown and applies them to the engine.
		/// </summary>
		private void eqBand_ValueChanged(object sender, EventArgs e)
		{
			AppPrefs prefs = AppPrefs.Instance;
			prefs.EQBand30 = eqBands[0].Value;
			prefs.EQBand60 = eqBands[1].Value;
			prefs.EQBand125 = eqBands[2].Value;
			prefs.EQBand250 = eqBands[3].Value;
			prefs.EQBand500 = eqBands[4].Value;
			prefs.EQBand1000 = eqBands[5].Value;
			prefs.EQBand2000 = eqBands[6].Value;
			prefs.EQBand4000 = eqBands[7].Value;
			prefs.EQBand8000 = eqBands[8].Value;
			prefs.EQBand16000 = eqBands[9].Value;
			engine.SetEqualizer(Array.ConvertAll(eqBands, band => band.Value));
		}

		private void FillEqualizerPresets()
		{
			eqPresetList.Items.Clear();
			eqPresetList.Items.AddRange(eqPresets.GetDefaultPresets().ToArray());
			eqPresetList.Items.AddRange(eqPresets.GetUserPresets().ToArray());
		}

		private void eqPresetList_SelectedIndexChanged(object sender, EventArgs e)
		{
			EqualizerItem item = eqPresetList.SelectedItem as EqualizerItem;
			eqPresets.CurrentItem = item;
			if (item != null)
			{
				ShowBands(item.GetBandValues());
				eqBand_ValueChanged(sender, e);
			}
		}

		/// <summary>
		/// Stores the bands shown as a user preset named by the text of the preset box.
		/// </summary>
		private void eqSave_Click(object sender, EventArgs e)
		{
			EqualizerItem item = new EqualizerItem(eqPresetList.Text);
			item.CopyFromEqualizer();
			eqPresets.AddPreset(item);
			eqPresets.SaveUserPresets();
			FillEqualizerPresets();
			eqPresetList.SelectedItem = item;
		}

		private void eqRemove_Click(object sender, EventArgs e)
		{
			eqPresets.RemovePreset(eqPresetList.SelectedItem as EqualizerItem);
			eqPresets.SaveUserPresets();
			FillEqualizerPresets();
		}

		private void soundList_SelectedIndexChanged(object sender, EventArgs e)
		{
			WaveCache.Instance.Queue(engine, soundList.SelectedItem as SoundItem);
		}
	}
}
