/*
 * Keeps the application's settings in one shared in-memory table of PrefsItem entries keyed by
 * text, and loads and saves that table as an XML array of PrefsItem in a folder under the user's
 * application data. The typed public properties map each setting to a PrefKey name and pass
 * through private get and set helpers for int, bool, double, string, Point, Size and PostEffect.
 * Point, Size and PostEffect values are spread over several entries, each key being the base name
 * plus a StringTable suffix. Most getters store their default the first time a key is missing, so
 * a later Save writes those defaults as well. Load replaces the table from the file and Save
 * writes the whole table back.
 */
using System;
using System.IO;
using System.Collections;
using System.Xml;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Drawing;
using ZalriDor.MorphGlue;
using ZalriDor.VoiceMorph;

namespace A
{
	public class AppPrefs
	{
		#region members

		const int DefaultIndex = 0;
		const string ConfigFileName = "App.config";
		
		/// <summary>
		/// The one shared object, created by the static constructor before the class is first used;
		/// all callers reach the same table through Instance.
		/// </summary>
		static AppPrefs instance;

		/// <summary>
		/// Maps each key text to its PrefsItem, with one entry per key. Composite values such as a
		/// Point or a PostEffect take several entries whose keys share a common prefix.
		/// </summary>
		Hashtable prefs = new Hashtable();
		
		#endregion
		
		#region ctor
		
		static AppPrefs()
		{
			instance = new AppPrefs();
		}
		
		/// <summary>
		/// Private, so Instance is the only way to get at the table.
		/// </summary>
		private AppPrefs()
		{
		}
		
		#endregion
		
		#region private methods
		
		void Clear()
		{
			prefs.Clear();
		}
		
		PrefsItem GetItem (string key)
		{
			return prefs[key] as PrefsItem;
		}
		
		PrefsItem GetItem (PrefKey key)
		{
			return GetItem(key.ToString());
		}
		
		/// <summary>
		/// Adds a new key, or replaces an existing entry only when both have the same ValueType. A
		/// value of another type for a known key is dropped without notice: a key first stored as
		/// an int keeps its int entry when a bool is set for it. Load also goes through here, so if
		/// the file has a key twice, the first type seen for it wins.
		/// </summary>
		void SetItem (PrefsItem item)
		{
			if (!prefs.ContainsKey(item.Key)) {
				prefs.Add(item.Key, item);
			} else {
				PrefsItem existing = prefs[item.Key] as PrefsItem;
				if (existing.ValueType == item.ValueType) {
					prefs[item.Key] = item;
				}
			}
		}
		
		#endregion
		
		#region public props

		public string PrefsFilePath
		{
			get
			{
				// The file name from StringTable is appended directly to PrefsFolder, so
				// PrefsFolder has to end with whatever separator the file name needs.
				return PrefsFolder + StringTable.Get(10278);
			}
		}
		
		public string PrefsFolder
		{
			get
			{
				// Joins the per-user application data folder, the company name and the product
				// name with StringTable texts. Save creates this folder if it is missing.
				return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + StringTable.Get(7981) +
					Application.CompanyName + StringTable.Get(7981) + Application.ProductName + StringTable.Get(10301);
			}	
		}
		
		public Point AppLocation
		{
			get { return GetPoint(PrefKey.AppLocation); }
			set { SetValue(PrefKey.AppLocation, value); }
		}
		
		public Size AppSize
		{
			get { return GetSize(PrefKey.AppSize); }
			set { SetValue(PrefKey.AppSize, value); }
		}
		
		public Size AppMinSize
		{
			get { return GetSize(PrefKey.AppMinSize); }
			set { SetValue(PrefKey.AppMinSize, value); }
		}
		
		public FormWindowState AppWindowState
		{
			get
			{
				// An empty stored text, which is also what a first read stores, gives Normal.
				// Otherwise the enum name written by the setter is parsed without regard to case.
				FormWindowState state = FormWindowState.Normal;
				string text = GetString(PrefKey.AppWindowState);
				if (text != string.Empty) { state = (FormWindowState) Enum.Parse(typeof(FormWindowState), text, true); }
				return state;
			}
			set { SetValue(PrefKey.AppWindowState, value.ToString()); }
		}
		
