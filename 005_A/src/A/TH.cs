using System;
using System.Collections;
using System.Xml;
using ZalriDor.VoiceMorph;

namespace A
{
	/// <summary>
	/// The loaded products and presets.
	/// </summary>
	public class TH
	{
		private ArrayList products = new ArrayList();
		private ArrayList presets = new ArrayList();

		public ArrayList n_
		{
			get { return presets; }
		}

		public ArrayList Products
		{
			get { return products; }
		}

		public void MX()
		{
			products.Clear();
			presets.Clear();
		}

		/// <summary>
		/// Whether a product of that name (any case) is loaded.
		/// </summary>
		public bool MX(string name)
		{
			foreach (BH product in products)
			{
				if (String.Compare(product.Name, name, true) == 0)
					return true;
			}
			return false;
		}

		public bool MX(int id)
		{
			foreach (BH product in products)
			{
				if (product.ID == id)
					return true;
			}
			return false;
		}

		public void MX(BH product)
		{
			products.Add(product);
		}

		public void MX(PresetItem preset)
		{
			presets.Add(preset);
		}

		public PresetItem XX(Guid id)
		{
			foreach (PresetItem preset in presets)
			{
				if (preset.PresetID == id)
					return preset;
			}
			return null;
		}
	}

	/// <summary>
	/// A product: a named group of presets.
	/// </summary>
	public class BH
	{
		public BH()
		{
		}

		public BH(string name, int id)
		{
			Name = name;
			ID = id;
		}

		public string Name { get; set; }
		public int ID { get; set; }
		public string ServiceName { get; set; }
		public int ServiceID { get; set; }

		/// <summary>
		/// Reads a BuiltInPreset node: its attributes Name and ID.
		/// </summary>
		public void MX(XmlNode node)
		{
			XmlElement element = (XmlElement)node;
			Name = element.GetAttribute("Name");
			ID = int.Parse(element.GetAttribute("ID"));
		}
	}

	/// <summary>
	/// A node of the preset list: its text, the object it stands for, its child nodes and its
	/// small and large icons.
	/// </summary>
	public class ET
	{
		private ET parent;
		private string text;
		private ItemCollection nodes = new ItemCollection();

		public ET(ET parent, string text)
		{
			this.parent = parent;
			this.text = text;
		}

		public ET Parent
		{
			get { return parent; }
		}

		public string Text
		{
			get { return text; }
		}

		public ItemCollection Nodes
		{
			get { return nodes; }
		}

		public object Tag { get; set; }
		public System.Drawing.Image SmallImage { get; set; }
		public System.Drawing.Image LargeImage { get; set; }
	}

	/// <summary>
	/// The learned items of the presets and the preset the user works on.
	/// </summary>
	public class PH
	{
		private static PH instance = new PH();
		private Hashtable learned = new Hashtable();

		public static PH Instance
		{
			get { return instance; }
		}

		public PresetItem Current { get; set; }

		/// <summary>
		/// The item learned for a preset; null for a preset nothing was learned for.
		/// </summary>
		public LearningItem MX(PresetItem preset)
		{
			return learned[preset.PresetID] as LearningItem;
		}

		public void Add(LearningItem item)
		{
			learned[item.Preset.PresetID] = item;
		}

		public void Remove(PresetItem preset)
		{
			learned.Remove(preset.PresetID);
		}
	}
}
