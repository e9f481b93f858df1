using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using A;
using ZalriDor.PersonalVoice;
using ZalriDor.VoiceMorph;
using Xunit;

namespace Tests
{
	// The welcome dialog (microphone test, replay, training, help links, close) shown by the main window;
	// ProgressMonitor shows PhraseTrainer's training phrase by phrase, and StopNow stops it.
	public class PersonalVoiceTests
	{
		// A 44.1 kHz 16-bit mono square wave of the given amplitude and half period (in samples).
		static byte[] Wav(short amplitude, double seconds, int halfPeriod)
		{
			MemoryStream data = new MemoryStream();
			BinaryWriter w = new BinaryWriter(data);
			int n = (int)(44100 * seconds);
			w.Write(Encoding.ASCII.GetBytes("RIFF"));
			w.Write(36 + 2 * n);
			w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
			w.Write(16);
			w.Write((short)1);
			w.Write((short)1);
			w.Write(44100);
			w.Write(88200);
			w.Write((short)2);
			w.Write((short)16);
			w.Write(Encoding.ASCII.GetBytes("data"));
			w.Write(2 * n);
			for (int i = 0; i < n; i++)
				w.Write((short)(i / halfPeriod % 2 == 0 ? amplitude : -amplitude));
			return data.ToArray();
		}

		static void Microphone(string dir, short amplitude)
		{
			string file = Path.Combine(dir, "mic" + amplitude + ".wav");
			File.WriteAllBytes(file, Wav(amplitude, 2, 50));
			Environment.SetEnvironmentVariable("MORPH_MIC_WAV", file);
		}

		// A preset whose archive holds its sample (a square wave) and its icon (one colour).
		static PresetItem Voice(string dir, string name, int halfPeriod, Color color)
		{
			string archive = Path.Combine(dir, name + ".zip");
			using (ZipArchive zip = new ZipArchive(File.Create(archive), ZipArchiveMode.Create))
			{
				using (Stream sample = zip.CreateEntry(name + ".wav").Open())
				{
					byte[] wav = Wav(8000, 1, halfPeriod);
					sample.Write(wav, 0, wav.Length);
				}
				using (Stream icon = zip.CreateEntry(name + ".png").Open())
				using (Bitmap image = new Bitmap(4, 4))
				{
					Graphics.FromImage(image).Clear(color);
					image.Save(icon, ImageFormat.Png);
				}
			}
			PresetItem preset = new PresetItem(name, Guid.NewGuid(), 1, archive);
			preset.SampleFile = name + ".wav";
			preset.Icon = name + ".png";
			return preset;
		}

		// Calls a control's protected On<Event> method, which raises the event as user input would.
		static void Raise(Control control, string method, EventArgs e)
		{
			control.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { e });
		}

		static T Get<T>(object target, string field)
		{
			return (T)MainWindowTests.Field(target, field);
		}

		static void Pump(Func<bool> done)
		{
			for (int i = 0; i < 500 && !done(); i++)
			{
				Application.DoEvents();
				Thread.Sleep(20);
			}
			Assert.True(done());
		}

