/*
 * Converts between world coordinates and screen pixels for a chart view, and manipulates
 * rectangular extents. ORange holds an axis-aligned extent and offers tests and combinations on
 * it; Transform holds a scale and two pixel offsets. CalculateRange fits a world extent into a
 * screen rectangle, and ToScreen and ToWorld apply the result in both directions. Translate and
 * ZoomToFactor pan and zoom by updating a transform and its extent together through ref
 * parameters. World X runs up the screen's vertical axis, while world Y runs along its horizontal
 * axis.
 */
using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using QUADATIA.UI.Geometry;
using VelmeFen.Points;

namespace QUADATIA.UI.ChartHelper
{
	internal partial class ChartScale
	{
		/// <summary>
		/// Axis-aligned box given by MinX, MinY, MaxX and MaxY. The same type describes both world
		/// extents and pixel rectangles.
		/// </summary>
		public struct ORange
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			public double Area()
			{
				// An inverted box, with Max below Min on one axis, gives a negative area.
				return (this.MaxX - this.MinX) * (this.MaxY - this.MinY);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public double HalfRangeY()
			{
				return (this.MaxY - this.MinY) / 2.0;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public double HalfRangeX()
			{
				return (this.MaxX - this.MinX) / 2.0;
			}

			/// <summary>
			/// True when any side of this box extends past the matching side of other. For non-NaN
			/// values it is the exact negation of other.Contains(this).
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public bool ExceedsBounds(ChartScale.ORange other)
			{
				return this.MinX < other.MinX || this.MaxX > other.MaxX || this.MinY < other.MinY || this.MaxY > other.MaxY;
			}

			/// <summary>
			/// The comparisons are strict, so boxes whose edges only touch are not disjoint, yet
			/// Overlaps also returns false for them.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public bool IsDisjoint(ChartScale.ORange other)
			{
				return this.MaxX < other.MinX || this.MinX > other.MaxX || this.MinY > other.MaxY || this.MaxY < other.MinY;
			}

			/// <summary>
			/// Each comparison is inclusive, so two equal boxes contain each other.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public bool Contains(ChartScale.ORange other)
			{
				return other.MinY - this.MinY >= 0.0 && this.MaxX - other.MaxX >= 0.0 && other.MinX - this.MinX >= 0.0 && this.MaxY - other.MaxY >= 0.0;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public bool Overlaps(ChartScale.ORange other)
			{
				// This is an edge test. It is true when the extents share area on both axes; edges
				// that only touch do not count. For example, 2x2 boxes offset by 1 in X overlap,
				// and so do a long horizontal and a long vertical strip crossing like a plus sign.
				return this.MinX < other.MaxX && other.MinX < this.MaxX && this.MinY < other.MaxY && other.MinY < this.MaxY;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public bool ContainsPoint(PointD point)
			{
				return point.X >= this.MinX && point.X <= this.MaxX && point.Y >= this.MinY && point.Y <= this.MaxY;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public bool ContainsCoordinate(WorldPoint coordinate)
			{
				return coordinate.X >= this.MinX && coordinate.X <= this.MaxX && coordinate.Y >= this.MinY && coordinate.Y <= this.MaxY;
			}

			/// <summary>
			/// Compares integer pixel coordinates with the double bounds, and both edges count as
			/// inside.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public bool ContainsPixel(Point point)
			{
				return point.X >= this.MinX && point.Y >= this.MinY && point.X <= this.MaxX && point.Y <= this.MaxY;
			}

			/// <summary>
			/// Compares the four bounds with a tolerance of 1E-08 and ignores CenterX and CenterY.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public bool IsSameAs(ChartScale.ORange other)
			{
				return Math.Abs(this.MaxX - other.MaxX) <= 1E-08 && Math.Abs(this.MinX - other.MinX) <= 1E-08 && Math.Abs(this.MinY - other.MinY) <= 1E-08 && Math.Abs(this.MaxY - other.MaxY) <= 1E-08;
			}

			/// <summary>
			/// True only when all four bounds lie within 1E-08 of zero. A zero-size box anywhere
			/// else is not empty.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public bool IsEmpty()
			{
				return Math.Abs(this.MaxY - 0.0) <= 1E-08 && Math.Abs(this.MinX - 0.0) <= 1E-08 && Math.Abs(this.MaxX - 0.0) <= 1E-08 && Math.Abs(this.MinY - 0.0) <= 1E-08;
			}

			/// <summary>
			/// The result starts from default, so its CenterX and CenterY are zero whatever the
			/// inputs hold.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public ChartScale.ORange Union(ChartScale.ORange other)
			{
				ChartScale.ORange result = default(ChartScale.ORange);
				result.MinX = Math.Min(this.MinX, other.MinX);
				result.MaxY = Math.Max(this.MaxY, other.MaxY);
				result.MinY = Math.Min(this.MinY, other.MinY);
				result.MaxX = Math.Max(this.MaxX, other.MaxX);
				return result;
			}

			/// <summary>
			/// Grows the box just enough to reach the point, and leaves it unchanged if the point
			/// is already inside. As with Union, the center fields of the result are zero.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public ChartScale.ORange ExpandToInclude(PointD point)
			{
				ChartScale.ORange result = default(ChartScale.ORange);
				result.MinX = Math.Min(this.MinX, point.X);
				result.MinY = Math.Min(this.MinY, point.Y);
				result.MaxX = Math.Max(this.MaxX, point.X);
				result.MaxY = Math.Max(this.MaxY, point.Y);
				return result;
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public double DistanceTo(ChartScale.ORange other)
			{
				double val;
				// Each axis gap is negative when the extents overlap on that axis. The larger of
				// the two gaps is returned, so extents apart on either axis give a positive distance.
				if (other.MinY > this.MaxY)
				{
					val = other.MinY - this.MaxY;
				}
				else
				{
					val = this.MinY - other.MaxY;
				}
				double val2;
				if (other.MinX > this.MaxX)
				{
					val2 = other.MinX - this.MaxX;
				}
				else
				{
					val2 = this.MinX - other.MaxX;
				}
				// For example, X gap 5 and Y gap -2 returns 5.
				return Math.Max(val2, val);
			}

			/// <summary>
			/// Returns the distance to MinX only when the point lies left of the box. For a point
			/// inside the box or to its right, it returns the distance to MaxX. With X from 0 to
			/// 10, a point at 3 gives 7.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public double DistanceX(PointD point)
			{
				if (point.X < this.MinX)
				{
					return Math.Abs(this.MinX - point.X);
				}
				return Math.Abs(this.MaxX - point.X);
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			public double DistanceY(PointD point)
			{
				if (point.Y < this.MinY)
				{
					return Math.Abs(this.MinY - point.Y);
				}
				return Math.Abs(this.MaxY - point.Y);
			}

			public double MinX;

			public double MinY;

			public double MaxX;

			public double MaxY;

			/// <summary>
			/// Only the six-argument constructor sets CenterX and CenterY, and none of the methods
			/// here read them.
			/// </summary>
			public float CenterX;

			public float CenterY;

			[MethodImpl(MethodImplOptions.NoInlining)]
			public ORange(double minX, double minY, double maxX, double maxY, float centerX, float centerY)
			{
				QfiN5FT7E4NUcVPTDV.OYUtqNw3mq803Jskbx.m7YRIpdYPgJeX();
				this.MinX = minX;
				this.MinY = minY;
				this.MaxX = maxX;
				this.MaxY = maxY;
				this.CenterX = centerX;
				this.CenterY = centerY;
			}

			/// <summary>
			/// The center fields are set to zero.
			/// </summary>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public ORange(double minX, double minY, double maxX, double maxY)
			{
				QfiN5FT7E4NUcVPTDV.OYUtqNw3mq803Jskbx.m7YRIpdYPgJeX();
				this.MinX = minX;
				this.MinY = minY;
				this.MaxX = maxX;
				this.MaxY = maxY;
				this.CenterY = 0f;
				this.CenterX = 0f;
			}
		}

		/// <summary>
		/// Screen X is the world Y times Scale plus OffsetX. Screen Y is OffsetY minus the world X
		/// times Scale.
		/// </summary>
		public struct Transform
		{
			public double OffsetY;

			public double OffsetX;

			public double Scale;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public static WorldPoint ToWorld(ChartScale.Transform view, int screenX, int screenY)
		{
			// Screen Y maps to the first coordinate field and is inverted. Screen X maps to the
			// second field. This must stay the exact inverse of ToScreen.
			return new WorldPoint
			{
				X = (view.OffsetY - screenY) / view.Scale,
				Y = (screenX - view.OffsetX) / view.Scale
			};
		}

		/// <summary>
		/// The cast truncates toward zero. For example, with Scale 2, OffsetX 10 and OffsetY 100,
		/// the world point (5, 3) maps to pixel (16, 90), and ToWorld maps (16, 90) back to (5, 3).
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static Point ToScreen(ChartScale.Transform view, double x, double y)
		{
			return new Point
			{
				X = (int)(y * view.Scale + view.OffsetX),
				Y = (int)(-x * view.Scale + view.OffsetY)
			};
		}

		/// <summary>
		/// Picks a single scale for both axes so that the whole world extent fits the screen
		/// rectangle, then sets the offsets so that the world center lands at the screen center.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static ChartScale.Transform CalculateRange(ChartScale.ORange world, ChartScale.ORange screen)
		{
			ChartScale.Transform view = default(ChartScale.Transform);
			int width = (int)(screen.MaxX - screen.MinX);
			int height = (int)(screen.MaxY - screen.MinY);
			WorldPoint center = new WorldPoint((world.MaxX - world.MinX) / 2.0 + world.MinX, (world.MaxY - world.MinY) / 2.0 + world.MinY);
			WorldPoint screenCenter = new WorldPoint(width * 1.0 / 2.0, height * 1.0 / 2.0);
			double screenRatio = width * 1.0 / height;
			// When one world span is near zero, the other span alone sets the scale. When both are
			// near zero, the scale falls back to 1. Otherwise the axis that is relatively larger
			// limits the scale. With world X from 0 to 10, Y from 0 to 20 and a 400x200 screen,
			// the ratio 2 is not above 2, so the scale is 200/10 = 20.
			if (Math.Abs(world.MaxX - world.MinX) <= 1E-07)
			{
				if (Math.Abs(world.MaxY - world.MinY) <= 1E-09)
				{
					view.Scale = 1.0;
				}
				else
				{
					view.Scale = width / (world.MaxY - world.MinY);
				}
			}
			else if (Math.Abs(world.MaxY - world.MinY) <= 1E-08)
			{
				view.Scale = height / (world.MaxX - world.MinX);
			}
			else if ((world.MaxY - world.MinY) / (world.MaxX - world.MinX) > screenRatio)
			{
				view.Scale = width / (world.MaxY - world.MinY);
			}
			else
			{
				view.Scale = height / (world.MaxX - world.MinX);
			}
			center.X *= view.Scale;
			center.Y *= view.Scale;
			// Continuing that example, the scaled center is (100, 200), so OffsetX is 0 and
			// OffsetY is 200, and ToScreen places world (5, 10) at pixel (200, 100).
			view.OffsetX = screenCenter.X - center.Y;
			view.OffsetY = -(screenCenter.Y - center.X) + height;
			return view;
		}

		/// <summary>
		/// Shifts the view by whole pixels and moves the extent the opposite way in world units, so
		/// the two stay in step.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void Translate(ref Transform view, ref ORange extent, int offsetX, int offsetY, Rectangle bounds)
		{
			// The world difference of one pixel depends only on Scale: num is -1/Scale and num2 is
			// 1/Scale. With Scale 2, offsetX 10 lowers MinY and MaxY by 5, and offsetY 10 raises
			// MinX and MaxX by 5.
			WorldPoint origin = ChartScale.ToWorld(view, 0, 0);
			WorldPoint unit = ChartScale.ToWorld(view, 1, 1);
			double num = unit.X - origin.X;
			double num2 = unit.Y - origin.Y;
			view.OffsetX += offsetX;
			view.OffsetY += offsetY;
			extent.MinX -= num * offsetY;
			extent.MinY -= num2 * offsetX;
			extent.MaxX -= num * offsetY;
			extent.MaxY -= num2 * offsetX;
		}

		/// <summary>
		/// Resizes the extent about its center, then rebuilds the transform for a screen rectangle
		/// at the origin with the size of bounds.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void ZoomToFactor(ref Transform view, ref ORange extent, double factor, Rectangle bounds)
		{
			double num;
			double num2;
			// Both branches move each side by the half range times (factor - 1) / 2, so the new
			// span is the old span times (1 + factor) / 2. For a span of 100, factor 2 gives 150
			// and factor 0.5 gives 75.
			if (factor - 1.0 < 0.0)
			{
				num = extent.HalfRangeY() * factor;
				num2 = extent.HalfRangeX() * factor;
				num = (extent.HalfRangeY() - num) / 2.0;
				num2 = (extent.HalfRangeX() - num2) / 2.0;
				extent.MinX = extent.MinX + num2;
				extent.MinY = extent.MinY + num;
				extent.MaxX = extent.MaxX - num2;
				extent.MaxY = extent.MaxY - num;
			}
			else
			{
				num = extent.HalfRangeY() * factor;
				num2 = extent.HalfRangeX() * factor;
				num = (num - extent.HalfRangeY()) / 2.0;
				num2 = (num2 - extent.HalfRangeX()) / 2.0;
				extent.MinX = extent.MinX - num2;
				extent.MinY = extent.MinY - num;
				extent.MaxX = extent.MaxX + num2;
				extent.MaxY = extent.MaxY + num;
			}
			// The transform is rebuilt from the changed extent, so any earlier offsets from
			// Translate are replaced.
			view = ChartScale.CalculateRange(extent, new ORange(0.0, 0.0, bounds.Width, bounds.Height));
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public ChartScale()
		{
			QfiN5FT7E4NUcVPTDV.OYUtqNw3mq803Jskbx.m7YRIpdYPgJeX();
			WO8FQ7RQPdSyraU1clp(this);
		}
	}
}
