/*
 * Runs a demo window in which a property grid on the left edits a Settings instance, and the panel
 * filling the rest draws a rounded, shadowed, bordered rectangle from those values. Each property
 * change and each panel resize only invalidates the panel. The Paint handler then re-reads every
 * setting on each pass, so nothing is cached between paints.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using App.Rendering;
using Rendering;

namespace QuavaVex.Example
{
    /// <summary>
    ///     示例：圆角、阴影与边框的设置
    /// </summary>
    internal class Settings
    {
        public UICornerRadiusSides Sides { get; set; } = UICornerRadiusSides.All;
        public int Radius { get; set; } = 16;
        public int ShadowSize { get; set; } = 8;
        public int ShadowOffsetX { get; set; } = 6;
        public int ShadowOffsetY { get; set; } = 6;
        public Color ShadowColor { get; set; } = Color.FromArgb(128, Color.Black);
        public int BorderThickness { get; set; } = 2;
        public Color BorderColor { get; set; } = Color.SteelBlue;
        public DrawState BorderMode { get; set; } = DrawState.Center;
    }

    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            var settings = new Settings();
            var form = new Form { Text = UIGlobal.Version, ClientSize = new Size(640, 360) };
            var panel = new Panel { Dock = DockStyle.Fill, BackColor = Color.White };
            var grid = new PropertyGrid { Dock = DockStyle.Left, Width = 260, SelectedObject = settings };
            // Neither handler draws; both just queue a repaint that runs the Paint handler below
            // with the current settings.
            grid.PropertyValueChanged += (sender, e) => panel.Invalidate();
            panel.Resize += (sender, e) => panel.Invalidate();
            panel.Paint += (sender, e) =>
            {
                // Leaves a 40 px margin left and top and 60 px right and bottom: with the grid
                // taking 260 of 640 px, the panel is 380x360, giving a 280x260 rectangle at
                // (40,40).
                var rect = new Rectangle(40, 40, panel.ClientSize.Width - 100, panel.ClientSize.Height - 100);
                var caption = settings.Sides.ToString();
                e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
                // A new wrapper is made, configured and disposed on every paint, and DrawShadow
                // receives it as the border pen.
                using (var border = new PenWrapper(Pens.Black))
                {
                    border.SetThickness(settings.BorderThickness);
                    border.SetColor(settings.BorderColor);
                    border.SetMode(settings.BorderMode);
                    GraphicsHelper.DrawShadow(e.Graphics, rect, Brushes.WhiteSmoke, border, settings.Radius, settings.ShadowColor,
                        settings.ShadowSize, settings.ShadowOffsetX, settings.ShadowOffsetY);
                }

                // Centres the caption in the rectangle: text 80 px wide in the 280 px rectangle
                // starts at x = 40 + (280 - 80) / 2 = 140.
                var size = GraphicsHelper.MeasureText(caption, panel.Font);
                e.Graphics.DrawString(caption, panel.Font, Brushes.Black, rect.X + (rect.Width - size.Width) / 2,
                    rect.Y + (rect.Height - size.Height) / 2);
            };
            form.Controls.Add(panel);
            form.Controls.Add(grid);
            Application.Run(form);
        }
    }
}
