using System;
using System.Collections;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using System.Xml;

namespace A
{
	/// <summary>
	/// The skin library. Each "*.skin" archive beside the program holds a Skin.xml definition
	/// and the images it names; the skin's key is the archive's file name without extension.
	/// </summary>
	public class SkinLibrary
	{
		private const string DefinitionFile = "Skin.xml";
		private static SkinLibrary instance = new SkinLibrary();
		private SortedList skins = new SortedList(StringComparer.OrdinalIgnoreCase);
		private string current;
		private DataArchive archive;
		private XmlElement definition;

		private SkinLibrary()
		{
			foreach (string file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "*.skin"))
			{
				MemoryStream stream = new DataArchive(file).GetStream(DefinitionFile);
				if (stream != null)
				{
					XmlDocument document = new XmlDocument();
					document.XmlResolver = null;
					document.Load(stream);
					skins[Path.GetFileNameWithoutExtension(file)] = file;
				}
			}
		}

		public static SkinLibrary Instance
		{
			get { return instance; }
		}

		/// <summary>
		/// The keys of the installed skins.
		/// </summary>
		public ICollection Skins
		{
			get { return skins.Keys; }
		}

		/// <summary>
		/// The key of the open skin.
		/// </summary>
		public string Current
		{
			get { return current; }
		}

		/// <summary>
		/// The archive of the open skin.
		/// </summary>
		public DataArchive Archive
		{
			get { return archive; }
		}

		/// <summary>
		/// Opens the skin with the given key, or the first one when there is no such skin.
		/// Returns false when no skin is installed.
		/// </summary>
		public bool Open(string key)
		{
			if (skins.Count == 0)
				return false;
			if (key == null || !skins.ContainsKey(key))
				key = (string)skins.GetKey(0);
			current = key;
			archive = new DataArchive((string)skins[key]);
			definition = Definition(key);
			SkinFrame.Offset = Int(definition, "offset");
			return true;
		}

		/// <summary>
		/// The caption panel's definition in the open skin.
		/// </summary>
		public CaptionDefinition Caption
		{
			get { return new CaptionDefinition((XmlElement)definition.SelectSingleNode("Caption")); }
		}

		/// <summary>
		/// The text elements' definitions in the open skin.
		/// </summary>
		public ArrayList Texts
		{
			get
			{
				ArrayList texts = new ArrayList();
				foreach (XmlElement element in definition.SelectNodes("Text"))
					texts.Add(new TextDefinition(element));
				return texts;
			}
		}

		/// <summary>
		/// An attribute of an element of the open skin ("" when absent).
		/// </summary>
		public string Value(string element, string attribute)
		{
			XmlElement node = definition.SelectSingleNode(element) as XmlElement;
			return node == null ? string.Empty : node.GetAttribute(attribute);
		}

		/// <summary>
		/// An image of the open skin named by an element's attribute; null when it names none.
		/// </summary>
		public Image Image(string element, string attribute)
		{
			MemoryStream stream = archive.GetStream(Value(element, attribute));
			return stream == null ? null : new Bitmap(stream);
		}

		public string GetDisplayName(string key)
		{
			return Definition(key).GetAttribute("name");
		}

		public string GetDescription(string key)
		{
			return Definition(key).GetAttribute("description");
		}

		public string GetAuthor(string key)
		{
			return Definition(key).GetAttribute("author");
		}

		public DateTime GetDate(string key)
		{
			return DateTime.Parse(Definition(key).GetAttribute("date"), CultureInfo.InvariantCulture);
		}

		public Image GetPicture(string key)
		{
			MemoryStream stream = new DataArchive((string)skins[key]).GetStream(Definition(key).GetAttribute("picture"));
			return stream == null ? null : new Bitmap(stream);
		}

		public string GetVersion(string key)
		{
			return Definition(key).GetAttribute("version");
		}

		private XmlElement Definition(string key)
		{
			XmlDocument document = new XmlDocument();
			document.XmlResolver = null;
			document.Load(new DataArchive((string)skins[key]).GetStream(DefinitionFile));
			return document.DocumentElement;
		}