		[Fact]
		public void WelcomeDialogTestsReplaysTrainsOpensHelpAndCloses()
		{
			string dir = TestEnv.NewFolder();
			string log = Path.Combine(dir, "engine.log");
			Environment.SetEnvironmentVariable("MORPH_ENGINE_LOG", log);
			Microphone(dir, 10000);
			// The opener hands addresses to xdg-open: a recording one comes first on PATH.
			Directory.CreateDirectory(Path.Combine(dir, "bin"));
			File.WriteAllText(Path.Combine(dir, "bin", "xdg-open"), "#!/bin/sh\necho \"$@\" >> " + dir + "/opened\n");
			System.Diagnostics.Process.Start("chmod", "+x " + dir + "/bin/xdg-open").WaitForExit();
			Environment.SetEnvironmentVariable("PATH", Path.Combine(dir, "bin") + ":" + Environment.GetEnvironmentVariable("PATH"));
			MainWindowTests.Open().Close();
			AppPrefs.Instance.TipOfDay = true;
			MainForm form = MainWindowTests.Open();
			WelcomeDialog dialog = (WelcomeDialog)form.OwnedForms[0];
			MorphController pages = Get<MorphController>(dialog, "m_morphController");
			Get<Button>(pages, "next").PerformClick();
			Get<Button>(pages, "back").PerformClick();
			Assert.Equal(Environment.OSVersion.Version.Major <= 5, Get<Button>(dialog, "m_toMorphSetupButton").Visible);
			Get<Button>(pages, "next").PerformClick();

			Raise(Get<Button>(dialog, "m_testButton"), "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
			Raise(Get<Button>(dialog, "m_testButton"), "OnClick", EventArgs.Empty);
			Assert.False(Get<Button>(pages, "back").Enabled || Get<Button>(pages, "cancel").Enabled);
			Pump(() => Get<Panel>(dialog, "m_testIndicatorPanel").BackColor == Color.Green);
			Assert.Equal(10000 / 32768.0 * 32000, Get<VoiceActivityData>(dialog, "m_replayData").m_startThreshold, 1);
			typeof(WelcomeDialog).GetField("m_testImpulseTime", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(dialog, 15000);
			Pump(() => !Get<System.Timers.Timer>(dialog, "m_testImpulseTimer").Enabled);
			string word = Get<string>(dialog, "m_wordFile");
			Assert.True(new FileInfo(word).Length > 44);
			Assert.Equal(StringTable.Get(15418), Get<Label>(dialog, "m_replayButtonStatus").Text);
			Assert.True(Get<Button>(pages, "back").Enabled && Get<Button>(pages, "cancel").Enabled);

			Button replay = Get<Button>(dialog, "m_replayButton");
			replay.PerformClick();
			Assert.Contains(File.ReadAllLines(log), line => line.StartsWith("PlayFileAsync ") && line.Contains(word));
			Pump(() => replay.Text == StringTable.Get(14119));
			Assert.EndsWith("StopAllAsync\n", File.ReadAllText(log));

			Get<Button>(pages, "next").PerformClick();
			Raise(Get<Label>(dialog, "m_trainLabel"), "OnClick", EventArgs.Empty);
			string profile = MorphPaths.Current.GetProfileDirectory() + StringTable.Get(7981) + StringTable.Get(11243) + StringTable.Get(11266);
			Assert.Equal(File.ReadAllBytes(word), File.ReadAllBytes(profile));
			Pump(() => Get<Label>(dialog, "m_morphLabel").Text == StringTable.Get(14878));

			Raise(Get<LinkLabel>(dialog, "m_retryLink"), "OnLinkClicked", new LinkLabelLinkClickedEventArgs(null));
			Raise(Get<LinkLabel>(dialog, "m_jrHelpLabel"), "OnLinkClicked", new LinkLabelLinkClickedEventArgs(null));
			Pump(() => File.Exists(dir + "/opened") && File.ReadAllLines(dir + "/opened").Length == 2);
			Assert.Equal(new[] { StringTable.Get(15067), StringTable.Get(15794) }, File.ReadAllLines(dir + "/opened").OrderBy(line => line));

			Get<CheckBox>(dialog, "m_showCheckbox").Checked = false;
			Get<Button>(dialog, "m_closeButton").PerformClick();
			Assert.True(dialog.IsDisposed);
			form.Close();
			MainForm again = MainWindowTests.Open();
			Assert.Empty(again.OwnedForms);
			again.Close();
		}

		[Fact]
		public void ProgressMonitorShowsEachPhraseWhileShTrainsAndStopNowStops()
		{
			string dir = TestEnv.NewFolder();
			PresetItem low = Voice(dir, "low", 100, Color.Red);
			PresetItem high = Voice(dir, "high", 10, Color.Blue);
			ProgressMonitor monitor = new ProgressMonitor();
			Form host = new Form();
			host.Controls.Add(monitor);
			host.Show();
			monitor.Profile = new LearningProfile();
			monitor.Phrases = new ArrayList(new[] { low, high });
			monitor.Target = new MorphEngine();
			Label phrase = Get<Label>(monitor, "lblPhraseNum");
			ArrayList shown = new ArrayList();
			phrase.TextChanged += delegate { shown.Add(phrase.Text + " " + ((Bitmap)Get<PictureBox>(monitor, "picIcon").Image).GetPixel(0, 0).Name); };
			monitor.StartUp();
			Pump(() => Get<ProgressBar>(monitor, "progTotal").Value == 100 && Get<ProgressBar>(monitor, "progPhrase").Value == 100);
			Assert.Equal(new[] { "Phrase 1/2 ffff0000", "Phrase 2/2 ff0000ff" }, shown.ToArray());
			Assert.Equal("high", Get<Label>(monitor, "lblStatus").Text);
			LearningItem[] learned = monitor.Profile.LearnedItems.Cast<LearningItem>().ToArray();
			Assert.Equal(new[] { low, high }, learned.Select(item => item.Preset));
			Assert.True(learned[1].Voice.m_pitch > learned[0].Voice.m_pitch);

			monitor.Phrases = new ArrayList(Enumerable.Repeat(low, 20).ToArray());
			monitor.StartUp();
			Pump(() => monitor.Profile.LearnedItems.Count > 0);
			monitor.StopNow();
			Assert.True(Get<Thread>(monitor, "blGeneratorThread").Join(5000));
			Assert.InRange(monitor.Profile.LearnedItems.Count, 1, 19);
			host.Close();
		}

		[Fact]
		public void MicrophoneTestSortsLevelsByThresholdAndStopsAfterFifteenSeconds()
		{
			string dir = TestEnv.NewFolder();
			WelcomeDialog dialog = new WelcomeDialog(new MorphEngine());
			dialog.Show();
			Button test = Get<Button>(dialog, "m_testButton");
			RichTextBox script = Get<RichTextBox>(dialog, "m_scriptControl");
			MethodInfo tick = typeof(WelcomeDialog).GetMethod("TestImpulseTimer_Tick", BindingFlags.NonPublic | BindingFlags.Instance);
			// Peaks of 100, 3000 and 8000 are levels 0.003 (silence), 0.09 (faint) and 0.24 (speech heard).
			foreach (object[] level in new[] { new object[] { (short)100, Color.Gray, false }, new object[] { (short)3000, Color.FromArgb(150, 150, 70), false },
				new object[] { (short)8000, Color.FromArgb(100, 255, 100), true } })
			{
				Microphone(dir, (short)level[0]);
				Raise(test, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
				Thread.Sleep(100);
				tick.Invoke(dialog, new object[] { null, null });
				Assert.Equal(((Color)level[1]).ToArgb(), script.SelectionColor.ToArgb());
				Assert.Equal(level[2], Get<bool>(dialog, "m_testHadImpulse"));
				Assert.Equal((bool)level[2] ? Color.Green : SystemColors.Control, Get<Panel>(dialog, "m_testIndicatorPanel").BackColor);
				Raise(test, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
			}
			// Ticks come every 250 ms; the 61st (15250 ms) is the first past 15 s and stops the test.
			Raise(test, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
			for (int i = 0; i < 60; i++)
				tick.Invoke(dialog, new object[] { null, null });
			Assert.True(Get<System.Timers.Timer>(dialog, "m_testImpulseTimer").Enabled);
			tick.Invoke(dialog, new object[] { null, null });
			Assert.False(Get<System.Timers.Timer>(dialog, "m_testImpulseTimer").Enabled);
			Assert.True(Get<Button>(dialog, "m_replayButton").Enabled);
			Application.DoEvents();
			dialog.Close();
		}
	}
}
