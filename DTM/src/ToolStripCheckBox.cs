/*
 * Adds a check box item for tool strips. Clicking flips a private flag, and painting draws the
 * standard check box glyph with the item's text through the system renderer, checked or unchecked
 * to match. The item's preferred size is the base size widened by 13 pixels to make room for the
 * glyph.
 */
using System;

using System.ComponentModel;

using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.VisualStyles;

namespace DTM
{
    [ToolStripItemDesignerAvailability(ToolStripItemDesignerAvailability.ToolStrip)]
    public class ToolStripCheckBox : ToolStripItem
    {
        private bool IsChecked = false;

        public bool HasChecked
        {
            get { return IsChecked; }
            // Setting the value through this property invalidates the item, so the new state is
            // drawn at once.
            set { IsChecked = value; Invalidate(); }
        }

        public ToolStripCheckBox()
            : base()
        {
            InitializeComponent();
        }

        public override Size GetPreferredSize(Size constrainingSize)
        {
            base.GetPreferredSize(constrainingSize);
            Size PreferredSize = base.GetPreferredSize(constrainingSize);
            // These 13 pixels match the text offset used in OnPaint and leave room for the glyph
            // to the left of the text.
            PreferredSize.Width += 13;
            return PreferredSize;
        }
        #region
        protected override void OnClick(EventArgs e)
        {
            // The flag is toggled before base.OnClick, so Click handlers already see the new
            // state.
            IsChecked = !IsChecked;
            base.OnClick(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // Nothing is drawn while the item isn't placed on a strip.
            if (Owner != null)
            {
                // Placed from the item's own size, not the area being repainted; Y uses half the
                // height minus 6 to roughly center the glyph vertically.
                Point pos = new Point(0, Height / 2 - 6);
                Size textSize = TextRenderer.MeasureText(Text, Font);
                // The text starts 13 pixels to the right of the glyph, which is drawn at x 0.
                Rectangle CheckBoxRec = new Rectangle(pos.X + 13, pos.Y, textSize.Width, textSize.Height);

                CheckBoxState CheckState = IsChecked ? CheckBoxState.CheckedNormal : CheckBoxState.UncheckedNormal;
                CheckBoxRenderer.DrawCheckBox(e.Graphics, pos, CheckBoxRec, Text, Font, false, CheckState);
            }
        }
        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            
        }
        private System.ComponentModel.IContainer components;
    }
}
