/*
 * An options page with only a black title banner inside a group box, sized like the other pages;
 * it holds no settings of its own.
 */
namespace A
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public class EmptyControl : UserControl, IOptionsPage
    {
        private Label titleLabel;
        private GroupBox groupBox;
        private System.ComponentModel.Container components;

        public EmptyControl()
        {
            this.InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.titleLabel = new Label();
            this.groupBox = new GroupBox();
            this.groupBox.SuspendLayout();
            base.SuspendLayout();
            this.titleLabel.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.titleLabel.BackColor = Color.Black;
            this.titleLabel.Font = new System.Drawing.Font(StringTable.Get(0x5c), 14f, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.titleLabel.ForeColor = Color.White;
            this.titleLabel.Location = new Point(8, 0x10);
            this.titleLabel.Name = StringTable.Get(0x6fda);
            this.titleLabel.Size = new Size(0x160, 40);
            this.titleLabel.TabIndex = 7;
            this.titleLabel.Text = StringTable.Get(0x6ff3);
            this.titleLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.groupBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.groupBox.Controls.Add(this.titleLabel);
            this.groupBox.FlatStyle = FlatStyle.System;
            this.groupBox.Location = new Point(8, 0);
            this.groupBox.Name = StringTable.Get(0x700e);
            this.groupBox.Size = new Size(0x170, 0x130);
            this.groupBox.TabIndex = 8;
            this.groupBox.TabStop = false;
            this.Controls.Add(this.groupBox);
            this.Name = StringTable.Get(0x7027);
            this.Size = new Size(0x188, 310);
            this.groupBox.ResumeLayout(false);
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Nothing here can be edited, so the page always accepts and leaves stored preferences
        /// untouched.
        /// </summary>
        public bool Check()
        {
            return true;
        }
    }
}