		public float PitchShift
		{
			get
			{
				// A stored 0, including the 0 that GetDouble stores for a missing key, counts as
				// unset. It becomes 1, and that 1 is written back, so later reads find 1 directly.
				float shift = (float) GetDouble(PrefKey.PitchShift);
				if (shift == 0f) {
					shift = 1f;
					SetValue(PrefKey.PitchShift, shift);
				}
				return shift;
			}
			set { SetValue(PrefKey.PitchShift, value); }
		}
		
		public int FFTFrame
		{
			// A missing key yields and stores 2048; STFT below does the same with 4. Once stored,
			// that value is returned even if the default here changes.
			get { return GetInt(PrefKey.FFTFrame, 2048); }
			set { SetValue(PrefKey.FFTFrame, value); }
		}
		
		public int STFT
		{
			get { return GetInt(PrefKey.STFT, 4); }
			set { SetValue(PrefKey.STFT, value); }
		}
		
		public float TimbreShift
		{
			// With no stored value this reads 0, and GetDouble stores 0 for the key.
			get { return (float) GetDouble(PrefKey.TimbreShift); }
			set { SetValue(PrefKey.TimbreShift, value); }
		}
		
		public float TimbreStrength
		{
			get { return (float) GetDouble(PrefKey.TimbreStrength); }
			set { SetValue(PrefKey.TimbreStrength, value); }
		}
		
		public ViewModeType ViewMode
		{
			get
			{
				// An empty or missing value falls back to SOUNDFX; a stored name is parsed without
				// regard to case.
				ViewModeType mode = ViewModeType.SOUNDFX;
				string text = GetString(PrefKey.ViewMode);
				if (text != string.Empty) {
					mode = (ViewModeType) Enum.Parse(typeof(ViewModeType), text, true);
				}
				return mode;
			}
			set { SetValue(PrefKey.ViewMode, value.ToString()); }
		}
		
		public bool IsCompactMode
		{
			get { return GetBool(PrefKey.IsCompactMode); }
			set { SetValue(PrefKey.IsCompactMode, value); }
		}
		
		public Size PreCompactSize
		{
			get { return GetSize(PrefKey.PreCompactSize); }
			set { SetValue(PrefKey.PreCompactSize, value); }
		}
		
		public Size PreCompactMinSize
		{
			get { return GetSize(PrefKey.PreCompactMinSize); }
			set { SetValue(PrefKey.PreCompactMinSize, value); }
		}
		
		public string SkinName
		{
			get { return GetString(PrefKey.SkinName); }
			set { SetValue(PrefKey.SkinName, value); }
		}
		
		public float MaxOpacity
		{
			get
			{
				float opacity = (float) GetDouble(PrefKey.MaxOpacity);
				// Any value at or below zero, including the 0 stored for a missing key, is
				// replaced by 1 and saved, so the value returned is always positive.
				if (opacity <= 0.0f) {
					opacity = 1f;
					SetValue(PrefKey.MaxOpacity, opacity);
				}
				return opacity;
			}
			set { SetValue(PrefKey.MaxOpacity, value); }
		}
		
		public int EQBand30
		{
			// Each equalizer band is a plain int with default 0, stored on first read like any
			// other int.
			get { return GetInt(PrefKey.EQBand30); }
			set { SetValue(PrefKey.EQBand30, value); }
		}
		
		public int EQBand60
		{
			get { return GetInt(PrefKey.EQBand60); }
			set { SetValue(PrefKey.EQBand60, value); }
		}
		
		public int EQBand125
		{
			get { return GetInt(PrefKey.EQBand125); }
			set { SetValue(PrefKey.EQBand125, value); }
		}
		
		public int EQBand250
		{
			get { return GetInt(PrefKey.EQBand250); }
			set { SetValue(PrefKey.EQBand250, value); }
		}
		
		public int EQBand500
		{
			get { return GetInt(PrefKey.EQBand500); }
			set { SetValue(PrefKey.EQBand500, value); }
		}
		
		public int EQBand1000
		{
			get { return GetInt(PrefKey.EQBand1000); }
			set { SetValue(PrefKey.EQBand1000, value); }
		}
		
		public int EQBand2000
		{
			get { return GetInt(PrefKey.EQBand2000); }
			set { SetValue(PrefKey.EQBand2000, value); }
		}
		
