using System.Drawing;


/// <summary>
/// Point is a struct, so these return shifted copies and the caller's variable is unchanged.
/// </summary>
public static class PointExtensions
{
	public static Point OffsetX(this Point arg0, int arg1)
	{
		arg0.X += arg1;
		return arg0;
	}

	public static Point OffsetY(this Point arg0, int arg1)
	{
		arg0.Y += arg1;
		return arg0;
	}

	public static Point Offset(this Point arg0, Point arg1)
	{
		arg0.X += arg1.X;
		arg0.Y += arg1.Y;
		return arg0;
	}
}
