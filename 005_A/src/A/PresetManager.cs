using System;
using System.Collections;
using System.Xml;
using System.IO;
using System.Windows.Forms;
using System.Reflection;
using ZalriDor.VoiceMorph;
using System.Drawing;

namespace A
{
	/// <summary>
	/// Handles loading and management of voice presets, which are
	/// stored as XML files inside zip archives.
	/// 
	/// A preset essentially means a specification of a complete
	/// morph, a pitch shift, and an optional set of custom DSP filters.
	/// </summary>
	public class PresetManager
    {
        /// <summary>
        /// Orders Product entries by Name, ignoring case. An argument that is not a Product becomes
        /// null, and the comparison then throws.
        /// </summary>
        public class ProductComparer : IComparer
        {
            public ProductComparer()
            {

            }

            #region IComparer Members

            int IComparer.Compare(object a, object b)
            {
                Product svc1 = a as Product;
                Product svc2 = b as Product;

                CaseInsensitiveComparer c = new CaseInsensitiveComparer();

                return c.Compare(svc1.Name, svc2.Name);
            }

            #endregion
        }

		PresetLibrary library;
		bool modified;

		const string USER_MODE_OFF = "User";
		const int PRODUCT_ID = -1;	// user-specified setting
		const string USER_PRODUCT_NAME = "User";
		const string USER_TARGET_EXT = ".sbpreset";

		const int FILE_ATTRIBUTE_ALL					= 0x000007FF;

		/// <summary>
		/// A single shared instance is built by the static constructor. The constructor is private,
		/// so Instance is the only way to reach it.
		/// </summary>
		private static PresetManager instance;

		static PresetManager()
		{
			instance = new PresetManager();
		}

		private PresetManager()
		{
            this.library = new PresetLibrary();
			this.modified = false;
		}

        public ArrayList Presets
        {
            get { return this.library.Presets; }
        }

        public static PresetManager Instance
		{
			get { return instance; }
		}

		/// <summary>
		/// Returns CommonProgramFiles\ZalriDor\&lt;product name&gt;\Presets and creates each missing
		/// level along the way.
		/// </summary>
		public string GetPresetDirectory()
		{
			// query the location of the program files directory
			string path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonProgramFiles);
			path = path + "\\ZalriDor";

			if(!Directory.Exists(path))
			{
				Directory.CreateDirectory(path);
			}

			string p = path + "\\" + System.Windows.Forms.Application.ProductName;

			if(!Directory.Exists(p))
			{
				Directory.CreateDirectory(p);
			}

			p = p + "\\Presets";

			if(!Directory.Exists(p))
			{
				Directory.CreateDirectory(p);
			}

			return p;
		}

		public string GetPresetFileName(string name)
		{
			string dir = GetPresetDirectory();

			// Any extension already in name is replaced, so "Robot.v2" becomes "Robot.sbpreset".
			string fileName = Path.ChangeExtension(name, USER_TARGET_EXT);

			string fullName = Path.Combine(dir, fileName);

			int counter = 0;

			// If the name is taken, this tries "Robot 0" through "Robot 99", for "Robot.v2" too.
			// After 100 tries the last candidate is returned even if it exists.
			while(counter < 100 && File.Exists(fullName))
			{
				fileName = Path.ChangeExtension(name, null) + " " + counter++ + USER_TARGET_EXT;

				fullName = Path.Combine(dir, fileName);
			}

			return fullName;
		}

		/// <summary>
		/// loads all dynamic configurations available
		/// </summary>
		public void Load()
		{
			this.library.Clear();
			this.modified = false;

			// load runtime configurations
			this.LoadArchive("Runtime");
		}

