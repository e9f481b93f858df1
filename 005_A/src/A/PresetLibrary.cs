using System;
using System.Collections;
using System.Xml;
using ZalriDor.VoiceMorph;

namespace A
{
	/// <summary>
	/// The loaded products and presets.
	/// </summary>
	public class PresetLibrary
	{
		private ArrayList products = new ArrayList();
		private ArrayList presets = new ArrayList();

		public ArrayList Presets
		{
			get { return presets; }
		}

		public ArrayList Products
		{
			get { return products; }
		}

		public void Clear()
		{
			products.Clear();
			presets.Clear();
		}

		/// <summary>
		/// Whether a product of that name (any case) is loaded.
		/// </summary>
		public bool HasProduct(string name)
		{
			foreach (Product product in products)
			{
				if (String.Compare(product.Name, name, true) == 0)
					return true;
			}
			return false;
		}

		public bool HasProduct(int id)
		{
			foreach (Product product in products)
			{
				if (product.ID == id)
					return true;
			}
			return false;
		}

		public void AddProduct(Product product)
		{
			products.Add(product);
		}

		public void AddPreset(PresetItem preset)
		{
			presets.Add(preset);
		}

		public PresetItem FindPreset(Guid id)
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
	public class Product
	{
		public Product()
		{
		}

		public Product(string name, int id)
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
		public void ReadXml(XmlNode node)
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
	public class PresetListNode
	{
		private PresetListNode parent;
		private string text;
		private ItemCollection nodes = new ItemCollection();

		public PresetListNode(PresetListNode parent, string text)
		{
			this.parent = parent;
			this.text = text;
		}

		public PresetListNode Parent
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
	public class LearningRegistry
	{
		private static LearningRegistry instance = new LearningRegistry();
		private Hashtable learned = new Hashtable();

		public static LearningRegistry Instance
		{
			get { return instance; }
		}

		public PresetItem Current { get; set; }

		/// <summary>
		/// The item learned for a preset; null for a preset nothing was learned for.
		/// </summary>
		public LearningItem GetItem(PresetItem preset)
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