		public int EQBand4000
		{
			get { return GetInt(PrefKey.EQBand4000); }
			set { SetValue(PrefKey.EQBand4000, value); }
		}
		
		public int EQBand8000
		{
			get { return GetInt(PrefKey.EQBand8000); }
			set { SetValue(PrefKey.EQBand8000, value); }
		}
		
		public int EQBand16000
		{
			get { return GetInt(PrefKey.EQBand16000); }
			set { SetValue(PrefKey.EQBand16000, value); }
		}
		
		public string TempDir
		{
			get
			{
				// A missing or empty entry takes the system temporary path, which is then stored
				// so the same folder is used from then on.
				string dir = GetString(PrefKey.TempDir);
				if (dir == string.Empty) {
					dir = Path.GetTempPath();
					SetValue(PrefKey.TempDir, dir);
				}
				return dir;
			}
			set { SetValue(PrefKey.TempDir, value); }
		}
		
		public bool MuteMicrophone
		{
			get { return GetBool(PrefKey.MuteMicrophone); }
			set { SetValue(PrefKey.MuteMicrophone, value); }
		}
		
		public bool AudioEngineOn
		{
			get
			{
				// A missing entry means on. The check short-circuits before GetBool, so reading
				// this does not create the entry; only the setter does.
				PrefsItem item = GetItem(PrefKey.AudioEngineOn);
				return (item == null || GetBool(PrefKey.AudioEngineOn));
			}
			set { SetValue(PrefKey.AudioEngineOn, value); }
		}
		
		public bool DuplexOn
		{
			get
			{
				PrefsItem item = GetItem(PrefKey.DuplexOn);
				return (item == null || GetBool(PrefKey.DuplexOn));
			}
			set { SetValue(PrefKey.DuplexOn, value); }
		}
		
		public bool LoadOnStartup
		{
			get
			{
				// When no entry exists yet, the answer comes from whether a file named by
				// StringTable is in the user's Startup folder. That answer is cached as the stored
				// value, so later reads never look at the file again.
				PrefsItem item = GetItem(PrefKey.LoadOnStartup);
				if (item != null) {
					return GetBool(PrefKey.LoadOnStartup);
				}
				
				// Path.Combine joins the Startup folder and the StringTable file name.
				bool exists = File.Exists(
					Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Startup), StringTable.Get(10310))
				);
				
				SetValue(PrefKey.LoadOnStartup, exists);
				
