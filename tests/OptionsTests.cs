using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using A;
using Xunit;

namespace Tests
{
	// The options dialog from the main window's first menu stores each page's values; then the pages' rules.
	public class OptionsTests
	{
		// Acts on the first shown form of type T once a modal loop runs.
		static void WhenOpen<T>(Action<T> act) where T : Form
		{
			Timer timer = new Timer { Interval = 50 };
			timer.Tick += delegate
			{
				foreach (Form open in Application.OpenForms)
				{
					if (open is T && open.Visible)
					{
						timer.Stop();
						act((T)open);
						return;
					}
				}
			};
			timer.Start();
		}

		static void Set(object owner, string field, string property, object value)
		{
			object control = MainWindowTests.Field(owner, field);
			control.GetType().GetProperty(property).SetValue(control, value, null);
		}

		static void Press(OptionsDialog dialog, string button)
		{
			((Button)MainWindowTests.Field(dialog, button)).PerformClick();
		}

		static OptionsDialog OpenDialog()
		{
			OptionsDialog dialog = new OptionsDialog(null);
			dialog.Show();
			Application.DoEvents();
			return dialog;
		}

		[Fact]
		public void OptionsDialogStoresEveryPageOnOkAndNothingOnCancel()
		{
			string dir = TestEnv.NewFolder();
			Environment.SetEnvironmentVariable("MORPH_ENGINE_LOG", Path.Combine(dir, "engine.log"));
			AppPrefs prefs = AppPrefs.Instance;
			prefs.LoadOnStartup = false;
			MainForm form = MainWindowTests.Open();
			object text = ((ArrayList)MainWindowTests.Field(form, "textElements"))[0];
			MenuItem open = ((ContextMenu)MainWindowTests.Field(form.Controls[0], "titleMenu")).MenuItems[0];
			WhenOpen<OptionsDialog>(delegate (OptionsDialog dialog)
			{
				UserControl[] pages = MainWindowTests.Pages(dialog);
				ComboBox skins = (ComboBox)MainWindowTests.Field(pages[0], "skinComboBox");
				skins.SelectedIndex = skins.SelectedIndex == 0 ? 1 : 0;
				Set(pages[2], "qualityTrackBar", "Value", 1);
				Set(pages[2], "sensitivityTrackBar", "Value", 700);
				Set(pages[2], "gainTrackBar", "Value", 5);
				Set(pages[2], "optionCheckBox", "Checked", true);
				Set(pages[3], "tbFolder", "Text", dir);
				Set(pages[4], "tbbFade", "Value", 60);
				Set(pages[4], "cbPlayAll", "Checked", true);
				Set(pages[4], "cbShuffle", "Checked", true);
				Set(pages[4], "cbAutoP", "Checked", true);
				Set(pages[5], "cmbMorphIn", "SelectedIndex", 1);
				Set(pages[5], "cmbMorphOut", "SelectedIndex", 1);
				Press(dialog, "okButton");
			});
			open.PerformClick();
			Assert.NotSame(text, ((ArrayList)MainWindowTests.Field(form, "textElements"))[0]);
			Assert.Contains("MorphThreshold 700", File.ReadAllText(Path.Combine(dir, "engine.log")));
			prefs.Load();
			Assert.Equal(new object[] { SkinLibrary.Instance.Current, 1024, 4, 700, 5f, true, dir, 0.6f, true, true, true, true },
				new object[] { prefs.SkinName, prefs.FFTFrame, prefs.STFT, prefs.MorphThreshold, prefs.FullDuplexDelay,
					prefs.EchoCancel, prefs.TempDir, prefs.MaxOpacity, prefs.Shuffle, prefs.AutoPlay, prefs.LoadOnStartup,
					File.Exists(Path.Combine(dir, StringTable.Get(10310))) });
			Assert.Equal(((NamedId)MorphEngine.GetCaptureDevices(false, false, false)[1]).Id, prefs.RecordDevice);
			Assert.Equal(((NamedId)MorphEngine.GetPlaybackDevices(false, false)[1]).Id, prefs.PlaybackDevice);

			WhenOpen<OptionsDialog>(delegate (OptionsDialog dialog)
			{
				Set(MainWindowTests.Pages(dialog)[2], "qualityTrackBar", "Value", 2);
				Set(MainWindowTests.Pages(dialog)[4], "cbShuffle", "Checked", false);
				Press(dialog, "cancelButton");
			});
			open.PerformClick();
			Assert.Equal(1024, prefs.FFTFrame);
			Assert.True(prefs.Shuffle);
			form.Close();
		}

		[Fact]
		public void MissingFolderKeepsTheDialogOpen()
		{
			TestEnv.NewFolder();
			string before = AppPrefs.Instance.TempDir;
			OptionsDialog dialog = OpenDialog();
			Set(MainWindowTests.Pages(dialog)[3], "tbFolder", "Text", Path.Combine(before, "missing-folder"));
			Press(dialog, "okButton");
			Assert.True(dialog.Visible);
			Assert.True(MainWindowTests.Pages(dialog)[3].Visible);
			Assert.Equal(before, AppPrefs.Instance.TempDir);
			dialog.Close();
		}

		[Fact]
		public void QualityStepsOneAndTwoAreStoredAndHigherStepsStayLocked()
		{
			AppPrefs prefs = AppPrefs.Instance;
			prefs.FFTFrame = 1024;
			prefs.STFT = 4;
			EngineControl page = new EngineControl();
			TrackBar quality = (TrackBar)MainWindowTests.Field(page, "qualityTrackBar");
			Assert.Equal(1, quality.Value);
			bool locked = false;
			WhenOpen<UpgradeDialog>(delegate (UpgradeDialog upgrade) { locked = true; upgrade.Close(); });
			quality.Value = 3;
			typeof(TrackBar).GetMethod("OnScroll", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(quality, new object[] { EventArgs.Empty });
			Assert.True(locked);
			Assert.Equal(2, quality.Value);
			Assert.True(page.Check());
			Assert.Equal(2048, prefs.FFTFrame);
			Assert.Equal(4, prefs.STFT);
		}

		[Fact]
		public void SkinPageRaisesTheFlagOnlyWhenAnotherSkinIsChosen()
		{
			AppPrefs prefs = AppPrefs.Instance;
			prefs.SkinName = "Plain";
			OptionsDialog dialog = OpenDialog();
			SkinControl page = (SkinControl)MainWindowTests.Pages(dialog)[0];
			foreach (string stored in new string[] { "", "Plain", "Old" })
			{
				prefs.SkinName = stored;
				page.Check();
				Assert.Equal(stored == "Old", dialog.SkinChanged);
				Assert.Equal("Plain", prefs.SkinName);
			}
			// With no voice listed, nothing is chosen and the stored skin stays.
			((ComboBox)MainWindowTests.Field(page, "skinComboBox")).Items.Clear();
			Assert.True(page.Check());
			Assert.Equal("Plain", prefs.SkinName);
			dialog.Close();
		}
	}
}