		/// <summary>
		/// attempts to load properties from specified zip file
		/// </summary>
		/// <param name="path"></param>
		private void LoadArchive(string path)
		{

			// Any exception is swallowed here, such as a missing archive or an unreadable entry.
			// Presets read before the failure are kept.
			try
			{
				ZipLibrary zipFile = new ZipLibrary(path);

				// loop through all the XML files in the archive
				string [] fileNames = zipFile.GetFileNames("*.xml");
				foreach(string fileName in fileNames)
				{
					// get memory stream from this file
					MemoryStream stream = zipFile.GetStream(fileName);

					// load presets from memory stream
					if (stream != null)
					{
						// The archive path is passed on to every item built from this stream.
						this.LoadPresets(stream, path);

						// cleanup
						stream.Close();
					}
				}
			}
			catch(Exception)
			{
			}
		}

		/// <summary>
		/// loads the presets described by an xml block
		/// </summary>
		/// <param name="XmlMemoryStream"></param>
		private void LoadPresets(MemoryStream XmlMemoryStream, string folder)
		{
			// Only XmlException is caught here, so a malformed file is skipped and loading goes on
			// with the next file. Other errors end the whole archive.
			try
			{
				// create a new xml document
				XmlDocument XmlConfig = new XmlDocument();
				// External DTDs and entities are not resolved.
				XmlConfig.XmlResolver = null;

				// set the xml document from our xml block
				XmlConfig.Load(XmlMemoryStream);

				// get the "Preset" node of the xml block
				XmlNode node = XmlConfig.SelectSingleNode("/Preset");

				// A file without a Preset root element adds nothing.
				if (node != null)
				{
					XmlNodeList list = node.SelectNodes("PresetItem");
					foreach(XmlNode nd in list)
					{
						this.AddPresetItem(nd, folder);
					}

					// query for builtin presets
					XmlNodeList productList = node.SelectNodes("BuiltInPreset");
					foreach(XmlNode productNode in productList)
					{
						Product prod = new Product();
						prod.ReadXml(productNode);

						if (this.library.HasProduct(prod.ID) == false)
							this.library.AddProduct(prod);
					}
				}
			}
			catch(XmlException)
			{
			}
		}

		private void AddPresetItem(XmlNode node, string folder)
		{
			PresetItem target = new PresetItem(folder);

			target.ReadXml(node);

			this.library.AddPreset(target);
		}

        /// <summary>
        /// determines if we have a set of targets associated with this service
        /// </summary>
        /// <param name="serviceName"></param>
        /// <returns></returns>
        public bool HasService(string serviceName)
        {
            return this.library.HasProduct(serviceName);
        }

		private void AddProduct(Product prod)
		{
			this.library.AddProduct(prod);
		}

		private void AddPreset(PresetItem target)
		{
			this.library.AddPreset(target);
		}

		/// <summary>
		/// Adds a node for prod under father unless a child already holds that same object.
		/// </summary>
		private void AddProductNode(PresetListView father, Product prod)
		{
			bool found = false;
			foreach(PresetListNode pNode in father.Nodes)
			{
				if (pNode.Tag == prod)
				{
					found = true;
					break;
				}
			}

			if (!found)
			{
				PresetListNode node = new PresetListNode(null, prod.Name);
				node.Tag = prod;
				father.Nodes.Add(node);
			}
		}

		/// <summary>
		/// The preset goes under the first product node whose ID matches its ProductID. If no node
		/// matches, the preset is not added.
		/// </summary>
		private void AddPresetNode(PresetListView father, PresetItem target)
		{
			PresetListNode parent = null;

			foreach(PresetListNode serviceNode in father.Nodes)
			{
				Product prod = serviceNode.Tag as Product;

				if (prod.ID == target.ProductID)
				{
					parent = serviceNode;
					break;
				}
			}

			if (parent != null)
			{
				PresetListNode node = new PresetListNode(parent, target.PresetName);
				node.Tag = target;
				parent.Nodes.Add(node);
			}
		}

		/// <summary>
		/// Adds a node for each product, in name order, with its presets under it, and sets the
		/// presets' icons.
		/// </summary>
		public void AddPresetNodes(PresetListView father)
		{
			ArrayList products = new ArrayList(this.library.Products);
			products.Sort(new ProductComparer());
			foreach(Product prod in products)
			{
				this.AddProductNode(father, prod);
			}
			foreach(PresetItem target in this.Presets)
			{
				this.AddPresetNode(father, target);
			}
			this.UpdateIcons(father);
		}