		internal static int Int(XmlElement element, string attribute)
		{
			string text = element.GetAttribute(attribute);
			return text.Length > 0 ? int.Parse(text, CultureInfo.InvariantCulture) : 0;
		}
	}

	/// <summary>
	/// A text element's definition: where it stands, its text, font, colour and alignment, the
	/// container edges it keeps its distance to, and its margin.
	/// </summary>
	public class TextDefinition
	{
		public TextDefinition(XmlElement element)
		{
			Name = element.GetAttribute("name");
			Text = element.GetAttribute("text");
			Location = new Point(SkinLibrary.Int(element, "x"), SkinLibrary.Int(element, "y"));
			Width = SkinLibrary.Int(element, "width");
			Height = SkinLibrary.Int(element, "height");
			string size = element.GetAttribute("size");
			Font = new Font(element.GetAttribute("font"), size.Length > 0 ? float.Parse(size, CultureInfo.InvariantCulture) : 8f);
			Color = Colour(element, "color");
			AnchorRight = element.GetAttribute("anchorRight") == "true";
			AnchorBottom = element.GetAttribute("anchorBottom") == "true";
			string alignment = element.GetAttribute("align");
			Alignment = alignment.Length > 0 ? (StringAlignment)Enum.Parse(typeof(StringAlignment), alignment, true) : StringAlignment.Near;
			Margin = SkinLibrary.Int(element, "margin");
		}

		internal static Color Colour(XmlElement element, string attribute)
		{
			string text = element.GetAttribute(attribute);
			return text.Length > 0 ? ColorTranslator.FromHtml(text) : Color.Black;
		}

		public string Name { get; private set; }
		public string Text { get; private set; }
		public Point Location { get; private set; }
		public int Width { get; private set; }
		public int Height { get; private set; }
		public Font Font { get; private set; }
		public Color Color { get; private set; }
		public bool AnchorRight { get; private set; }
		public bool AnchorBottom { get; private set; }
		public StringAlignment Alignment { get; private set; }
		public int Margin { get; private set; }
	}

	/// <summary>
	/// The caption panel's definition: a text element's plus the left, middle and right images
	/// for the normal and the hover state, the caption's offset in the panel and its hover colour.
	/// </summary>
	public class CaptionDefinition : TextDefinition
	{
		public CaptionDefinition(XmlElement element) : base(element)
		{
			LeftImage = element.GetAttribute("left");
			MiddleImage = element.GetAttribute("middle");
			RightImage = element.GetAttribute("right");
			LeftHoverImage = element.GetAttribute("leftHover");
			MiddleHoverImage = element.GetAttribute("middleHover");
			RightHoverImage = element.GetAttribute("rightHover");
			TextLeft = SkinLibrary.Int(element, "textLeft");
			TextTop = SkinLibrary.Int(element, "textTop");
			HoverColor = Colour(element, "hoverColor");
			TextColor = Colour(element, "textColor");
		}

		public string LeftImage { get; private set; }
		public string MiddleImage { get; private set; }
		public string RightImage { get; private set; }
		public string LeftHoverImage { get; private set; }
		public string MiddleHoverImage { get; private set; }
		public string RightHoverImage { get; private set; }
		public int TextLeft { get; private set; }
		public int TextTop { get; private set; }
		public Color HoverColor { get; private set; }
		public Color TextColor { get; private set; }
	}

	/// <summary>
	/// The skin's frame offset: subtracted from every skin position.
	/// </summary>
	public class SkinFrame
	{
		public static int Offset;
	}

	/// <summary>
	/// A picture button with a tool tip; when hot tracking it shows HotImage while the mouse is
	/// over it, and with Highlight it frames itself then.
	/// </summary>
	public class PictureButton : PictureBox
	{
		private ToolTip toolTip = new ToolTip();
		private Image normalImage;
		private bool hot;

		public bool Highlight { get; set; }
		public bool HotTracking { get; set; }
		public Image HotImage { get; set; }

		public string ToolTipText
		{
			get { return toolTip.GetToolTip(this); }
			set { toolTip.SetToolTip(this, value); }
		}

		protected override void OnMouseEnter(EventArgs e)
		{
			hot = true;
			if (HotTracking && HotImage != null)
			{
				normalImage = Image;
				Image = HotImage;
			}
			Invalidate();
			base.OnMouseEnter(e);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			hot = false;
			if (HotTracking && HotImage != null)
				Image = normalImage;
			Invalidate();
			base.OnMouseLeave(e);
		}

		protected override void OnPaint(PaintEventArgs pe)
		{
			base.OnPaint(pe);
			if (Highlight && hot)
				ControlPaint.DrawBorder3D(pe.Graphics, ClientRectangle, Border3DStyle.RaisedInner);
		}
	}
}
