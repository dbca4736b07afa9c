/*
 * Wraps a GDI+ pen so a stroke of a given thickness can be drawn inside, outside or centered on a
 * shape's outline. The pen is kept at twice the thickness with centered alignment. A compound
 * array then picks which half of that width is painted, so thickness reads and writes halve and
 * double the width. InflateBounds tells callers how far a stroke spills past the given bounds for
 * the current mode.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace App.Rendering
{
	internal class PenWrapper : IDisposable
	{
		/// <summary>
		/// Buffer that GetCompoundArray creates once and refills on each call.
		/// </summary>
		private float[] compoundArray;

		private readonly Pen pen;

		private DrawState mode;

		private bool enabled;

		/// <summary>
		/// The band is given as fractions of the doubled pen width: Inside paints 0.5 to 1, Outside
		/// 0 to 0.5, and any other mode the middle 0.25 to 0.75. Each band is half the width, so it
		/// is as wide as the thickness.
		/// </summary>
		private float[] GetCompoundArray()
		{
			if (this.compoundArray == null)
			{
				this.compoundArray = new float[2];
			}
			switch (this.mode)
			{
				case DrawState.Inside:
					this.compoundArray[0] = 0.5f;
					this.compoundArray[1] = 1f;
					break;
				case DrawState.Outside:
					this.compoundArray[0] = 0f;
					this.compoundArray[1] = 0.5f;
					break;
				default:
					this.compoundArray[0] = 0.25f;
					this.compoundArray[1] = 0.75f;
					break;
			}
			return this.compoundArray;
		}

		public Pen Pen()
		{
			return this.pen;
		}

		public int GetThickness()
		{
			// The width is truncated to an int before the integer halving, so a width of 7 reads
			// as thickness 3.
			return (int)PenWrapper.GetPenWidth(this.Pen()) / 2;
		}

		public void SetThickness(int value)
		{
			PenWrapper.SetPenWidth(this.Pen(), value * 2);
		}

		public Color GetColor()
		{
			return PenWrapper.GetPenColor(this.Pen());
		}

		public void SetColor(Color value)
		{
			PenWrapper.SetPenColor(this.Pen(), value);
		}

		public DrawState GetMode()
		{
			return this.mode;
		}

		public void SetMode(DrawState value)
		{
			if (this.mode == value)
			{
				return;
			}
			this.mode = value;
			// The band is refilled and set on the pen again only when the mode actually changes.
			PenWrapper.SetCompoundArray(this.Pen(), this.GetCompoundArray());
		}

		public bool GetEnabled()
		{
			return this.enabled;
		}

		public void SetEnabled(bool value)
		{
			this.enabled = value;
		}

		public Rectangle InflateBounds(Rectangle bounds)
		{
			if (!this.IsVisible() || this.mode == DrawState.Inside)
			{
				return bounds;
			}
			// Center spills half the thickness rounded up, so thickness 3 inflates by 2 on each
			// side; Outside spills the full thickness.
			int amount = (this.mode == DrawState.Center) ? (int)PenWrapper.CeilingOf(this.GetThickness() / 2d) : this.GetThickness();
			bounds.Inflate(amount, amount);
			return bounds;
		}

		public PenWrapper(Pen source) : this(source, true)
		{
		}

		protected PenWrapper(Pen source, bool clone)
		{
			// With clone false the wrapper takes the caller's pen itself, and Dispose will dispose
			// that pen.
			this.pen = (clone ? ((Pen)PenWrapper.ClonePen(source)) : source);
			PenWrapper.SetPenAlignment(this.pen, PenAlignment.Center);
			// Doubles the source width and rounds it to an integer, so a width of 1.5 becomes 3.
			PenWrapper.SetPenWidth(this.pen, PenWrapper.ToInt(PenWrapper.GetPenWidth(this.pen) * 2f));
			PenWrapper.SetCompoundArray(this.pen, this.GetCompoundArray());
		}

		public bool IsVisible()
		{
			if (this.GetThickness() <= 0)
			{
				return false;
			}
			// Non-solid pens count as visible without a color check, while solid pens also need a
			// nonzero alpha.
			if (PenWrapper.GetPenType(this.Pen()) != PenType.SolidColor)
			{
				return true;
			}
			return this.GetColor().A > 0;
		}

		public static bool IsVisiblePen(object value)
		{
			return value != null && PenWrapper.IsVisibleOf(value);
		}

		public void Dispose()
		{
			if (this.Pen() != null)
			{
				PenWrapper.DisposePen(this.Pen());
			}
		}

		internal static float GetPenWidth(object pen)
		{
			return ((Pen)pen).Width;
		}

		internal static void SetPenWidth(object pen, float width)
		{
			((Pen)pen).Width = width;
		}

		internal static Color GetPenColor(object pen)
		{
			return ((Pen)pen).Color;
		}

		internal static void SetPenColor(object pen, Color color)
		{
			((Pen)pen).Color = color;
		}

		internal static void SetCompoundArray(object pen, object values)
		{
			((Pen)pen).CompoundArray = (float[])values;
		}

		internal static double CeilingOf(double value)
		{
			return Math.Ceiling(value);
		}

		internal static object ClonePen(object pen)
		{
			return ((Pen)pen).Clone();
		}

		internal static void SetPenAlignment(object pen, PenAlignment alignment)
		{
			((Pen)pen).Alignment = alignment;
		}

		internal static int ToInt(float value)
		{
			return Convert.ToInt32(value);
		}

		internal static PenType GetPenType(object pen)
		{
			return ((Pen)pen).PenType;
		}

		internal static bool IsVisibleOf(object wrapper)
		{
			return ((PenWrapper)wrapper).IsVisible();
		}

		internal static void DisposePen(object pen)
		{
			((Pen)pen).Dispose();
		}
	}
}