		public void RemovePresetNode(PresetListView father, PresetItem target)
		{
			PresetListNode node = this.Node(father, target);

			if (node != null)
			{
				father.RemoveNode(node);
			}
		}

		/// <summary>
		/// Searches only the first product node with a matching ID. Returns null when no preset
		/// there has the same PresetID.
		/// </summary>
		private PresetListNode Node(PresetListView father, PresetItem target)
		{
			PresetListNode node = null;

			foreach(PresetListNode serviceNode in father.Nodes)
			{
				Product prod = serviceNode.Tag as Product;

				if (prod.ID == target.ProductID)
				{
					foreach(PresetListNode presetNode in serviceNode.Nodes)
					{
						PresetItem uTarg = presetNode.Tag as PresetItem;

						if (uTarg != null)
						{
							if (uTarg.PresetID == target.PresetID)
							{
								node = presetNode;
								break;
							}
						}
					}


					break;
				}
			}

			return node;
		}

		public void UpdateIcons(PresetListView father)
		{
			foreach(PresetListNode serviceNode in father.Nodes)
			{
				foreach(PresetListNode presetNode in serviceNode.Nodes)
				{
					PresetItem uTarg = presetNode.Tag as PresetItem;

					if (uTarg != null)
					{
						this.SetPresetIcons(father, uTarg);
					}
				}
			}
		}

		/// <summary>
		/// Icons are replaced only when a node for the preset exists. If a resource stream is
		/// missing, that icon size keeps its old image. An old image that is one of the product's
		/// shared images is replaced without being disposed.
		/// </summary>
		public void SetPresetIcons(PresetListView father, PresetItem uTarg)
		{
			PresetListNode targNode = this.Node(father, uTarg);

			if (targNode != null)
			{

				System.Reflection.Assembly assembly = System.Reflection.Assembly.GetEntryAssembly();

				LearningItem userTarget = LearningRegistry.Instance.GetItem(uTarg);

				if (userTarget != null)
				{
					// if both custom icons are specified, then
					// use the product values
					if (father.UserSmallIcon != null && father.UserLargeIcon != null)
					{
						targNode.SmallImage = father.UserSmallIcon;
						targNode.LargeImage = father.UserLargeIcon;
						return;
					}

					System.IO.Stream iconStream = assembly.GetManifestResourceStream("MorphVOXJr.UserPresetIcon.ico");
					if (iconStream != null)
					{
						if (targNode.SmallImage != null && targNode.SmallImage != father.BuiltInSmallIcon)
						{
							targNode.SmallImage.Dispose();
							targNode.SmallImage = null;
						}
						targNode.SmallImage = new Bitmap(iconStream);
					}

					iconStream = assembly.GetManifestResourceStream("MorphVOXJr.UserPresetIcon32.ico");
					if (iconStream != null)
					{
						if (targNode.LargeImage != null && targNode.LargeImage != father.BuiltInLargeIcon)
						{
							targNode.LargeImage.Dispose();
							targNode.LargeImage = null;
						}
						targNode.LargeImage = new System.Drawing.Bitmap(iconStream);
					}
				}
				else
				{
					// if both custom icons are specified, then
					// use the product values
					if (father.BuiltInSmallIcon != null && father.BuiltInLargeIcon != null)
					{
						targNode.SmallImage = father.BuiltInSmallIcon;
						targNode.LargeImage = father.BuiltInLargeIcon;
						return;
					}

					System.IO.Stream iconStream = assembly.GetManifestResourceStream("MorphVOXJr.BuiltInPresetIcon.ico");
					if (iconStream != null)
					{
						if (targNode.SmallImage != null && targNode.SmallImage != father.UserSmallIcon)
						{
							targNode.SmallImage.Dispose();
							targNode.SmallImage = null;
						}
						targNode.SmallImage = new Bitmap(iconStream);
					}

					iconStream = assembly.GetManifestResourceStream("MorphVOXJr.BuiltInPresetIcon32.ico");
					if (iconStream != null)
					{
						if (targNode.LargeImage != null && targNode.LargeImage != father.UserLargeIcon)
						{
							targNode.LargeImage.Dispose();
							targNode.LargeImage = null;
						}
						targNode.LargeImage = new System.Drawing.Bitmap(iconStream);
					}
				}
			}
		}

