using System;
using System.Collections;
using System.Globalization;
using System.Xml;

namespace ZalriDor.VoiceMorph
{
	/// <summary>
	/// One voice preset: its ids and name, the archive (PresetFile) that holds its sample and icon,
	/// and the morph values it sets.
	/// </summary>
	public class PresetItem
	{
		private Guid presetID;
		private int productID;
		private string presetName = string.Empty;
		private string presetFile;
		private string sampleFile = string.Empty;
		private string icon = string.Empty;
		private string targetFile = string.Empty;
		private float pitchShift = 1f;
		private float timbre;
		private float timbreStrength;
		private EqualizerItem eq = new EqualizerItem();
		private ArrayList effects = new ArrayList();
		private string hotKey = string.Empty;

		public PresetItem(string folder)
		{
			this.presetFile = folder;
		}

		public PresetItem(string name, Guid id, int productId, string folder)
		{
			this.presetName = name;
			this.presetID = id;
			this.productID = productId;
			this.presetFile = folder;
		}

		/// <summary>
		/// Reads a PresetItem node: its attributes PresetID, ProductID, PresetName, SampleFile,
		/// Icon, PitchShift, Timbre and TimbreStrength, and its equalizer bands.
		/// </summary>
		public void ReadXml(XmlNode node)
		{
			XmlElement element = (XmlElement)node;
			this.presetID = new Guid(element.GetAttribute("PresetID"));
			this.productID = int.Parse(element.GetAttribute("ProductID"), CultureInfo.InvariantCulture);
			this.presetName = element.GetAttribute("PresetName");
			this.sampleFile = element.GetAttribute("SampleFile");
			this.icon = element.GetAttribute("Icon");
			this.pitchShift = ReadFloat(element, "PitchShift", 1f);
			this.timbre = ReadFloat(element, "Timbre", 0f);
			this.timbreStrength = ReadFloat(element, "TimbreStrength", 0f);
			this.eq.ReadXml(node);
		}

		private static float ReadFloat(XmlElement element, string name, float defaultValue)
		{
			string text = element.GetAttribute(name);
			return text.Length > 0 ? float.Parse(text, CultureInfo.InvariantCulture) : defaultValue;
		}

		public Guid PresetID { get { return presetID; } }
		public int ProductID { get { return productID; } }
		public string PresetName { get { return presetName; } }
		public string PresetFile { get { return presetFile; } }
		public string SampleFile { get { return sampleFile; } set { sampleFile = value; } }
		public string Icon { get { return icon; } set { icon = value; } }
		public string TargetFile { get { return targetFile; } set { targetFile = value; } }
		public float PitchShift { get { return pitchShift; } set { pitchShift = value; } }
		public float Timbre { get { return timbre; } set { timbre = value; } }
		public float TimbreStrength { get { return timbreStrength; } set { timbreStrength = value; } }
		public EqualizerItem EQ { get { return eq; } set { eq = value; } }
		public ArrayList Effects { get { return effects; } set { effects = value; } }
		/// <summary>The key sequence that selects this preset, as HotKeyDialog builds it; empty for none.</summary>
		public string HotKey { get { return hotKey; } set { hotKey = value; } }

		public override string ToString()
		{
			return presetName;
		}
	}

	/// <summary>
	/// What training learned for one preset.
	/// </summary>
	public class LearningItem
	{
		private PresetItem preset;

		public LearningItem(PresetItem preset)
		{
			this.preset = preset;
		}

		public PresetItem Preset
		{
			get { return preset; }
		}

		/// <summary>
		/// The voice learned for the preset.
		/// </summary>
		public A.MorphData Voice { get; set; }
	}

	/// <summary>
	/// A trained voice profile: its file, title and description and the items learned for it.
	/// </summary>
	public class LearningProfile
	{
		private ArrayList learnedItems = new ArrayList();

		public string FilePath { get; set; }
		public string Title { get; set; }
		public string Description { get; set; }

		public ArrayList LearnedItems
		{
			get { return learnedItems; }
		}
	}
}
