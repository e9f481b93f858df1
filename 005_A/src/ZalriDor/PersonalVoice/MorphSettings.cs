using System;
using System.IO;
using A;

namespace ZalriDor.PersonalVoice
{
	/// <summary>
	/// The personal voice's settings, kept in the program's preferences: whether the welcome
	/// dialog shows at start (the "remind me next time" preference, TipOfDay) and the playback
	/// device.
	/// </summary>
	public class MorphSettings
	{
		public static readonly MorphSettings MainSettings = new MorphSettings();

		public bool ShowWelcomeDialog
		{
			get { return AppPrefs.Instance.TipOfDay; }
			set { AppPrefs.Instance.TipOfDay = value; }
		}

		public Guid PlaybackDevice
		{
			get { return AppPrefs.Instance.PlaybackDevice; }
		}
	}

	/// <summary>
	/// Where voice profiles are kept: the user's data folder, created when missing.
	/// </summary>
	public class MorphPaths
	{
		public static readonly MorphPaths Current = new MorphPaths();

		public string GetProfileDirectory()
		{
			return Directory.CreateDirectory(UserDataFolder.GetPath()).FullName;
		}
	}

	/// <summary>
	/// Which presets a profile is trained towards: all of them, or the current one.
	/// </summary>
	public enum LearningMode
	{
		All,
		Current
	}

	public class LearningSettings
	{
		public static readonly LearningSettings Current = new LearningSettings();

		public LearningMode Mode = LearningMode.All;
	}

	/// <summary>
	/// The id of the help topic the welcome dialog's help links open.
	/// </summary>
	public class HelpState
	{
		public static int m_hintId;
	}
}
