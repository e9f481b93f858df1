/*
 * Draws a two-level list as flat rows: each top-level node, then its children, one fixed-height
 * row per node from TopIndex on. Deeper nodes are not shown. Rows are rebuilt from the node tree
 * on every paint, click and RowCount read, so changes to Nodes show after the next invalidation.
 * Top-level rows are drawn bold and flush left, and children are indented. Only child rows can be
 * selected by clicking.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

namespace A
{
	/// <summary>
	/// The preset list: product nodes with their presets under them, drawn one row each from
	/// TopIndex on. Clicking a preset selects it.
	/// </summary>
	public class PresetListView : Control
	{
		private const int RowHeight = 18;
		private ItemCollection nodes = new ItemCollection();
		private PresetListNode selectedItem;
		private int topIndex;

		// Product icons for built-in and user presets, small and large.
		public Image BuiltInSmallIcon;
		public Image BuiltInLargeIcon;
		public Image UserSmallIcon;
		public Image UserLargeIcon;

		public event ItemSelectedHandler ItemSelected;

		public PresetListView()
		{
			SetStyle(ControlStyles.DoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.ResizeRedraw, true);
		}

		public ItemCollection Nodes
		{
			get { return nodes; }
		}

		/// <summary>
		/// Removes a node from wherever it is in the list.
		/// </summary>
		public void RemoveNode(PresetListNode node)
		{
			if (node.Parent != null)
				node.Parent.Nodes.Remove(node);
			else
				nodes.Remove(node);
			// Clears the selection directly, so ItemSelected is not raised for the removal.
			if (selectedItem == node)
				selectedItem = null;
			Invalidate();
		}

		public PresetListNode SelectedItem
		{
			get { return selectedItem; }
			set
			{
				selectedItem = value;
				Invalidate();
				if (ItemSelected != null)
					ItemSelected(this, value);
			}
		}

		public int TopIndex
		{
			get { return topIndex; }
			set
			{
				// Clamped to the last row. With 10 rows, 25 becomes 9. With no rows, Min gives -1
				// and Max lifts it to 0.
				topIndex = Math.Max(0, Math.Min(value, RowCount - 1));
				Invalidate();
			}
		}

		public int RowCount
		{
			get { return Rows().Count; }
		}

		public int VisibleRowCount
		{
			// At least 1, so a control shorter than one row still counts one; a 40-pixel height
			// gives 2.
			get { return Math.Max(1, ClientSize.Height / RowHeight); }
		}

		private ArrayList Rows()
		{
			ArrayList rows = new ArrayList();
			foreach (PresetListNode product in nodes)
			{
				rows.Add(product);
				foreach (PresetListNode preset in product.Nodes)
					rows.Add(preset);
			}
			return rows;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			ArrayList rows = Rows();
			using (Brush text = new SolidBrush(ForeColor))
			using (Brush highlight = new SolidBrush(SystemColors.Highlight))
			using (Font bold = new Font(Font, FontStyle.Bold))
			{
				// Stops at the first row whose top is at or below the client bottom, so a partly
				// visible last row is still drawn.
				for (int i = topIndex; i < rows.Count && (i - topIndex) * RowHeight < ClientSize.Height; i++)
				{
					PresetListNode node = (PresetListNode)rows[i];
					int top = (i - topIndex) * RowHeight;
					int left = node.Parent == null ? 2 : 20;
					if (node == selectedItem)
						e.Graphics.FillRectangle(highlight, 0, top, ClientSize.Width, RowHeight);
					if (node.SmallImage != null)
						e.Graphics.DrawImage(node.SmallImage, left, top + 1, 16, 16);
					e.Graphics.DrawString(node.Text, node.Parent == null ? bold : Font, text, left + (node.SmallImage != null ? 18 : 0), top + 2);
				}
			}
			base.OnPaint(e);
		}

		protected override void OnMouseDown(MouseEventArgs e)
		{
			ArrayList rows = Rows();
			// Maps the click to a row: with TopIndex 3, Y 40 gives row 3 + 2 = 5. Clicks below the
			// last row or on a top-level row select nothing.
			int row = topIndex + e.Y / RowHeight;
			if (row < rows.Count && ((PresetListNode)rows[row]).Parent != null)
				SelectedItem = (PresetListNode)rows[row];
			base.OnMouseDown(e);
		}
	}
}
