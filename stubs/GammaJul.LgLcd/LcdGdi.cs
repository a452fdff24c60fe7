// Part of the replacement for the LCD library: a page and the elements it draws with
// System.Drawing, each placed in its area by its margin, alignment and size.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace GammaJul.LgLcd {

    public enum LcdGdiHorizontalAlignment { Left, Center, Right, Stretch }

    public enum LcdGdiVerticalAlignment { Top, Bottom, Stretch }

    public struct MarginF {

        public MarginF(float left, float top, float right, float bottom) {
            Left = left;
            Top = top;
            Right = right;
            Bottom = bottom;
        }

        public MarginF(float all) : this(all, all, all, all) { }

        public float Left { get; }
        public float Top { get; }
        public float Right { get; }
        public float Bottom { get; }

    }

    public class LcdGdiPage : IDisposable {

        private readonly LcdDevice device;

        public LcdGdiPage(LcdDevice device) => this.device = device;

        public List<LcdGdiObject> Children { get; } = new List<LcdGdiObject>();

        public void Dispose() => device.Pages.Remove(this);

        internal void Draw(Graphics graphics, RectangleF area) {
            foreach (LcdGdiObject child in Children) child.Draw(graphics, area);
        }

    }

    public abstract class LcdGdiObject {

        public LcdGdiHorizontalAlignment HorizontalAlignment { get; set; }
        public LcdGdiVerticalAlignment VerticalAlignment { get; set; }
        public MarginF Margin { get; set; }
        public SizeF Size { get; set; }

        /// <summary>
        /// The size this element takes unless it is stretched.
        /// </summary>
        internal virtual SizeF Measure(Graphics graphics) => Size;

        /// <summary>
        /// Places this element in what the margins leave of the area, and draws it there. A side
        /// of Size that is zero, when stretched, fills that space.
        /// </summary>
        internal void Draw(Graphics graphics, RectangleF area) {
            RectangleF inner = RectangleF.FromLTRB(area.Left + Margin.Left, area.Top + Margin.Top, area.Right - Margin.Right, area.Bottom - Margin.Bottom);
            SizeF size = Measure(graphics);
            float width = HorizontalAlignment == LcdGdiHorizontalAlignment.Stretch && Size.Width == 0 ? inner.Width : size.Width;
            float height = VerticalAlignment == LcdGdiVerticalAlignment.Stretch && Size.Height == 0 ? inner.Height : size.Height;
            float x = HorizontalAlignment == LcdGdiHorizontalAlignment.Right ? inner.Right - width
                : HorizontalAlignment == LcdGdiHorizontalAlignment.Center ? inner.Left + (inner.Width - width) / 2
                : inner.Left;
            float y = VerticalAlignment == LcdGdiVerticalAlignment.Bottom ? inner.Bottom - height : inner.Top;
            DrawContent(graphics, new RectangleF(x, y, width, height));
        }

        internal abstract void DrawContent(Graphics graphics, RectangleF bounds);

    }

    public class LcdGdiText : LcdGdiObject {

        private static readonly Font font = new Font(FontFamily.GenericSansSerif, 10, GraphicsUnit.Pixel);

        public LcdGdiText(string text) => Text = text;

        public string Text { get; set; }

        internal override SizeF Measure(Graphics graphics) => graphics.MeasureString(Text, font);

        internal override void DrawContent(Graphics graphics, RectangleF bounds) => graphics.DrawString(Text, font, Brushes.Black, bounds.Location);

    }

    public class LcdGdiScrollViewer : LcdGdiObject {

        private readonly LcdGdiObject child;
        private float offset;

        public LcdGdiScrollViewer(LcdGdiObject child) => this.child = child;

        public bool AutoScrollX { get; set; }

        /// <summary>
        /// The child gets all the width it takes; while that is wider than the viewer, it moves a
        /// pixel to the left on each draw and starts over once its end has shown.
        /// </summary>
        internal override void DrawContent(Graphics graphics, RectangleF bounds) {
            float overflow = child.Measure(graphics).Width + child.Margin.Left + child.Margin.Right - bounds.Width;
            offset = AutoScrollX && offset < overflow ? offset + 1 : 0;
            GraphicsState state = graphics.Save();
            graphics.SetClip(bounds);
            child.Draw(graphics, new RectangleF(bounds.X - offset, bounds.Y, bounds.Width + Math.Max(overflow, 0), bounds.Height));
            graphics.Restore(state);
        }

    }

    public class LcdGdiProgressBar : LcdGdiObject {

        public int Minimum { get; set; }
        public int Maximum { get; set; }
        public int Value { get; set; }
        public bool IsVertical { get; set; }
        public Pen Pen { get; set; } = Pens.Black;

        /// <summary>
        /// Fills the part of the bar that Value reaches, from the left or, vertical, from the bottom.
        /// </summary>
        internal override void DrawContent(Graphics graphics, RectangleF bounds) {
            float part = (float) (Value - Minimum) / (Maximum - Minimum);
            RectangleF filled = IsVertical
                ? RectangleF.FromLTRB(bounds.Left, bounds.Bottom - bounds.Height * part, bounds.Right, bounds.Bottom)
                : new RectangleF(bounds.X, bounds.Y, bounds.Width * part, bounds.Height);
            using (Brush brush = new SolidBrush(Pen.Color)) graphics.FillRectangle(brush, filled);
        }

    }

    public class LcdGdiIcon : LcdGdiObject {

        public LcdGdiIcon(Icon icon) => Icon = icon;

        public Icon Icon { get; set; }

        internal override SizeF Measure(Graphics graphics) => Icon.Size;

        internal override void DrawContent(Graphics graphics, RectangleF bounds) => graphics.DrawIcon(Icon, Rectangle.Round(bounds));

    }

}
