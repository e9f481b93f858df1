using System.Collections;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using A;
using ZalriDor.PersonalVoice;
using Xunit;

namespace Tests
{
	// The main window starts with its menu bar, runs once, closes from Exit, and its preferences persist.
	public class MainWindowTests
	{
		/// <summary>
		/// This reads a private instance field. If no field has that name, GetField returns null
		/// and the call throws.
		/// </summary>
		internal static object Field(object target, string name)
		{
			return target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);
		}

		internal static PresetListView List(MainForm form)
		{
			return (PresetListView)Field(form, "presetList");
		}

		internal static UserControl[] Pages(OptionsDialog dialog)
		{
			return (UserControl[])Field(dialog, "pages");
		}

		static bool mainRun;

		internal static MainForm Open()
		{
			// The program's Main runs once first, so the program is this domain's entry assembly
			// (its resources are read through it); the instance held here makes Main return at once.
			if (!mainRun)
			{
				mainRun = true;
				// Claims the single-instance hold before Main runs, so Main finds another instance
				// and returns.
				ProcessUtil.IsOnlyInstance();
				System.AppDomain.CurrentDomain.ExecuteAssembly(TestEnv.BinFile("MorphVOXJr.exe"));
			}
			MainForm form = new MainForm();
			form.Show();
			// Lets the shown form process its pending messages before the test inspects it.
			Application.DoEvents();
			return form;
		}

		[Fact]
		public void MainWindowShowsMenuBarRunsOnceAndExits()
		{
			MainForm form = Open();
			SkinMenuBar bar = (SkinMenuBar)form.Controls[0];
			Assert.Equal(3, ((ArrayList)Field(bar, "menuTitles")).Count);
			ProcessUtil.IsOnlyInstance();
			MainForm second = new MainForm();
			// This process already holds the instance, so a second start is refused and its form
			// stays hidden.
			Assert.False(ProcessUtil.AttemptApplicationStart(second));
			Assert.False(second.Visible);
			((ContextMenu)Field(bar, "titleMenu")).MenuItems[7].PerformClick();
			Assert.True(form.IsDisposed);
		}

		[Fact]
		public void PreferencesAreSavedOnCloseAndReadBack()
		{
			MainForm form = Open();
			form.Location = new Point(40, 50);
			form.Size = new Size(320, 450);
			bool engineOn = form.ToggleAudioEngine();
			form.Close();
			AppPrefs prefs = AppPrefs.Instance;
			// The in-memory values are overwritten so that Load has to bring back the saved ones.
			prefs.AppSize = Size.Empty;
			prefs.AudioEngineOn = !engineOn;
			prefs.Load();
			Assert.Equal(new Size(320, 450), prefs.AppSize);
			Assert.Equal(new Point(40, 50), prefs.AppLocation);
			Assert.Equal(engineOn, prefs.AudioEngineOn);
		}

		[Fact]
		public void MissingKeyStoresDefaultMismatchKeepsOldItemCorruptFileIsDeleted()
		{
			AppPrefs prefs = AppPrefs.Instance;
			prefs.Save();
			File.WriteAllText(prefs.PrefsFilePath, "<?xml version=\"1.0\"?><ArrayOfPrefsItem>" +
				"<PrefsItem><Key>STFT</Key><ValueType>Int</ValueType><Value>8</Value></PrefsItem>" +
				"<PrefsItem><Key>STFT</Key><ValueType>String</ValueType><Value>x</Value></PrefsItem></ArrayOfPrefsItem>");
			prefs.Load();
			Assert.Equal(8, prefs.STFT);
			// FFTFrame is absent from the file, so it takes its default of 2048 and is written on
			// the next Save.
			Assert.Equal(2048, prefs.FFTFrame);
			prefs.Save();
			Assert.Contains("<Key>FFTFrame</Key>", File.ReadAllText(prefs.PrefsFilePath));
			File.WriteAllText(prefs.PrefsFilePath, "not xml");
			prefs.Load();
			// An unreadable file is deleted, and the values already in memory are kept.
			Assert.False(File.Exists(prefs.PrefsFilePath));
			Assert.Equal(8, prefs.STFT);
		}
	}
}
