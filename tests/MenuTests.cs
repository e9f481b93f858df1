using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using A;
using Microsoft.Win32;
using ZalriDor.PersonalVoice;
using ZalriDor.VoiceMorph;
using Xunit;

namespace Tests
{
	// The menu bar's hot key, about/system info, help and mail, locked-feature and registry items.
	public class MenuTests
	{
		/// <summary>
		/// A native test hook that takes a key code plus shift and control flags of 0 or 1. The hot
		/// key test expects 1 back for a registered sequence.
		/// </summary>
		[DllImport("MorphSupport.dll")]
		static extern int StubPressKey(int keyCode, int shift, int control);

		static object Field(object target, string name)
		{
			return MainWindowTests.Field(target, name);
		}

		static void Item(MainForm form, string name)
		{
			((MenuItem)Field(form.Controls[0], name)).PerformClick();
		}

		// Acts on the shown form of type T (and type name) from a timer tick, while a modal loop runs.
		static void When<T>(Action<T> act, string typeName = null) where T : Form
		{
			// A Windows Forms timer ticks on the UI thread, so it still fires inside a modal
			// ShowDialog loop. The timer stops before act runs, so it acts only once, even if act
			// opens its own modal.
			System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
			timer.Interval = 50;
			timer.Tick += delegate
			{
				// typeName narrows the match to one class, such as MessageBoxForm, which is
				// reachable here only as Form.
				Form found = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f is T && f.Visible
					&& (typeName == null || f.GetType().Name == typeName));
				if (found == null)
					return;
				timer.Stop();
				act((T)found);
			};
			timer.Start();
		}

