using System;
using System.Collections;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using A;
using Xunit;
using ZalriDor.VoiceMorph;

namespace Tests
{
	// The main window is drawn from the chosen skin and redrawn from the one picked in the options dialog.
	public class SkinTests
	{
		[Fact]
		public void MainWindowShowsChosenSkinAndRedrawsWithTheOnePickedInOptions()
		{
			// No skin chosen yet: the first one ("Plain") is shown; then "Sky" is picked in the options dialog.
			AppPrefs.Instance.SkinName = "";
			MainForm form = MainWindowTests.Open();
			SkinnedCaptionPanel caption = (SkinnedCaptionPanel)MainWindowTests.Field(form, "captionPanel");
			SkinMenuBar bar = (SkinMenuBar)MainWindowTests.Field(form, "menuBar");
			VerticalScrollBar scrollBar = (VerticalScrollBar)MainWindowTests.Field(form, "listScrollBar");
			ArrayList texts = (ArrayList)MainWindowTests.Field(form, "textElements");
			Assert.Equal(new Rectangle(8, 32, 284, 28), caption.Bounds);
			Assert.Equal(8, MainWindowTests.Field(caption, "textLeft"));
			Assert.Equal("Plain", ((TextElement)texts[0]).Caption);
			Assert.Equal(Color.FromArgb(200, 200, 200), ((Bitmap)bar.BarImage).GetPixel(0, 0));
			Assert.Equal(16, scrollBar.ArrowHeight);
			PresetListNode preset = new PresetListNode(null, "Deep");
			preset.Tag = new PresetItem("Deep", Guid.NewGuid(), 0, "Runtime");
			MainWindowTests.List(form).SelectedItem = preset;
			Assert.Equal("Deep", caption.Caption);

			Timer timer = new Timer();
			timer.Interval = 200;
			timer.Tick += delegate
			{
				timer.Stop();
				OptionsDialog options = (OptionsDialog)Application.OpenForms[Application.OpenForms.Count - 1];
				ComboBox skins = (ComboBox)MainWindowTests.Field(MainWindowTests.Pages(options)[0], "skinComboBox");
				foreach (SkinControl.SkinItem item in skins.Items)
					if (item.Key == "Sky")
						skins.SelectedItem = item;
				((Button)MainWindowTests.Field(options, "okButton")).PerformClick();
			};
			timer.Start();
			form.ShowOptionsDialog();
			Application.DoEvents();
			Assert.Equal("Sky", SkinLibrary.Instance.Current);
			Assert.Equal(new Rectangle(4, 28, 292, 36), caption.Bounds);
			Assert.Equal(14, MainWindowTests.Field(caption, "textLeft"));
			Assert.Equal("Sky", ((TextElement)texts[0]).Caption);
			Assert.Single(texts);
			Assert.Equal(Color.FromArgb(0x3C, 0x64, 0xA0), ((Bitmap)bar.BarImage).GetPixel(0, 0));
			Assert.Equal(20, scrollBar.ArrowHeight);

			// The scroll bar's moves scroll the list.
			for (int i = 0; i < 3; i++)
				MainWindowTests.List(form).Nodes.Add(new PresetListNode(null, "row"));
			scrollBar.Maximum = 3;
			scrollBar.LargeChange = 1;
			typeof(VerticalScrollBar).GetMethod("scrollDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(scrollBar, null);
			Assert.Equal(2, MainWindowTests.List(form).TopIndex);
			form.Close();
		}

		[Fact]
		public void CaptionPanelShortensLongCaptionWithEllipsis()
		{
			SkinLibrary.Instance.Open("Plain");
			SkinnedCaptionPanel panel = new SkinnedCaptionPanel();
			panel.Skin = SkinLibrary.Instance.Caption;
			string ellipsis = StringTable.Get(3164);
			string longCaption = new string('W', 80);
			panel.Caption = longCaption;
			string shown = (string)MainWindowTests.Field(panel, "displayedCaption");
			Assert.EndsWith(ellipsis, shown);
			Assert.True(shown.Length < longCaption.Length);
			Assert.StartsWith(shown.Remove(shown.Length - ellipsis.Length), longCaption);
			panel.Caption = "Deep";
			Assert.Equal("Deep", MainWindowTests.Field(panel, "displayedCaption"));
		}

		[Fact]
		public void TextElementAnchorsToContainerRightAndBottom()
		{
			XmlElement definition = new XmlDocument().CreateElement("Text");
			definition.SetAttribute("text", "WW");
			definition.SetAttribute("font", "Sans");
			definition.SetAttribute("margin", "2");
			definition.SetAttribute("anchorRight", "true");
			definition.SetAttribute("anchorBottom", "true");
			TextElement element = new TextElement(new TextDefinition(definition));
			using (Bitmap bitmap = new Bitmap(200, 100))
			{
				using (Graphics graphics = Graphics.FromImage(bitmap))
				{
					graphics.Clear(Color.White);
					element.Draw(graphics, new Rectangle(10, 10, 50, 20), new Rectangle(0, 0, 200, 100));
				}
				Rectangle ink = Rectangle.Empty;
				for (int x = 0; x < bitmap.Width; x++)
					for (int y = 0; y < bitmap.Height; y++)
						if (bitmap.GetPixel(x, y).R < 128)
							ink = ink.IsEmpty ? new Rectangle(x, y, 1, 1) : Rectangle.Union(ink, new Rectangle(x, y, 1, 1));
				// Inset by 2 to 46x16 and moved to keep the same gaps to the container's right and bottom edges.
				Assert.False(ink.IsEmpty);
				Assert.True(new Rectangle(152, 82, 46, 16).Contains(ink));
			}
		}

		[Fact]
		public void ThinThumbIsDrawnFromItsEndSlicesOnly()
		{
			// Thumb rows 0-5 red, 6-13 green, 14-19 blue; page 4 of 100 on a 168-pixel track gives a 7-pixel thumb at y 16.
			using (Bitmap thumb = new Bitmap(16, 20), plain = new Bitmap(16, 16))
			{
				using (Graphics g = Graphics.FromImage(thumb))
				{
					g.Clear(Color.Green);
					g.FillRectangle(Brushes.Red, 0, 0, 16, 6);
					g.FillRectangle(Brushes.Blue, 0, 14, 16, 6);
				}
				VerticalScrollBar bar = new VerticalScrollBar { Bounds = new Rectangle(0, 0, 16, 200), LargeChange = 4, ThumbImage = thumb,
					ShaftImage = plain, ShaftTopImage = plain, ShaftBottomImage = plain, UpArrowImage = plain, DownArrowImage = plain };
				using (Bitmap shown = new Bitmap(16, 200))
				{
					using (Graphics g = Graphics.FromImage(shown))
						typeof(VerticalScrollBar).GetMethod("DrawGraphic", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(bar, new object[] { g });
					Assert.Equal(Color.Blue.ToArgb(), shown.GetPixel(8, 19).ToArgb());
				}
			}
		}

		class PressableScrollBar : VerticalScrollBar
		{
			public void Press(int y)
			{
				OnMouseDown(new MouseEventArgs(MouseButtons.Left, 1, 8, y, 0));
				OnMouseUp(new MouseEventArgs(MouseButtons.Left, 1, 8, y, 0));
			}
		}

		[Fact]
		public void ScrollBarValueStaysInRangeOnLineAndPageMoves()
		{
			using (Form form = new Form())
			{
				form.StartPosition = FormStartPosition.Manual;
				form.Location = new Point(100, 100);
				PressableScrollBar bar = new PressableScrollBar();
				bar.Bounds = new Rectangle(0, 60, 16, 200);
				form.Controls.Add(bar);
				form.Show();
				Application.DoEvents();
				// Maximum 100 and LargeChange 30 give values 0..70; arrows are 16 high, the thumb 51.
				// {value, pressed y, cursor y, expected}: down and up arrow, then page down and up in the track with the
				// cursor past the page (so paging goes on rather than jumping to the cursor).
				int[][] moves = { new[] { 68, 195, 195, 70 }, new[] { 2, 5, 5, 0 }, new[] { 60, 180, 400, 70 }, new[] { 10, 20, -40, 0 } };
				foreach (int[] move in moves)
				{
					bar.Value = move[0];
					Cursor.Position = bar.PointToScreen(new Point(8, move[2]));
					bar.Press(move[1]);
					Assert.Equal(move[3], bar.Value);
				}
				// A maximum below the page size narrows the page, so the value stays at 0.
				bar.Maximum = 10;
				bar.Value = 5;
				Assert.Equal(0, bar.Value);
			}
		}
	}
}