		/// <summary>
		/// Returns a new Bitmap on each call, and the caller owns it. An icon missing from the
		/// archive falls back to the embedded user preset icon.
		/// </summary>
		public Image GetIcon(PresetItem target)
		{
			System.Drawing.Image icon = null;

			string image = target.Icon;
			ZipLibrary zip = new ZipLibrary(target.PresetFile);
			System.IO.MemoryStream stream = zip.GetStream(image);

			if (stream == null)
			{
				icon = new Bitmap(System.Reflection.Assembly.GetEntryAssembly().GetManifestResourceStream("MorphVOXJr.UserPresetIcon.ico"));
			}
			else
			{
				icon = new Bitmap(stream);
			}

			return icon;
		}

		private void PlayPreset(object o, object v)
		{
			PresetItem target = v as PresetItem;
			if (target != null)
			{
				this.PlaySample(target, 1.0);
			}
		}

		public void PlaySample(PresetItem target, double v)
		{
			ZipLibrary zip = new ZipLibrary(target.PresetFile);
			WaveCache.Instance.Play(target.PresetID, target.SampleFile, zip.Archive, v);
		}

		public void TrainPreset(Guid id, string name, PresetItem sTarget)
		{
			ZipLibrary zip = new ZipLibrary(sTarget.PresetFile);
			WaveCache.Instance.PlayCombined(sTarget.PresetID, sTarget.SampleFile, zip.Archive, id, name);
		}

		public bool Modified
		{
			get { return this.modified; }
		}

		public void ClearModified()
		{
			this.modified = false;
		}

		public void SetModified()
		{
			// The flag is set before the call below, so any code it runs sees Modified as true.
			this.modified = true;

			UIEvents.Instance.RaisePresetsChanged(this);
		}

		/// <summary>
		/// All user presets share product ID -1 and the "User" product name, and that product entry
		/// is created on the first call. eqSettings must hold int keys and int values, or the casts
		/// throw.
		/// </summary>
		public Guid AddUserPreset(string presetName, float pitch, float timbre, float timbreStrength, string sampleFile, string targetFile, string icon, Hashtable eqSettings, ArrayList effects)
		{
			if (this.library.HasProduct(PRODUCT_ID) == false)
			{
				Product userProduct = new Product(USER_PRODUCT_NAME, PRODUCT_ID);
				userProduct.ServiceID = PRODUCT_ID;
				userProduct.ServiceName = USER_PRODUCT_NAME;
				this.library.AddProduct(userProduct);
			}

			// A new Guid is made on each call, so adding the same name twice yields two separate
			// presets. The returned Guid is the key to pass to GetPreset.
			Guid baseID = Guid.NewGuid();

			PresetItem target = new PresetItem(presetName, baseID, PRODUCT_ID, "");
			target.PitchShift = pitch;
			target.Timbre = timbre;
			target.TimbreStrength = timbreStrength;
			target.SampleFile = sampleFile;
			target.TargetFile = targetFile;
			target.Icon = icon;

			EqualizerItem eq = new EqualizerItem();

			IDictionaryEnumerator iter = eqSettings.GetEnumerator();
			while(iter.MoveNext())
			{
				int pair = (int)iter.Key;
				int val = (int)iter.Value;
				eq.SetBand(pair, val);
			}

			target.EQ = eq;
			target.Effects = effects;

			this.library.AddPreset(target);

			return baseID;
		}

		public PresetItem GetPreset(Guid presetID)
		{
			return this.library.FindPreset(presetID);
		}
	}
}
