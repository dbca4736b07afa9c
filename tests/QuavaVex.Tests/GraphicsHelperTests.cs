/*
 * Checks GraphicsHelper and PenWrapper by drawing onto a blank 120x120 bitmap and reading pixels
 * or alpha values back. Every test uses the same 40x40 square at (30,30), so (50,50) is inside the
 * fill, x = 30 is its left edge and x = 69 its right edge. Pixels of a new bitmap have alpha 0,
 * which is how the tests detect where nothing was drawn.
 */
using System;
using System.Drawing;
using App.Rendering;
using Rendering;
using Xunit;

namespace QuavaVex.Tests
{
    public class GraphicsHelperTests
    {
        private static readonly Rectangle Shape = new Rectangle(30, 30, 40, 40);

        /// <summary>
        /// The Graphics is disposed before the bitmap is returned; the caller owns the bitmap and
        /// disposes it.
        /// </summary>
        private static Bitmap Draw(Action<Graphics> draw)
        {
            var bitmap = new Bitmap(120, 120);
            using (var graphics = Graphics.FromImage(bitmap))
            {
                draw(graphics);
            }

            return bitmap;
        }

        [Fact]
        public void RoundedRectangleIsFilledWithItsBorderOnTheEdge()
        {
            using (var pen = new PenWrapper(new Pen(Color.Blue, 2)))
            using (var bitmap = Draw(g => GraphicsHelper.DrawRoundedRectangle(g, Shape, Brushes.Red, pen, 10)))
            {
                Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(50, 50).ToArgb());
                Assert.Equal(Color.Blue.ToArgb(), bitmap.GetPixel(30, 50).ToArgb());
                // The square's own corners fall outside a radius-10 rounding, so they stay
                // transparent.
                Assert.Equal(0, bitmap.GetPixel(30, 30).A);
                Assert.Equal(0, bitmap.GetPixel(69, 69).A);
            }

            // A zero-width pen and a fully transparent pen must both leave the fill reaching x =
            // 30, with nothing drawn just outside at x = 28.
            foreach (var invisible in new[] { new Pen(Color.Blue, 0), new Pen(Color.FromArgb(0, Color.Blue), 2) })
            using (var pen = new PenWrapper(invisible))
            using (var bitmap = Draw(g => GraphicsHelper.DrawRoundedRectangle(g, Shape, Brushes.Red, pen, 10)))
            {
                Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(30, 50).ToArgb());
                Assert.Equal(0, bitmap.GetPixel(28, 50).A);
            }
        }

        [Fact]
        public void PenModesPlaceTheLineAndGrowTheBounds()
        {
            using (var pen = new PenWrapper(new Pen(Color.Blue, 4)))
            {
                Assert.Equal(4, pen.GetThickness());
                // For a 4 px pen, Center grows the bounds by half the thickness (2 px) and Outside
                // by the full 4 px, while Inside leaves them unchanged.
                var cases = new[]
                {
                    (DrawState.Inside, new[] { 0.5f, 1f }, 0),
                    (DrawState.Outside, new[] { 0f, 0.5f }, 4),
                    (DrawState.Center, new[] { 0.25f, 0.75f }, 2),
                };
                foreach (var (mode, compound, grow) in cases)
                {
                    // One wrapper is switched through all modes, so each case also checks that
                    // switching away from the previous mode replaces its compound array.
                    pen.SetMode(mode);
                    Assert.Equal(compound, pen.Pen().CompoundArray);
                    var bounds = Shape;
                    bounds.Inflate(grow, grow);
                    Assert.Equal(bounds, pen.InflateBounds(Shape));
                }
            }
        }

        [Fact]
        public void ShadowFadesOutwardWithinItsBoundsUnderTheShape()
        {
            // The loop at the end of the first block requires every non-transparent pixel to lie
            // inside these bounds.
            var bounds = GraphicsHelper.GetShadowBounds(Shape, null, 5, 6, 2);
            using (var bitmap = Draw(g => GraphicsHelper.DrawShadow(g, Shape, Brushes.Red, null, 5, Color.Blue, 5, 6, 2)))
            {
                Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(50, 50).ToArgb());
                // Samples to the right of the shape at increasing distance; with the shadow
                // shifted 6 px right, alpha must drop strictly outward yet stay above zero at x =
                // 83.
                int near = bitmap.GetPixel(73, 50).A, mid = bitmap.GetPixel(79, 50).A, far = bitmap.GetPixel(83, 50).A;
                Assert.True(near > mid && mid > far && far > 0, $"{near} {mid} {far}");
                // The shadow is shifted away from the left side, so x = 27 must be fainter than
                // the nearest sample on the right.
                Assert.True(bitmap.GetPixel(27, 50).A < near);
                // Only alpha fades; the shadow keeps the RGB of its colour.
                Assert.Equal(Color.FromArgb(far, Color.Blue).ToArgb(), bitmap.GetPixel(83, 50).ToArgb());
                for (var x = 0; x < bitmap.Width; x++)
                for (var y = 0; y < bitmap.Height; y++)
                    Assert.True(bounds.Contains(x, y) || bitmap.GetPixel(x, y).A == 0, $"{x},{y}");
            }

            // A transparent shadow colour or a zero size must leave x = 72, just right of the
            // shape, fully transparent.
            foreach (var (color, size) in new[] { (Color.Transparent, 5), (Color.Black, 0) })
            using (var bitmap = Draw(g => GraphicsHelper.DrawShadow(g, Shape, Brushes.Red, null, 5, color, size)))
            {
                Assert.Equal(Color.Red.ToArgb(), bitmap.GetPixel(50, 50).ToArgb());
                Assert.Equal(0, bitmap.GetPixel(72, 50).A);
            }
        }

        [Fact]
        public void MeasuredTextGrowsWithTheTextAndWrapsAtTheWidth()
        {
            using (var font = new Font(FontFamily.GenericSansSerif, 10))
            using (var large = new Font(FontFamily.GenericSansSerif, 20))
            {
                var line = GraphicsHelper.MeasureText("Quava Vex Quava Vex", font);
                Assert.True(line.Width > GraphicsHelper.MeasureText("Quava", font).Width);
                Assert.True(GraphicsHelper.MeasureText("Quava Vex Quava Vex", large).Height > line.Height);

                // Limiting the width to 60 must wrap the phrase: the result is no wider than 60
                // and taller than the single line.
                var wrapped = GraphicsHelper.MeasureText("Quava Vex Quava Vex", font, 60);
                Assert.True(wrapped.Width <= 60 && wrapped.Height > line.Height, wrapped.ToString());
            }
        }
    }
}
