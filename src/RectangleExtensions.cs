/*
 * Rectangle is a struct, so both methods return a changed copy. ExpandWidth keeps the left edge,
 * and a negative amount narrows the rectangle.
 */
using System.Drawing;


public static class RectangleExtensions
{
	public static Rectangle WithLocation(this Rectangle rectangle, Point location)
	{
		rectangle.Location = location;
		return rectangle;
	}

	public static Rectangle ExpandWidth(this Rectangle rectangle, int extraWidth)
	{
		rectangle.Width += extraWidth;
		return rectangle;
	}
}
