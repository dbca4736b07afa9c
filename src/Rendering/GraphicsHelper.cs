/*
 * Draws filled and outlined rectangles with optional rounded corners and soft drop shadows using
 * System.Drawing, measures text against the screen device context, and computes the area a
 * shadowed shape covers. DrawShadow builds a rounded path, has the nested ShadowRenderer fill a
 * copy of that path into a padded bitmap, blurs its alpha with two box-blur passes, and paints
 * that bitmap before drawing the shape over it. The padding rule is shared: each side grows by
 * twice the shadow size, both in GetShadowBounds and in the shadow bitmap, so the two areas line
 * up. Most members below are thin cast-and-call wrappers over GDI+ objects passed as object.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using App.Rendering;

namespace Rendering {
    internal static class GraphicsHelper {
        [DllImport("User32.dll")] static extern IntPtr GetDC(IntPtr hWnd);
        [DllImport("User32.dll")] static extern bool ReleaseDC(IntPtr hWnd, IntPtr hDC);

        /// <summary>
        /// Grows the rectangle by the pen first, then by 2 * shadowSize per side, shifts the copy,
        /// and unions the two. Example: rect (10,10,100,50), shadowSize 5, offset (3,4) gives
        /// (0,0,120,70) shifted to (3,4,120,70); the union is also (3,4,120,70).
        /// </summary>
        public static Rectangle GetShadowBounds(Rectangle rect, PenWrapper penWrapper = null, int shadowSize = 0, int offsetX = 0, int offsetY = 0) {
            if (penWrapper != null) rect = InflateByPen(penWrapper, rect);
            Rectangle shadow = InflateRectangle(rect, shadowSize);
            shadow.Offset(offsetX, offsetY);
            return UnionRectangles(rect, shadow);
        }

        /// <summary>
        /// A positive width fixes the wrap width and gives a very large height so only the width
        /// constrains layout; with width 0 the layout area is 0 by 0.
        /// </summary>
        public static SizeF MeasureText(object text, object font, int width = 0, StringFormat format = null) {
            return MeasureTextWithDc(text, font, new SizeF(width, width > 0 ? 999999 : 0), format);
        }

        /// <summary>
        /// Measures on a screen device context, so no control or window is needed. The Graphics is
        /// disposed before the DC is released, and ReleaseDC runs only when GetDC returned a
        /// non-zero handle. text must be a string and font a Font, or the casts in MeasureString
        /// throw.
        /// </summary>
        public static SizeF MeasureTextWithDc(object text, object font, SizeF layoutArea, StringFormat format = null) {
            IntPtr hdc = IntPtr.Zero;
            Graphics g = null;

            try {
                hdc = GetDC(IntPtr.Zero);
                g = GraphicsFromHdc(hdc);
                SetPixelOffsetMode(g, System.Drawing.Drawing2D.PixelOffsetMode.HighQuality);
                return MeasureString(g, text, font, layoutArea, format);
            } finally {
                if (g != null) DisposeGraphics(g);

                if (HandlesDiffer(hdc, IntPtr.Zero)) {
                    ReleaseDC(IntPtr.Zero, hdc);
                }
            }
        }

        /// <summary>
        /// Clamps the radius to half the shorter side so opposite arcs never overlap. Example: a
        /// 100 by 40 rectangle with radius 30 uses radius 20, so each end is a full semicircle.
        /// Below 1 the path is a plain rectangle.
        /// </summary>
        private static System.Drawing.Drawing2D.GraphicsPath CreateRoundedPath(Rectangle rect, int radius) {
            radius = MinInt(radius, MinInt(rect.Width, rect.Height) / 2);
            var roundPath = new System.Drawing.Drawing2D.GraphicsPath();

            if (radius < 1) {
                AddRectangleToPath(roundPath, rect);
                return roundPath;
            }

            int diameter = radius * 2;
            Rectangle arc = new Rectangle(rect.X, rect.Y, diameter, diameter);
            // Corners are added clockwise: top-left, top-right, bottom-right, bottom-left. AddArc
            // joins each arc to the previous one with a straight line, and CloseFigure adds the
            // left edge.
            AddArcToPath(roundPath, arc, 180f, 90f);
            arc.X = rect.X + rect.Width - diameter;
            AddArcToPath(roundPath, arc, 270f, 90f);
            arc.Y = rect.Y + rect.Height - diameter;
            AddArcToPath(roundPath, arc, 0f, 90f);
            arc.X = rect.X;
            AddArcToPath(roundPath, arc, 90f, 90f);
            CloseFigure(roundPath);
            return roundPath;
        }

        /// <summary>
        /// The shadow is skipped when its colour is fully transparent, or when there is no size and
        /// no offset, because it would then lie exactly under the shape.
        /// </summary>
        public static void DrawShadow(object graphics, Rectangle rect, Brush brush, PenWrapper penWrapper, int radius, Color shadowColor, int shadowSize = 0, int offsetX = 0,
            int offsetY = 0) {
            if (shadowColor.A == 0 || (shadowSize == 0 && offsetX == 0 && offsetY == 0)) {
                DrawRoundedRectangle(graphics, rect, brush, penWrapper, radius);
                return;
            }

            System.Drawing.Drawing2D.GraphicsPath path = null;
            Bitmap shadow = null;

            try {
                path = CreatePath(rect, radius);
                // shadowSize serves as the blur radius; with size 0 and a non-zero offset the
                // bitmap holds an unblurred copy of the shape.
                shadow = ShadowRenderer.RenderShadow(path, shadowColor, shadowSize);

                // The shadow bitmap is the path bounds padded by 2 * shadowSize per side, so this
                // inflated rectangle gives its top-left corner, before the offset is applied.
                Rectangle r = InflateRectangle(rect, shadowSize);
                r.Offset(offsetX, offsetY);

                // The shadow is painted first so the shape drawn next covers it.
                DrawImage(graphics, shadow, r.Location);
                DrawPath(graphics, path, brush, penWrapper);
            } finally {
                if (path != null) DisposePath(path);
                if (shadow != null) DisposeImage(shadow);
            }
        }

        /// <summary>
        /// Disposes its own path even if drawing throws; brush and pen stay owned by the caller.
        /// </summary>
        public static void DrawRoundedRectangle(object graphics, Rectangle r, Brush brush = null, PenWrapper penWrapper = null, int radius = 0) {
            var path = CreatePath(r, radius);

            try {
                DrawPath(graphics, path, brush, penWrapper);
            } finally {
                if (path != null) DisposeObject(path);
            }
        }

        /// <summary>
        /// An enabled pen strokes before the fill, so the fill paints over the inner half of the
        /// stroke. A pen that is not enabled strokes after the fill, so its whole width shows. A
        /// null or invisible pen draws nothing.
        /// </summary>
        public static void DrawPath(object graphics, object path, Brush brush = null, PenWrapper penWrapper = null) {
            if (penWrapper != null && HasVisiblePen(penWrapper) && IsEnabled(penWrapper)) {
                DrawPathWithPen(graphics, GetPen(penWrapper), path);
            }

            if (brush != null) FillPathWithBrush(graphics, brush, path);

            if (penWrapper != null && HasVisiblePen(penWrapper) && !IsEnabled(penWrapper)) {
                DrawPathWithPen(graphics, GetPen(penWrapper), path);
            }
        }

        private static class ShadowRenderer {
            /// <summary>
            /// Returns the ceiling of the path bounds grown by 2 * radius per side and also outputs
            /// the unpadded bounds and that margin. Example: bounds (10,10,100,50) with radius 5
            /// give margin 10 and (0,0,120,70).
            /// </summary>
            public static Rectangle ComputeBounds(object path, int radius, out Rectangle bounds, out int diameter) {
                bounds = CeilingRectangle(GetPathBounds(path));
                Rectangle r = bounds;
                diameter = radius * 2;
                r.Inflate(diameter, diameter);
                return r;
            }

            /// <summary>
            /// Grows each side by twice the given value, not by the value itself.
            /// </summary>
            public static Rectangle InflateBounds(Rectangle r, int radius) {
                int diameter = radius * 2;
                r.Inflate(diameter, diameter);
                return r;
            }

            /// <summary>
            /// The padding leaves room for the blur to spread past the shape without being clipped
            /// at the bitmap edge. The new bitmap starts fully transparent, which is returned as is
            /// when the colour has zero alpha.
            /// </summary>
            public static Bitmap RenderShadow(object path, Color color, int radius = 5) {
                Rectangle r = ComputeBounds(path, radius, out var pathBounds, out var diameter);
                Bitmap imgTemp = new Bitmap(r.Width, r.Height);
                if (color.A == 0) return imgTemp;

                Graphics gTemp = null;
                System.Drawing.Drawing2D.GraphicsPath pathTemp = null;
                System.Drawing.Drawing2D.Matrix matrix = null;
                SolidBrush brush = null;

                try {
                    matrix = new System.Drawing.Drawing2D.Matrix();
                    // Moves the path so its bounds start at (margin, margin) inside the bitmap
                    // instead of at their original position.
                    TranslateMatrix(matrix, -pathBounds.X + diameter, -pathBounds.Y + diameter);
                    // The caller's path is cloned so the translation does not move the shape
                    // DrawShadow draws afterwards.
                    pathTemp = (System.Drawing.Drawing2D.GraphicsPath)ClonePath(path);
                    TransformPath(pathTemp, matrix);

                    brush = new SolidBrush(color);
                    gTemp = GraphicsFromImage(imgTemp);
                    SetSmoothingMode(gTemp, System.Drawing.Drawing2D.SmoothingMode.HighQuality);
                    SetPixelOffsetMode(gTemp, System.Drawing.Drawing2D.PixelOffsetMode.HighQuality);
                    FillPath(gTemp, brush, pathTemp);
                } finally {
                    if (gTemp != null) DisposeGraphics(gTemp);
                    if (brush != null) DisposeBrush(brush);
                    if (pathTemp != null) DisposePath(pathTemp);
                    if (matrix != null) DisposeMatrix(matrix);
                }

                // With no blur radius the hard-edged fill is the finished shadow.
                if (radius <= 0) return imgTemp;

                System.Drawing.Imaging.BitmapData imgDataTemp = null;

                try {
                    // Locking as 32bpp ARGB fixes 4 bytes per pixel in B, G, R, A order, which
                    // BoxBlur's byte offsets rely on.
                    imgDataTemp = LockBitmap(imgTemp, new Rectangle(0, 0, GetImageWidth(imgTemp), GetImageHeight(imgTemp)),
                        System.Drawing.Imaging.ImageLockMode.ReadWrite, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

                    // Two box-blur passes give a smoother, tent-shaped falloff than one.
                    Blur(imgDataTemp, radius, color);
                    Blur(imgDataTemp, radius, color);
                } finally {
                    UnlockBitmap(imgTemp, imgDataTemp);
                }

                return imgTemp;
            }

            /// <summary>
            /// Blurs only the alpha byte, first along each row into backupScores and then down each
            /// column back into scores, using a running window sum of 2 * radius + 1 pixels. Edge
            /// pixels are repeated outside the image. Every row and column has at least 2 * radius
            /// + 1 pixels because RenderShadow pads by 2 * radius per side.
            /// </summary>
            private static void BoxBlur(object imgData, int radius, Color color) {
                var scores = new byte[GetStride(imgData) * GetBitmapDataHeight(imgData)];
                CopyFromScan(GetScan0(imgData), scores, 0, scores.Length);

                byte red = color.R;
                byte green = color.G;
                byte blue = color.B;

                // Give transparent pixels the shadow colour so the blurred edge keeps its hue.
                for (int i = 3; i < scores.Length; i += 4) {
                    // Byte i is alpha, and the bytes before it are red, green and blue in that
                    // order.
                    if (scores[i] == 0) {
                        scores[i - 1] = red;
                        scores[i - 2] = green;
                        scores[i - 3] = blue;
                    }
                }

                // Only the alpha bytes of this buffer are written and read; the colour bytes in
                // scores stay untouched by both passes.
                var backupScores = new byte[scores.Length];
                int diameter = 2 * radius + 1;
                var stride = GetStride(imgData);
                var width = GetBitmapDataWidth(imgData);
                var height = GetBitmapDataHeight(imgData);

                for (int h = 0; h < height; h++) {
                    int index = h * stride;
                    int left = index;
                    int right = index + radius * 4;
                    // last is read from the final byte of the row, which is the last pixel's alpha
                    // when the stride is exactly width * 4.
                    int first = scores[index + 3];
                    int last = scores[index + stride - 1];
                    // The window for pixel 0 starts with radius + 1 copies of the first alpha, for
                    // the clamped left side and the pixel itself, plus the next radius - 1 pixels.
                    // The first loop below then adds the pixel at the right edge and drops one
                    // copy of first.
                    int sum = (radius + 1) * first;

                    for (int j = 0; j < radius; j++) sum += scores[index + j * 4 + 3];

                    // Example with radius 1 and alphas 0, 255, 255: the start sum is 0, pixel 0
                    // gets (0 + 255) / 3 = 85, and pixel 1 gets 510 / 3 = 170.
                    for (int j = 0; j <= radius; j++) {
                        sum += scores[right + 3] - first;
                        backupScores[index + 3] = (byte)(sum / diameter);
                        right += 4;
                        index += 4;
                    }

                    // In the middle the window slides freely: add the alpha entering on the right,
                    // subtract the one leaving on the left.
                    for (int j = radius + 1; j < width - radius; j++) {
                        sum += scores[right + 3] - scores[left + 3];
                        backupScores[index + 3] = (byte)(sum / diameter);
                        left += 4;
                        right += 4;
                        index += 4;
                    }

                    // Near the right edge the repeated last alpha enters in place of pixels beyond
                    // the row.
                    for (int j = width - radius; j < width; j++) {
                        sum += last - scores[left + 3];
                        backupScores[index + 3] = (byte)(sum / diameter);
                        left += 4;
                        index += 4;
                    }
                }

                // Same sliding window as the row pass, stepping by stride to move down a column.
                // It reads the row results and writes the final alpha into scores.
                for (int w = 0; w < width; w++) {
                    int index = w * 4;
                    int top = index;
                    int bottom = index + radius * stride;
                    int first = backupScores[index + 3];
                    int last = backupScores[index + (height - 1) * stride + 3];
                    int sum = (radius + 1) * first;

                    for (int j = 0; j < radius; j++) sum += backupScores[index + j * stride + 3];

                    // Integer division truncates, so a blurred value may be up to one step lower
                    // than the exact mean.
                    for (int j = 0; j <= radius; j++) {
                        sum += backupScores[bottom + 3] - first;
                        scores[index + 3] = (byte)(sum / diameter);
                        bottom += stride;
                        index += stride;
                    }

                    for (int j = radius + 1; j < height - radius; j++) {
                        sum += backupScores[bottom + 3] - backupScores[top + 3];
                        scores[index + 3] = (byte)(sum / diameter);
                        top += stride;
                        bottom += stride;
                        index += stride;
                    }

                    for (int j = height - radius; j < height; j++) {
                        sum += last - backupScores[top + 3];
                        scores[index + 3] = (byte)(sum / diameter);
                        top += stride;
                        index += stride;
                    }
                }

                // Writes the whole buffer back, including the recoloured RGB of pixels that were
                // transparent.
                CopyToScan(scores, 0, GetScan0(imgData), scores.Length);
            }

            internal static RectangleF GetPathBounds(object path) => ((System.Drawing.Drawing2D.GraphicsPath)path).GetBounds();

            internal static Rectangle CeilingRectangle(RectangleF rect) {
                // Rounds each of X, Y, Width and Height up to the next integer.
                return Rectangle.Ceiling(rect);
            }

            internal static void TranslateMatrix(object matrix, float offsetX, float offsetY) => ((System.Drawing.Drawing2D.Matrix)matrix).Translate(offsetX, offsetY);

            internal static object ClonePath(object path) => ((System.Drawing.Drawing2D.GraphicsPath)path).Clone();

            internal static void TransformPath(object path, object matrix) => ((System.Drawing.Drawing2D.GraphicsPath)path).Transform((System.Drawing.Drawing2D.Matrix)matrix);

            internal static Graphics GraphicsFromImage(object image) {
                return Graphics.FromImage((Image)image);
            }

            internal static void SetSmoothingMode(object graphics, System.Drawing.Drawing2D.SmoothingMode mode) => ((Graphics)graphics).SmoothingMode = mode;

            internal static void SetPixelOffsetMode(object graphics, System.Drawing.Drawing2D.PixelOffsetMode mode) => ((Graphics)graphics).PixelOffsetMode = mode;

            internal static void FillPath(object graphics, object brush, object path) => ((Graphics)graphics).FillPath((Brush)brush, (System.Drawing.Drawing2D.GraphicsPath)path);

            internal static void DisposeGraphics(object graphics) => ((Graphics)graphics).Dispose();

            internal static void DisposeBrush(object brush) => ((Brush)brush).Dispose();

            internal static void DisposePath(object path) => ((System.Drawing.Drawing2D.GraphicsPath)path).Dispose();

            internal static void DisposeMatrix(object matrix) => ((System.Drawing.Drawing2D.Matrix)matrix).Dispose();

            internal static int GetImageWidth(object image) => ((Image)image).Width;

            internal static int GetImageHeight(object image) => ((Image)image).Height;

            internal static System.Drawing.Imaging.BitmapData LockBitmap(object bitmap, Rectangle rect, System.Drawing.Imaging.ImageLockMode mode, System.Drawing.Imaging.PixelFormat format) =>
                ((Bitmap)bitmap).LockBits(rect, mode, format);

            /// <summary>
            /// Blurs one pass in place on the locked pixels.
            /// </summary>
            internal static void Blur(object imgData, int radius, Color color) {
                BoxBlur(imgData, radius, color);
            }

            internal static void UnlockBitmap(object bitmap, object imgData) => ((Bitmap)bitmap).UnlockBits((System.Drawing.Imaging.BitmapData)imgData);

            internal static int GetStride(object imgData) => ((System.Drawing.Imaging.BitmapData)imgData).Stride;

            internal static int GetBitmapDataHeight(object imgData) => ((System.Drawing.Imaging.BitmapData)imgData).Height;

            internal static IntPtr GetScan0(object imgData) => ((System.Drawing.Imaging.BitmapData)imgData).Scan0;

            internal static void CopyFromScan(IntPtr source, object destination, int startIndex, int length) {
                Marshal.Copy(source, (byte[])destination, startIndex, length);
            }

            internal static int GetBitmapDataWidth(object imgData) => ((System.Drawing.Imaging.BitmapData)imgData).Width;

            internal static void CopyToScan(object source, int startIndex, IntPtr destination, int length) {
                Marshal.Copy((byte[])source, startIndex, destination, length);
            }
        }

        /// <summary>
        /// The PenWrapper decides how much the bounds grow for its stroke.
        /// </summary>
        internal static Rectangle InflateByPen(object penWrapper, Rectangle rect) => ((PenWrapper)penWrapper).InflateBounds(rect);

        /// <summary>
        /// Shares ShadowRenderer's rule, so shadow bounds and shadow bitmap padding always agree.
        /// </summary>
        internal static Rectangle InflateRectangle(Rectangle rect, int radius) {
            return ShadowRenderer.InflateBounds(rect, radius);
        }

        internal static Rectangle UnionRectangles(Rectangle first, Rectangle second) {
            return Rectangle.Union(first, second);
        }

        internal static Graphics GraphicsFromHdc(IntPtr hdc) {
            return Graphics.FromHdc(hdc);
        }

        internal static void SetPixelOffsetMode(object graphics, System.Drawing.Drawing2D.PixelOffsetMode mode) => ((Graphics)graphics).PixelOffsetMode = mode;

        /// <summary>
        /// Throws InvalidCastException unless text is a string and font a Font; format may be null.
        /// </summary>
        internal static SizeF MeasureString(object graphics, object text, object font, SizeF layoutArea, object format) => ((Graphics)graphics).MeasureString((string)text,
            (Font)font, layoutArea, (StringFormat)format);

        internal static void DisposeGraphics(object graphics) => ((Graphics)graphics).Dispose();

        /// <summary>
        /// Used to tell whether GetDC returned a handle that has to be released.
        /// </summary>
        internal static bool HandlesDiffer(IntPtr first, IntPtr second) {
            return first != second;
        }

        internal static int MinInt(int first, int second) {
            return Math.Min(first, second);
        }

        internal static void AddRectangleToPath(object path, Rectangle rect) => ((System.Drawing.Drawing2D.GraphicsPath)path).AddRectangle(rect);

        internal static void AddArcToPath(object path, Rectangle rect, float startAngle, float sweepAngle) => ((System.Drawing.Drawing2D.GraphicsPath)path).AddArc(rect,
            startAngle, sweepAngle);

        internal static void CloseFigure(object path) => ((System.Drawing.Drawing2D.GraphicsPath)path).CloseFigure();

        internal static System.Drawing.Drawing2D.GraphicsPath CreatePath(Rectangle rect, int radius) {
            return CreateRoundedPath(rect, radius);
        }

        /// <summary>
        /// Draws at the image's pixel size with no scaling, so the shadow stays aligned with its
        /// padding.
        /// </summary>
        internal static void DrawImage(object graphics, object image, Point location) => ((Graphics)graphics).DrawImageUnscaled((Image)image, location);

        internal static void DisposePath(object path) => ((System.Drawing.Drawing2D.GraphicsPath)path).Dispose();

        internal static void DisposeImage(object image) => ((Image)image).Dispose();

        /// <summary>
        /// Works for any IDisposable; DrawRoundedRectangle uses it on its path.
        /// </summary>
        internal static void DisposeObject(object value) => ((IDisposable)value).Dispose();

        /// <summary>
        /// Visibility is judged by PenWrapper's own static check.
        /// </summary>
        internal static bool HasVisiblePen(object penWrapper) {
            return PenWrapper.IsVisiblePen(penWrapper);
        }

        /// <summary>
        /// Decides in DrawPath whether the stroke is drawn before or after the fill.
        /// </summary>
        internal static bool IsEnabled(object penWrapper) => ((PenWrapper)penWrapper).GetEnabled();

        internal static object GetPen(object penWrapper) => ((PenWrapper)penWrapper).Pen();

        internal static void DrawPathWithPen(object graphics, object pen, object path) => ((Graphics)graphics).DrawPath((Pen)pen, (System.Drawing.Drawing2D.GraphicsPath)path);

        internal static void FillPathWithBrush(object graphics, object brush, object path) => ((Graphics)graphics).FillPath((Brush)brush, (System.Drawing.Drawing2D.GraphicsPath)path);
    }
}
