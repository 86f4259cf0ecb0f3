using System.Drawing;


/// <summary>
/// Rectangle is a struct, so the change applies to a copy, which is returned.
/// </summary>
public static class RectangleExtensions
{
	public static Rectangle WithLocation(this Rectangle arg0, Point arg1)
	{
		arg0.Location = arg1;
		return arg0;
	}

	public static Rectangle ExpandWidth(this Rectangle arg0, int arg1)
	{
		arg0.Width += arg1;
		return arg0;
	}
}
