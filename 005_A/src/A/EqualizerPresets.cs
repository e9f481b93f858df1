/*
 * Holds two lists of ten-band equalizer presets: built-in defaults read from a resource embedded
 * in the entry assembly, and user presets read from and written to an XML file under the user's
 * application data folder. Both lists are stored in an EqualizerHolder and moved with
 * XmlSerializer, which is also told about EqualizerItem so the untyped list can carry it.
 * EqualizerItem keeps one integer gain per fixed frequency and can also copy its bands from the
 * shared application preferences. It can also write its bands into, or read them from, a
 * hand-built XML node.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.Reflection;
using System.IO;
using System.Collections;
using System.Windows.Forms;

namespace A
{
	public class NamedObject
	{
		protected string name;
	}

	public class EqualizerPresets
	{
		/// <summary>
		/// Only read and written through CurrentItem; nothing else in this class uses it, and it
		/// need not be a member of either list.
		/// </summary>
		private ZalriDor.VoiceMorph.EqualizerItem currentItem;
		private ZalriDor.VoiceMorph.EqualizerHolder userPresets = new ZalriDor.VoiceMorph.EqualizerHolder();
		private ZalriDor.VoiceMorph.EqualizerHolder defaultPresets = new ZalriDor.VoiceMorph.EqualizerHolder();
		
		public ZalriDor.VoiceMorph.EqualizerItem CurrentItem {
			get{ return (this.currentItem); }
			set{ this.currentItem = value; }
		}


		
		/// <summary>
		/// ArrayList.Contains uses Equals, and EqualizerItem does not override it, so this check
		/// compares references: a second item with the same name and bands is still added.
		/// </summary>
		public void AddPreset(ZalriDor.VoiceMorph.EqualizerItem item)
		{
			if (!this.userPresets.Items.Contains(item))
			{
				this.userPresets.Items.Add(item);
			}
		}

		/// <summary>
		/// Removing an item that is not in the list does nothing.
		/// </summary>
		public void RemovePreset(ZalriDor.VoiceMorph.EqualizerItem item)
		{
			if (this.userPresets.Items.Contains(item))
			{
				this.userPresets.Items.Remove(item);
			}
		}

		public void ClearPresets()
		{
			this.userPresets.Items.Clear();
		}

		/// <summary>
		/// Returns the live list, not a copy, so a caller's changes are what SaveUserPresets
		/// writes. After LoadUserPresets runs, the holder is replaced and a list returned earlier
		/// no longer belongs to this object.
		/// </summary>
		public ArrayList GetUserPresets()
		{
			return this.userPresets.Items;
		}

		public ArrayList GetDefaultPresets()
		{
			return this.defaultPresets.Items;
		}

		/// <summary>
		/// If the resource is not found, the stream is null and the previous default list is kept
		/// unchanged.
		/// </summary>
		public void LoadDefaultPresets()
		{
			Stream stream = Assembly.GetEntryAssembly().GetManifestResourceStream(StringTable.Get(7839));
			if (stream != null)
			{
				// The holder's list is an untyped ArrayList, so the serializer has to be told
				// about EqualizerItem to write and read its elements.
				System.Type[] extraTypes = new Type[]{typeof(ZalriDor.VoiceMorph.EqualizerItem)};
				this.defaultPresets = new XmlSerializer(typeof(ZalriDor.VoiceMorph.EqualizerHolder), extraTypes).Deserialize(stream) as ZalriDor.VoiceMorph.EqualizerHolder;
				stream.Close();
			}
		}

		public void LoadUserPresets()
		{
			string name = this.GetPresetsFilePath();
			// The list is reset before the file check, so a missing file leaves an empty user list
			// rather than the earlier one.
			this.userPresets = new ZalriDor.VoiceMorph.EqualizerHolder();
			if (File.Exists(name))
			{
				using(Stream stream = new FileStream(name, FileMode.Open, FileAccess.Read))
				{
					System.Type[] extraTypes = new Type[]{typeof(ZalriDor.VoiceMorph.EqualizerItem)};
					this.userPresets = new XmlSerializer(typeof(ZalriDor.VoiceMorph.EqualizerHolder), extraTypes).Deserialize(stream) as ZalriDor.VoiceMorph.EqualizerHolder;
					stream.Close();
				}
			}
		}

		public void SaveUserPresets()
		{
			// FileMode.Create overwrites any existing file. The path lookup also creates the
			// folders if they are missing.
			using(Stream stream = new FileStream(this.GetPresetsFilePath(), FileMode.Create, FileAccess.Write))
			{
				System.Type[] extraTypes = new Type[]{typeof(ZalriDor.VoiceMorph.EqualizerItem)};
				new XmlSerializer(typeof(ZalriDor.VoiceMorph.EqualizerHolder), extraTypes).Serialize(stream, this.userPresets);
				stream.Flush();
				stream.Close();
			}
		}
		/// <summary>
		/// Builds the path in two folder levels under the application data folder, with the product
		/// name as the second level, and creates each folder that does not exist yet. Because of
		/// this, even LoadUserPresets can create folders on disk.
		/// </summary>
		private string GetPresetsFilePath()
		{
			string path = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + StringTable.Get(7952);
			if (!Directory.Exists(path))
			{
				Directory.CreateDirectory(path);
			}
			string name = path + StringTable.Get(7981) + Application.ProductName;
			if (!Directory.Exists(name))
			{
				Directory.CreateDirectory(name);
			}
			return (name + StringTable.Get(7984));
		}
	}
}

namespace ZalriDor.VoiceMorph
{
	/// <summary>
	/// XmlSerializer writes the public EQItems field. Items is marked XmlIgnore, so the same list
	/// is not written a second time under another name.
	/// </summary>
	[System.SerializableAttribute()]
	public class EqualizerHolder
	{
		//serialized field -- don't expose thru XmlIgnore
		public ArrayList EQItems = new ArrayList();

		[XmlIgnore]
		public ArrayList Items{
			get { return EQItems; }
		}
	}


	[System.SerializableAttribute()]
	public class EqualizerItem
	{
		private string _eqName;
		private string _eqDetails;

		private const int BandCount = 10;
		private int _eqBand30;
		private int _eqBand60;
		private int _eqBand125;
		private int _eqBand250;
		private int _eqBand500;
		private int _eqBand1000;
		private int _eqBand2000;
		private int _eqBand4000;
		private int _eqBand8000;
		private int _eqBand16000;

		/// <summary>
		/// XmlSerializer needs this parameterless constructor. It gives an item with an empty name,
		/// empty details and all ten bands at 0.
		/// </summary>
		public EqualizerItem() : this(string.Empty)
		{
			
		}

		public EqualizerItem(string EQName)
		{
			_eqName = EQName;
			_eqDetails= string.Empty;
			
			_eqBand30=0;
			_eqBand60=0;
			_eqBand125=0;
			_eqBand250=0;
			_eqBand500=0;

			_eqBand1000=0;
			_eqBand2000=0;
			_eqBand4000=0;
			_eqBand8000=0;
			_eqBand16000=0;
		}

		public string EQName
		{
			get { return ( _eqName );}
			set { _eqName = value; }
		}

		public string EQDetails
		{
			get { return ( _eqDetails );}
			set { _eqDetails = value;}
		}

		public int EQBand30
		{
			get {return (_eqBand30 );} 
			set {_eqBand30 = value;} 
		}
		public int EQBand60
		{
			get {return (_eqBand60 );} 
			set {_eqBand60 = value;} 
		}

		public int EQBand125
		{
			get {return (_eqBand125 );} 
			set {_eqBand125 = value;} 
		}

		public int EQBand250
		{
			get {return (_eqBand250 );} 
			set {_eqBand250 = value;} 
		}

		public int EQBand500
		{
			get {return (_eqBand500 );} 
			set {_eqBand500 = value;} 
		}

		public int EQBand1000
		{
			get {return (_eqBand1000 );} 
			set {_eqBand1000 = value;} 
		}

		public int EQBand2000
		{
			get {return (_eqBand2000 );} 
			set {_eqBand2000 = value;} 
		}

		public int EQBand4000
		{
			get {return (_eqBand4000 );} 
			set {_eqBand4000 = value;} 
		}

		public int EQBand8000
		{
			get {return (_eqBand8000 );} 
			set {_eqBand8000 = value;} 
		}

		public int EQBand16000
		{
			get {return (_eqBand16000 );} 
			set {_eqBand16000 = value;} 
		}
		


		/// <summary>
		/// Creates one container element holding ten band elements, from 30 up to 16000 in order.
		/// Each band element has the same element name and attribute name, an attribute value taken
		/// from the string table, and the band's value as its text. The container is appended to
		/// root.
		/// </summary>
		public void WriteXml(XmlDocument EQItemDoc, XmlNode root)
		{
			XmlNode bandsNode = EQItemDoc.CreateElement(A.StringTable.Get(8027));
			XmlNode xmlElm = EQItemDoc.CreateElement(A.StringTable.Get(8032));
			XmlAttribute attribute = EQItemDoc.CreateAttribute(A.StringTable.Get(8041));
			attribute.Value = A.StringTable.Get(8050);
			xmlElm.Attributes.Append(attribute);
			xmlElm.InnerText = _eqBand30.ToString();
			bandsNode.AppendChild(xmlElm);
			xmlElm = EQItemDoc.CreateElement(A.StringTable.Get(8032));
			attribute = EQItemDoc.CreateAttribute(A.StringTable.Get(8041));
			attribute.Value = A.StringTable.Get(8055);
			xmlElm.Attributes.Append(attribute);
			xmlElm.InnerText = _eqBand60.ToString();
			bandsNode.AppendChild(xmlElm);
			xmlElm = EQItemDoc.CreateElement(A.StringTable.Get(8032));
			attribute = EQItemDoc.CreateAttribute(A.StringTable.Get(8041));
			attribute.Value = A.StringTable.Get(8060);
			xmlElm.Attributes.Append(attribute);
			xmlElm.InnerText = _eqBand125.ToString();
			bandsNode.AppendChild(xmlElm);
			xmlElm = EQItemDoc.CreateElement(A.StringTable.Get(8032));
			attribute = EQItemDoc.CreateAttribute(A.StringTable.Get(8041));
			attribute.Value = A.StringTable.Get(8067);
			xmlElm.Attributes.Append(attribute);
			xmlElm.InnerText = _eqBand250.ToString();
			bandsNode.AppendChild(xmlElm);
			xmlElm = EQItemDoc.CreateElement(A.StringTable.Get(8032));
			attribute = EQItemDoc.CreateAttribute(A.StringTable.Get(8041));
			attribute.Value = A.StringTable.Get(8074);
			xmlElm.Attributes.Append(attribute);
			xmlElm.InnerText = _eqBand500.ToString();
			bandsNode.AppendChild(xmlElm);
			xmlElm = EQItemDoc.CreateElement(A.StringTable.Get(8032));
			attribute = EQItemDoc.CreateAttribute(A.StringTable.Get(8041));
			attribute.Value = A.StringTable.Get(8081);
			xmlElm.Attributes.Append(attribute);
			xmlElm.InnerText = _eqBand1000.ToString();
			bandsNode.AppendChild(xmlElm);
			xmlElm = EQItemDoc.CreateElement(A.StringTable.Get(8032));
			attribute = EQItemDoc.CreateAttribute(A.StringTable.Get(8041));
			attribute.Value = A.StringTable.Get(8090);
			xmlElm.Attributes.Append(attribute);
			xmlElm.InnerText = _eqBand2000.ToString();
			bandsNode.AppendChild(xmlElm);
			xmlElm = EQItemDoc.CreateElement(A.StringTable.Get(8032));
			attribute = EQItemDoc.CreateAttribute(A.StringTable.Get(8041));
			attribute.Value = A.StringTable.Get(8099);
			xmlElm.Attributes.Append(attribute);
			xmlElm.InnerText = _eqBand4000.ToString();
			bandsNode.AppendChild(xmlElm);
			xmlElm = EQItemDoc.CreateElement(A.StringTable.Get(8032));
			attribute = EQItemDoc.CreateAttribute(A.StringTable.Get(8041));
			attribute.Value = A.StringTable.Get(8108);
			xmlElm.Attributes.Append(attribute);
			xmlElm.InnerText = _eqBand8000.ToString();
			bandsNode.AppendChild(xmlElm);
			xmlElm = EQItemDoc.CreateElement(A.StringTable.Get(8032));
			attribute = EQItemDoc.CreateAttribute(A.StringTable.Get(8041));
			attribute.Value = A.StringTable.Get(8117);
			xmlElm.Attributes.Append(attribute);
			xmlElm.InnerText = _eqBand16000.ToString();
			bandsNode.AppendChild(xmlElm);
			root.AppendChild(bandsNode);
		}





		/// <summary>
		/// Any frequency other than the ten listed is ignored without error. For example,
		/// SetBand(100, 5) changes nothing.
		/// </summary>
		public void SetBand(int EQBand, int Value)
		{
			switch (EQBand)
			{
				case 30:
					_eqBand30 = Value;
					break;
				case 60:
					_eqBand60 = Value;
					break;
				case 125:
					_eqBand125 = Value;
					break;
				case 250:
					_eqBand250 = Value;
					break;
				case 500:
					_eqBand500 = Value;
					break;
				case 1000:
					EQBand1000 = Value;
					break;
				case 2000:
					EQBand2000 = Value;
					break;
				case 4000:
					EQBand4000 = Value;
					break;
				case 8000:
					EQBand8000 = Value;
					break;
				case 16000:
					EQBand16000 = Value;
					break;
			}
		}


		/// <summary>
		/// SelectNodes evaluates the table string as an XPath expression relative to root. Each
		/// matching node with the name attribute is parsed as a frequency and value pair and passed
		/// to SetBand. The attribute values must parse as integers that match a SetBand case, or
		/// they are ignored.
		/// </summary>
		public void ReadXml(XmlNode root)
		{
			// Any parse failure ends the whole loop without notice. Bands applied before the bad
			// node keep their new values, and later bands keep their old ones: if the third node
			// has non-numeric text, only 30 and 60 are updated.
			try
			{
				foreach (XmlNode bandNode in root.SelectNodes(A.StringTable.Get(8032)))
				{
					XmlAttribute nameAttribute = bandNode.Attributes[A.StringTable.Get(8041)];
					if (nameAttribute != null)
					{
						int Band = int.Parse(nameAttribute.Value);
						int Value = int.Parse(bandNode.InnerText);
						this.SetBand(Band, Value);
					}
				}
			}
			catch (Exception)
			{
			}
		}
		/// <summary>
		/// Takes a snapshot of the current values in the shared preferences object. Later changes
		/// to those preferences do not reach this item.
		/// </summary>
		public void CopyFromEqualizer()
		{
			this.SetBand(30, A.AppPrefs.Instance.EQBand30);
			this.SetBand(60, A.AppPrefs.Instance.EQBand60);
			this.SetBand(125, A.AppPrefs.Instance.EQBand125);
			this.SetBand(250, A.AppPrefs.Instance.EQBand250);
			this.SetBand(500, A.AppPrefs.Instance.EQBand500);
			this.SetBand(1000, A.AppPrefs.Instance.EQBand1000);
			this.SetBand(2000, A.AppPrefs.Instance.EQBand2000);
			this.SetBand(4000, A.AppPrefs.Instance.EQBand4000);
			this.SetBand(8000, A.AppPrefs.Instance.EQBand8000);
			this.SetBand(16000, A.AppPrefs.Instance.EQBand16000);
		}
		/// <summary>
		/// Keys are boxed ints, so a lookup has to use an int key: table[1000] finds the 1000 band.
		/// </summary>
		public Hashtable GetBandTable()
		{
			Hashtable table = new Hashtable();
			table.Add(30, this.EQBand30);
			table.Add(60, this.EQBand60);
			table.Add(125, this.EQBand125);
			table.Add(250, this.EQBand250);
			table.Add(500, this.EQBand500);
			table.Add(1000, this.EQBand1000);
			table.Add(2000, this.EQBand2000);
			table.Add(4000, this.EQBand4000);
			table.Add(8000, this.EQBand8000);
			table.Add(16000, this.EQBand16000);
			return table;
		}
		public int Bands
		{
			get{ return BandCount; }
		}
		/// <summary>
		/// This array and GetBandValues use the same order, so index i pairs a frequency with its
		/// value. For example, index 5 is 1000. Both are new arrays on each call, and their length
		/// equals Bands (10).
		/// </summary>
		public int[] GetBandFrequencies()
		{
			return new int[] { 30, 60, 125, 250, 500, 1000, 2000, 4000, 8000, 16000 };
		}
		public int[] GetBandValues()
		{
			return new int[] { this.EQBand30, this.EQBand60, this.EQBand125, this.EQBand250, this.EQBand500, this.EQBand1000, this.EQBand2000, this.EQBand4000, this.EQBand8000, this.EQBand16000 };
		}
		/// <summary>
		/// Returns the name only, so any control that shows this object as text shows the preset's
		/// name.
		/// </summary>
		public override string ToString()
		{
			return (this._eqName);
		}
	}
	
}