				return exists;
			}
			set { SetValue(PrefKey.LoadOnStartup, value); }
		}
		
		public Guid PlaybackDevice
		{
			get
			{
				// Only an existing entry is parsed as a Guid from its text; with no entry this
				// returns Guid.Empty without storing anything.
				PrefsItem item = GetItem(PrefKey.PlaybackDevice);
				if (item != null) {
					return new Guid(GetString(PrefKey.PlaybackDevice));
				}
				
				return Guid.Empty;
			}
			set { SetValue(PrefKey.PlaybackDevice, value.ToString()); }
		}
		
		public Guid RecordDevice
		{
			get
			{
				PrefsItem item = GetItem(PrefKey.RecordDevice);
				if (item != null) {
					return new Guid(GetString(PrefKey.RecordDevice));
				}
				
				return Guid.Empty;
			}
			set { SetValue(PrefKey.RecordDevice, value.ToString()); }
		}
		
		public float FullDuplexDelay
		{
			// Unlike the one-argument GetDouble, this overload uses 1 as the default and stores 1
			// when the key is missing.
			get { return (float) GetDouble(PrefKey.FullDuplexDelay, 1d); }
			set { SetValue(PrefKey.FullDuplexDelay, value); }
		}
		
		public string TalkKeyValue
		{
			get { return GetString(PrefKey.TalkKeyValue); }
			set { SetValue(PrefKey.TalkKeyValue, value); }
		}
		
		public bool TalkKeyOn
		{
			get { return GetBool(PrefKey.TalkKeyOn); }
			set { SetValue(PrefKey.TalkKeyOn, value); }
		}
		
		public bool KMSFListenOn
		{
			get { return GetBool(PrefKey.KMSFListenOn); }
			set { SetValue(PrefKey.KMSFListenOn, value); }
		}
		
		public string KMSFListenValue
		{
			get { return GetString(PrefKey.KMSFListenValue); }
			set { SetValue(PrefKey.KMSFListenValue, value); }
		}
		
		public bool KMSFPlayOn
		{
			get { return GetBool(PrefKey.KMSFPlayOn); }
			set { SetValue(PrefKey.KMSFPlayOn, value); }
		}
		
		public string KMSFPlayValue
		{
			get { return GetString(PrefKey.KMSFPlayValue); }
			set { SetValue(PrefKey.KMSFPlayValue, value); }
		}
		
		public bool KMSFNextOn
		{
			get { return GetBool(PrefKey.KMSFNextOn); }
			set { SetValue(PrefKey.KMSFNextOn, value); }
		}
		
		public string KMSFNextValue
		{
			get { return GetString(PrefKey.KMSFNextValue); }
			set { SetValue(PrefKey.KMSFNextValue, value); }
		}
		
		public bool KMSFPrevOn
		{
			get { return GetBool(PrefKey.KMSFPrevOn); }
			set { SetValue(PrefKey.KMSFPrevOn, value); }
		}
		
		public string KMSFPrevValue
		{
			get { return GetString(PrefKey.KMSFPrevValue); }
			set { SetValue(PrefKey.KMSFPrevValue, value); }
		}
		
		public bool KMAListenOn
		{
			get { return GetBool(PrefKey.KMAListenOn); }
			set { SetValue(PrefKey.KMAListenOn, value); }
		}
		
		public string KMAListenValue
		{
			get { return GetString(PrefKey.KMAListenValue); }
			set { SetValue(PrefKey.KMAListenValue, value); }
		}
		
		public bool KMANextOn
		{
			get { return GetBool(PrefKey.KMANextOn); }
			set { SetValue(PrefKey.KMANextOn, value); }
		}
		
		public string KMANextValue
		{
			get { return GetString(PrefKey.KMANextValue); }
			set { SetValue(PrefKey.KMANextValue, value); }
		}
		
		public bool KMAPrevOn
		{
			get { return GetBool(PrefKey.KMAPrevOn); }
			set { SetValue(PrefKey.KMAPrevOn, value); }
		}
		
		public string KMAPrevValue
		{
			get { return GetString(PrefKey.KMAPrevValue); }
			set { SetValue(PrefKey.KMAPrevValue, value); }
		}
		
		public bool KMCCurTimeOn
		{
			get { return GetBool(PrefKey.KMCCurTimeOn); }
			set { SetValue(PrefKey.KMCCurTimeOn, value); }
		}
		
		public string KMCCurTimeValue
		{
			get { return GetString(PrefKey.KMCCurTimeValue); }
			set { SetValue(PrefKey.KMCCurTimeValue, value); }
		}
		
		public Guid LastPreset
		{
			get
			{
				// GetString stores an empty text for a missing key, and empty text maps to
				// Guid.Empty. Otherwise the text written by the setter is parsed back.
				string text = GetString(PrefKey.LastPreset);
				if (text != string.Empty) { return new Guid(text); }
				return Guid.Empty;
			}
			set { SetValue(PrefKey.LastPreset, value.ToString()); }
		}
		
		public int MorphThreshold
		{
			get { return GetInt(PrefKey.MorphThreshold, 0); }
			set { SetValue(PrefKey.MorphThreshold, value); }
		}
		
		public bool EchoCancel
		{
			get { return GetBool(PrefKey.EchoCancel, false); }
			set { SetValue(PrefKey.EchoCancel, value); }
		}
		
		public bool TipOfDay
		{
			get { return GetBool(PrefKey.TipOfDay, true); }
			set { SetValue(PrefKey.TipOfDay, value); }
		}
		
		public int TipOfDayIndex
		{
			get { return GetInt(PrefKey.TipOfDayIndex, 0); }
			set { SetValue(PrefKey.TipOfDayIndex, value); }
		}
		
		public bool Use24HourClock
		{
			get { return GetBool(PrefKey.Use24HourClock, false); }
			set { SetValue(PrefKey.Use24HourClock, value); }
		}
		
		/// <summary>
		/// Returns null when no effect of this type has been stored, because the string overload
		/// only builds an effect when the presence flag under this key is true.
		/// </summary>
		public PostEffect GetPostEffect(EffectType effectType)
		{
			// The key is the effect type name followed by the StringTable.Get(10339) text.
			// GetPostEffect(string) splits the key on that same text, so both methods must build
			// it the same way.
			string key = effectType.ToString() + StringTable.Get(10339);
			return GetPostEffect(key);
		}
		
		public void SetPostEffect (PostEffect effect)
		{
			// Builds the same key form as GetPostEffect, so an effect written here is read back by
			// its type.
			string key = effect.EffectsType.ToString() + StringTable.Get(10339);
			this.SetValue(key, effect);
		}
		
		public bool ConnectionPrompt
		{
			get { return GetBool(PrefKey.ConnectionPrompt, true); }
			set { SetValue(PrefKey.ConnectionPrompt, value); }
		}
		
		public bool AutoDetectVolume
		{
			get { return GetBool(PrefKey.AutoDetectVolume, false); }
			set { SetValue(PrefKey.AutoDetectVolume, value); }
		}
		
		public bool SuppressScreechTest
		{
			get { return GetBool(PrefKey.SuppressScreechTest, false); }
			set { SetValue(PrefKey.SuppressScreechTest, value); }
		}
		
		public bool Shuffle
		{
			get { return GetBool(PrefKey.Shuffle, false); }
			set { SetValue(PrefKey.Shuffle, value); }
		}
		
		public bool AutoPlay
		{
			get { return GetBool(PrefKey.AutoPlay, false); }
			set { SetValue(PrefKey.AutoPlay, value); }
		}
		
		#endregion
		
		#region point
		
		void SetValue(PrefKey key, Point point)
		{
			SetValue(key.ToString(), point);
		}
		
		/// <summary>
		/// Stores X and Y as two int entries under the key plus two StringTable suffixes; the Point
		/// itself is never stored as one item.
		/// </summary>
		void SetValue(string key, Point point)
		{
			this.SetValue(key + StringTable.Get(10352), point.X);
			this.SetValue(key + StringTable.Get(10355), point.Y);
		}
		
		Point GetPoint(PrefKey key)
		{
			return GetPoint(key.ToString());
		}
		
		/// <summary>
		/// Reads both coordinates through GetInt, so a missing part reads 0 and is stored as 0. A
		/// setting that was never saved comes back as (0, 0).
		/// </summary>
		Point GetPoint(string key)
		{
			Point point = Point.Empty;
			point.X = GetInt(key + StringTable.Get(10352));
			point.Y = GetInt(key + StringTable.Get(10355));

			return point;
		}
		
		#endregion
		
		#region size
		
		void SetValue(PrefKey key, Size size) { SetValue(key.ToString(), size); }
		
		/// <summary>
		/// Same scheme as Point, with width and height under their own StringTable suffixes.
		/// </summary>
		void SetValue(string key, Size size)
		{
			this.SetValue(key + StringTable.Get(10358), size.Width);
			this.SetValue(key + StringTable.Get(10361), size.Height);
		}
		
		Size GetSize(PrefKey key) { return GetSize(key.ToString()); }
		
		/// <summary>
		/// A missing part reads and stores 0, so an unsaved size is 0 by 0.
		/// </summary>
		Size GetSize(string key)
		{
			Size size = Size.Empty;
			size.Width = GetInt(key + StringTable.Get(10358));
			size.Height = GetInt(key + StringTable.Get(10361));
			return size;
		}
		
		#endregion
		
		#region int
		
		void SetValue(PrefKey key, int value) { SetValue(key.ToString(), value); }
		
		void SetValue(string key, int value)
		{
			PrefsItem item = new PrefsItem(key, value);
			this.SetItem (item);
		}
		
		int GetInt(PrefKey key) { return GetInt(key.ToString(), 0); }
		int GetInt (PrefKey key, int defaultValue) { return GetInt(key.ToString(), defaultValue); }
		int GetInt (string key) { return GetInt(key, 0); }
		
		/// <summary>
		/// Returns the stored IntValue, or stores and returns the default when the key is missing.
		/// For example, the first FFTFrame read on an empty table adds an int item of 2048, and
		/// Save persists it.
		/// </summary>
		int GetInt (string key, int defaultValue)
		{
			int value = defaultValue; 
			PrefsItem item = this.GetItem (key);
			if (item != null) { value = item.IntValue; }
			else {
				item = new PrefsItem(key, value);
				this.SetItem(item);
			}
			return value;
		}
		
		#endregion
		
		#region bool
		
		void SetValue(PrefKey key, bool value) { SetValue(key.ToString(), value); }
		
		void SetValue(string key, bool value)
		{
			PrefsItem item = new PrefsItem(key, value);
			this.SetItem (item);
		}
		
		bool GetBool (PrefKey key) { return GetBool(key.ToString(), false); }
		bool GetBool (PrefKey key, bool defaultValue) { return GetBool(key.ToString(), defaultValue); }
		
		/// <summary>
		/// Same pattern for bools: an absent key gets defaultValue, which is stored as a bool item.
		/// </summary>
		bool GetBool (string key, bool defaultValue)
		{
			bool value = defaultValue; 
			PrefsItem item = this.GetItem (key);
			if (item != null) { value = item.BoolValue; }
			else {
				item = new PrefsItem(key, value);
				this.SetItem(item);
			}
			return value;
		}
		
		#endregion
		
		#region double
		
		void SetValue (PrefKey key, double value) { SetValue(key.ToString(), value); }
		
		void SetValue(string key, double value)
		{
			PrefsItem item = new PrefsItem(key, value);
			this.SetItem (item);
		}
		
		double GetDouble (PrefKey key) { return GetDouble (key.ToString()); }
		
		/// <summary>
		/// Takes the PrefKey straight to GetItem and converts to text only when it has to create
		/// the entry with the default.
		/// </summary>
		double GetDouble (PrefKey key, double defaultValue)
		{
			double value = defaultValue; 
			PrefsItem item = this.GetItem (key);
			if (item != null) { value = item.DoubleValue; }
			else {
				item = new PrefsItem(key.ToString(), value);
				this.SetItem(item);
			}
			return value;
		}
		
		/// <summary>
		/// The string-key form always defaults to 0 and stores that 0 for a missing key.
		/// </summary>
		double GetDouble (string key)
		{
			double value = 0d; 
			PrefsItem item = this.GetItem (key);
			if (item != null) { value = item.DoubleValue; }
			else {
				item = new PrefsItem(key, value);
				this.SetItem(item);
			}
			return value;
		}
		
		#endregion
		
		#region string

		void SetValue (PrefKey key, string value) { SetValue(key.ToString(), value); }

		void SetValue (string key, string value)
		{
			PrefsItem item = new PrefsItem(key, value);
			this.SetItem (item);
		}

		string GetString (PrefKey key) { return GetString(key.ToString()); }
		
		/// <summary>
		/// A missing key yields an empty text, and that empty text is stored, so later reads find
		/// an entry.
		/// </summary>
		string GetString(string key)
		{
			string value = string.Empty; 
			PrefsItem item = this.GetItem (key);
			if (item != null) { value = item.Value; }
			else {
				item = new PrefsItem(key, value);
				this.SetItem(item);
			}
			return value;
		}
		
		#endregion
		
		#region PostEffect
		
		void SetValue(PrefKey key, PostEffect effect) { SetValue(key.ToString(), effect); }
		
		void SetValue(string key, PostEffect effect)
		{
			// Write out if it's there (on) or not.
			this.SetValue(key, true);
			// The float fields widen to double and use the double overload, so they come back
			// through GetDouble and a cast to float.
			this.SetValue(key + StringTable.Get(10364), effect.DecayTime);
			this.SetValue(key + StringTable.Get(10383), effect.DelayTime);
			this.SetValue(key + StringTable.Get(10402), effect.DistortionLevel);
			this.SetValue(key + StringTable.Get(10433), effect.DryLevel);
			this.SetValue(key + StringTable.Get(10450), effect.Mix);
			this.SetValue(key + StringTable.Get(10457), effect.ReverbFactor);
			this.SetValue(key + StringTable.Get(10482), effect.WetLevel);
			this.SetValue(key + StringTable.Get(1985), effect.On);
			this.SetValue(key + StringTable.Get(10499), effect.PlayBackground);
		}
		
		PostEffect GetPostEffect(PrefKey key) { return GetPostEffect(key.ToString()); }
		
		/// <summary>
		/// The effect type name is the text before the first occurrence of the StringTable marker;
		/// a key without the marker gives null. The bare key holds the presence flag, so a false or
		/// missing flag also gives null, and a missing flag is stored as false.
		/// </summary>
		PostEffect GetPostEffect(string key)
		{
			PostEffect effect = null; 
			int index = key.IndexOf(StringTable.Get(10339));
			if (index != -1) {
				string typeName = key.Substring(0, index);
				if (GetBool(key, false)) {
					// The type name is parsed without regard to case, so it has to match an
					// EffectType name.
					effect = new PostEffect((EffectType) Enum.Parse(typeof(EffectType), typeName, true));
					effect.DecayTime = (float) GetDouble(key + StringTable.Get(10364));
					effect.DelayTime = (float) GetDouble(key + StringTable.Get(10383));
					effect.DistortionLevel = (float) GetDouble(key + StringTable.Get(10402));
					effect.DryLevel = (float) GetDouble(key + StringTable.Get(10433));
					effect.Mix = (float) GetDouble(key + StringTable.Get(10450));
					effect.ReverbFactor = (float) GetDouble(key + StringTable.Get(10457));
					effect.WetLevel = (float) GetDouble(key + StringTable.Get(10482));
					effect.On = GetBool(key + StringTable.Get(1985), false);
					effect.PlayBackground = GetBool(key + StringTable.Get(10499), false);
				}
			}
			return effect;
		}
		
		#endregion
		
		#region singleton

		/// <summary>
		/// Every caller shares this one instance and its table.
		/// </summary>
		public static AppPrefs Instance
		{
			get { return instance; }
		}
		
		#endregion

		#region public methods
		
		/// <summary>
		/// Reads the saved array and, only after it parses, clears the table and adds each item. A
		/// missing file or folder leaves the current table untouched.
		/// </summary>
		public void Load ()
		{
			XmlSerializer serializer = new XmlSerializer(typeof(PrefsItem[]));
			FileStream stream = null;
			try {
				stream = new FileStream(this.PrefsFilePath, FileMode.Open);
				// Setting XmlResolver to null stops the reader from resolving external resources
				// while reading the file.
				XmlReader reader = new XmlTextReader(stream) { XmlResolver = null };
				
				PrefsItem[] items = (PrefsItem[]) serializer.Deserialize(reader);
				
				// Clearing after deserialization means a failed read does not wipe values already
				// in memory. A successful read drops any defaults that getters stored earlier.
				Clear();
				
				foreach (PrefsItem item in items) {
					SetItem(item);
				}
				
				reader.Close();
				stream.Close();
			} catch (FileNotFoundException) {
				
			} catch (DirectoryNotFoundException) {
				
			} catch (Exception) {
				// It is possible the file we saved out is corrupt. If that is
				// the case, on next app file lets delete it.
				if (stream != null) { stream.Close(); }
				// Any other failure is taken to mean a corrupt file, which is deleted so the next
				// Load starts from defaults. Errors raised while deleting are ignored.
				try { File.Delete(this.PrefsFilePath); } catch (Exception) {}
			}
		}

		/// <summary>
		/// Makes sure the folder exists, then writes every entry, including the defaults stored by
		/// getters, over the existing file.
		/// </summary>
		public void Save()
		{
			if (!Directory.Exists(this.PrefsFolder)) {
				Directory.CreateDirectory(this.PrefsFolder);
			}

			// Copies the table's values into an array for the serializer. The order follows the
			// Hashtable's enumeration, which is not fixed.
			PrefsItem[] items = new PrefsItem[prefs.Count];
			int index = 0;
			IDictionaryEnumerator enumerator = prefs.GetEnumerator();

			while (enumerator.MoveNext()) {
				items[index] = enumerator.Value as PrefsItem;
				index++;
			}
			
			XmlSerializer serializer = new XmlSerializer(typeof(PrefsItem[]));
			// StreamWriter overwrites any existing file, and the using block closes it even if
			// serialization throws.
			using (TextWriter writer = new StreamWriter(this.PrefsFilePath)) {
				serializer.Serialize(writer, items);
				writer.Flush();
			}
		}

		#endregion
	}
}
