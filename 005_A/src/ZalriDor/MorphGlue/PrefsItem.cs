using System;
using System.Globalization;
using System.Xml.Serialization;

namespace ZalriDor.MorphGlue
{
	/// <summary>
	/// The kind of value a PrefsItem holds.
	/// </summary>
	public enum PrefsType
	{
		String,
		Int,
		Bool,
		Double
	}

	/// <summary>
	/// One stored preference: its key, the kind of its value and the value as invariant text, so
	/// the whole store is written and read as a PrefsItem array. A value text that does not parse
	/// reads as the type's default.
	/// </summary>
	public class PrefsItem
	{
		private string key = string.Empty;
		private PrefsType valueType = PrefsType.String;
		private string value = string.Empty;

		public PrefsItem()
		{
		}

		public PrefsItem(string key, string value) : this(key, PrefsType.String, value)
		{
		}

		public PrefsItem(string key, int value) : this(key, PrefsType.Int, value.ToString(CultureInfo.InvariantCulture))
		{
		}

		public PrefsItem(string key, bool value) : this(key, PrefsType.Bool, value.ToString())
		{
		}

		public PrefsItem(string key, double value) : this(key, PrefsType.Double, value.ToString("R", CultureInfo.InvariantCulture))
		{
		}

		private PrefsItem(string key, PrefsType valueType, string value)
		{
			this.key = key;
			this.valueType = valueType;
			this.value = value;
		}

		public string Key
		{
			get { return key; }
			set { key = value; }
		}

		public PrefsType ValueType
		{
			get { return valueType; }
			set { valueType = value; }
		}

		public string Value
		{
			get { return value; }
			set { this.value = value; }
		}

		[XmlIgnore]
		public int IntValue
		{
			get
			{
				int result;
				int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out result);
				return result;
			}
		}

		[XmlIgnore]
		public bool BoolValue
		{
			get
			{
				bool result;
				bool.TryParse(value, out result);
				return result;
			}
		}

		[XmlIgnore]
		public double DoubleValue
		{
			get
			{
				double result;
				double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result);
				return result;
			}
		}
	}
}