		static void Raise(Control control, string method, EventArgs e)
		{
			// The On* methods are protected, so reflection raises the event the way the control
			// itself would.
			typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { e });
		}

		// F1 as Mono delivers it: a help request raised on the focused control only.
		static void F1(Control focused)
		{
			Assert.True(focused.Focus());
			Raise(focused, "OnHelpRequested", new HelpEventArgs(System.Drawing.Point.Empty));
		}

		static void Press(HotKeyDialog keys, Keys key)
		{
			// The KeyDown handler is private, so it is called directly with the dialog as sender.
			typeof(HotKeyDialog).GetMethod("HotKeyDialog_KeyDown", BindingFlags.NonPublic | BindingFlags.Instance)
				.Invoke(keys, new object[] { keys, new KeyEventArgs(key) });
		}

		// A recording xdg-open first on PATH; returns the file it writes each address to.
		static string Opener()
		{
			string dir = Path.Combine(Path.GetTempPath(), "voicemorph-tests", "opener");
			Directory.CreateDirectory(dir);
			string script = Path.Combine(dir, "xdg-open");
			File.WriteAllText(script, "#!/bin/sh\necho \"$1\" >> \"$0.log\"\n");
			Process.Start("chmod", "+x " + script).WaitForExit();
			string path = Environment.GetEnvironmentVariable("PATH");
			// PATH is prepended only once, so repeated calls do not keep growing it.
			if (!path.StartsWith(dir))
				Environment.SetEnvironmentVariable("PATH", dir + ":" + path);
			// The log is cleared so each test sees only its own opens.
			File.Delete(script + ".log");
			return script + ".log";
		}

		static string[] Opened(string log, int count)
		{
			// Polls every 50 ms, up to 100 times (about 5 s), until count lines are logged.
			for (int i = 0; i < 100 && (!File.Exists(log) || File.ReadAllLines(log).Length < count); i++)
				Thread.Sleep(50);
			return File.Exists(log) ? File.ReadAllLines(log) : new string[0];
		}

		// Each test loads fresh presets.
		static MainForm OpenOnFirstPreset()
		{
			// Presets are reloaded so hot keys from earlier tests do not carry over.
			PresetManager.Instance.Load();
			MainForm form = MainWindowTests.Open();
			form.SelectPreset((PresetItem)PresetManager.Instance.Presets[0]);
			return form;
		}

		[Fact]
		public void HotKeySequenceIsStoredForThePresetAndSelectsIt()
		{
			MainForm form = OpenOnFirstPreset();
			PresetItem first = LearningRegistry.Instance.Current;
			string reported = null;
			When<HotKeyDialog>(keys =>
			{
				StubPressKey(0, 0, 0); // HotKeyDialog's registered sequences are hidden strings that name no key
				reported = keys.SelectedKey;
				Press(keys, Keys.ControlKey);
				Press(keys, Keys.A);
				((Button)Field(keys, "okButton")).PerformClick();
			});
			Item(form, "playerHotKeyItem");
			Assert.Equal(StringTable.Get(28771), reported);
			// Pressing Ctrl then A is stored with the key first and the modifier after.
			Assert.Equal("A CNTRL", first.HotKey);
			form.SelectPreset((PresetItem)PresetManager.Instance.Presets[1]);
			// With preset 1 selected, Ctrl+A must switch back to the first preset.
			Assert.Equal(1, StubPressKey((int)Keys.A, 0, 1));
			Application.DoEvents();
			Assert.Same(first, LearningRegistry.Instance.Current);
			form.Close();
		}

		[Fact]
		public void KeySequenceKeepsModifiersHoldsAKeyOnceAndClears()
		{
			using (HotKeyDialog keys = new HotKeyDialog())
			{
				keys.Engine = new MorphEngine();
				keys.Show();
				// Shift then A gives "A SHIFT". Then 7 and Ctrl give "CNTRL SHIFT", and a second
				// Shift gives "SHIFT CNTRL". Escape changes nothing.
				Press(keys, Keys.ShiftKey);
				Press(keys, Keys.A);
				Assert.Equal("A SHIFT", keys.SelectedKey);
				Press(keys, Keys.D7);
				Press(keys, Keys.ControlKey);
				Assert.Equal("CNTRL SHIFT", keys.SelectedKey);
				Press(keys, Keys.ShiftKey);
				Assert.Equal("SHIFT CNTRL", keys.SelectedKey);
				Press(keys, Keys.Escape);
				Assert.Equal("SHIFT CNTRL", keys.SelectedKey);
				((Button)Field(keys, "clearButton")).PerformClick();
				Assert.Equal("", keys.SelectedKey);
			}
		}

		[Fact]
		public void AboutBoxShowsSystemInfoWithDevicesAndCopiesIt()
		{
			MainForm form = MainWindowTests.Open();
			AppPrefs.Instance.RecordDevice = ((NamedId)MorphEngine.GetCaptureDevices(false, false, true)[0]).Id;
			AppPrefs.Instance.PlaybackDevice = ((NamedId)MorphEngine.GetPlaybackDevices(false, false)[1]).Id;
			string info = null, copied = null, box = null;
			When<AboutDialog>(about =>
			{
				When<SystemInfoDialog>(sysInfo =>
				{
					info = ((RichTextBox)Field(sysInfo, "infoTextBox")).Text;
					// This is registered before the click, because the click shows a modal box
					// that would otherwise block.
					When<Form>(b => { box = b.Text; b.Close(); }, "MessageBoxForm");
					Raise((Control)Field(sysInfo, "copyPictureBox"), "OnClick", EventArgs.Empty);
					copied = Clipboard.GetText();
					sysInfo.Close();
				});
				((Button)Field(about, "sysInfoButton")).PerformClick();
				about.Close();
			});
			Item(form, "helpAboutItem");
			Assert.Contains(Environment.MachineName, info);
			Assert.Contains(StringTable.Get(1116) + "1.0.0" + Environment.NewLine, info);
			Assert.Contains("Microphone" + StringTable.Get(1875), info);
			Assert.Contains("Line In" + Environment.NewLine, info);
			Assert.Contains("Headphones" + StringTable.Get(1875), info);
			Assert.Contains(StringTable.Get(1990) + StringTable.Get(AppPrefs.Instance.MuteMicrophone ? 1985 : 1978), info);
			Assert.Equal(StringTable.Get(2666), box);
			Assert.Equal(info.Replace("\r", ""), copied.Replace("\r", ""));
			form.Close();
		}

		[Fact]
		public void HelpLinkF1RequestAndSupportMailReachTheOpener()
		{
			string log = Opener();
			MainForm form = OpenOnFirstPreset();
			Item(form, "helpLinkItem2");
			When<HotKeyDialog>(keys =>
			{
				F1((Control)Field(keys, "selectedKeyTextbox"));
				((Button)Field(keys, "cancelButton")).PerformClick();
			});
			Item(form, "playerHotKeyItem");
			When<OptionsDialog>(dialog =>
			{
				// There is one entry per options page. A null entry selects that page but sends no
				// F1 request.
				string[] focused = { "skinComboBox", null, "qualityTrackBar", null, "tbbFade", "cmbMorphIn" };
				for (int i = 0; i < focused.Length; i++)
				{
					((ListBox)Field(dialog, "pageList")).SelectedIndex = i;
					if (focused[i] != null)
						F1((Control)Field(MainWindowTests.Pages(dialog)[i], focused[i]));
				}
				dialog.Close();
			});
			((ContextMenu)Field(form.Controls[0], "titleMenu")).MenuItems[0].PerformClick();
			Item(form, "helpSystemInfoItem");
			string[] opened = Opened(log, 7);
			Assert.Contains(StringTable.Get(4378), opened);
			foreach (string help in new[] { StringTable.Get(26217), StringTable.Get(0x68b0), StringTable.Get(0x6dcd),
				StringTable.Get(25031), "http://www.zalridor.com/helpfiles/1.0/index.html" })
				Assert.Contains(help, opened);
			string mail = opened.Single(a => a.StartsWith("mailto:"));
			Assert.StartsWith("mailto:" + StringTable.Get(964) + "?subject=" + StringTable.Get(5571) + "&body=%0A%0A", mail);
			Assert.EndsWith(StringTable.Get(5558) + StringTable.Get(5472), mail);
			form.Close();
		}

		[Fact]
		public void LockedFeatureShowsUpgradeThatOpensPurchasePageOrCancelsAndRestores()
		{
			string log = Opener();
			MainForm form = MainWindowTests.Open();
			string feature = null, message = null;
			When<UpgradeDialog>(notice =>
			{
				feature = ((Label)Field(notice, "featureLabel")).Text;
				message = ((Label)Field(notice, "messageLabel")).Text;
				((Button)Field(notice, "upgradeButton")).PerformClick();
			});
			Item(form, "titleUpgradeItem1");
			// The feature name is wrapped by the same text on both sides.
			Assert.Equal(StringTable.Get(8851) + StringTable.Get(6530) + StringTable.Get(8851), feature);
			Assert.Equal(StringTable.Get(6597), message);
			Assert.Equal(new[] { StringTable.Get(6376) }, Opened(log, 1));
			// Opacity is lowered first so that restoring on cancel is visible, as a return to
			// MaxOpacity.
			form.Opacity = 0.5;
			When<UpgradeDialog>(notice => ((Button)Field(notice, "cancelButton")).PerformClick());
			Item(form, "playerUpgradeItem1");
			Assert.Equal(AppPrefs.Instance.MaxOpacity, form.Opacity, 2);
			Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f is UpgradeDialog && f.Visible);
			form.Close();
		}

		[Fact]
		public void RegistryOptionSetsAndClearsItsValuesAndReportsTheFailedStart()
		{
			string keyName = StringTable.Get(7135);
			// The key is deleted first, so the first click sets the values and the second click
			// clears them.
			TestEnv.DeleteKey(Registry.CurrentUser, keyName);
			MainForm form = MainWindowTests.Open();
			List<string> boxes = new List<string>();
			When<Form>(b => { boxes.Add(b.Text); b.Close(); }, "MessageBoxForm");
			Item(form, "playerRegistryItem");
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(keyName))
			{
				Assert.Equal(StringTable.Get(7233), key.GetValue(StringTable.Get(7220)));
				Assert.Equal(StringTable.Get(7233), key.GetValue(StringTable.Get(7286)));
				Assert.Equal(0, key.GetValue(StringTable.Get(7329)));
			}
			// A new watcher is needed because the first one stopped after closing the first box.
			When<Form>(b => { boxes.Add(b.Text); b.Close(); }, "MessageBoxForm");
			Item(form, "playerRegistryItem");
			using (RegistryKey key = Registry.CurrentUser.OpenSubKey(keyName))
			{
				Assert.Null(key.GetValue(StringTable.Get(7220)));
				Assert.Null(key.GetValue(StringTable.Get(7286)));
				Assert.Equal(0, key.GetValue(StringTable.Get(7356)));
			}
			Assert.Equal(new[] { StringTable.Get(7650), StringTable.Get(7650) }, boxes);
			form.Close();
		}
	}
}
