/*
 * Point is a struct, so each method edits a copy and returns it; assign the result back to keep
 * the change.
 */
using System.Drawing;


public static class PointExtensions
{
	public static Point OffsetX(this Point point, int dx)
	{
		point.X += dx;
		return point;
	}

	public static Point OffsetY(this Point point, int dy)
	{
		point.Y += dy;
		return point;
	}

	public static Point Offset(this Point point, Point offset)
	{
		point.X += offset.X;
		point.Y += offset.Y;
		return point;
	}
}
