/*
 * Paint state for a grid row, with content and border rectangles. Row gives the target as an
 * IFileEntry.
 */
using System.Drawing;

internal sealed class RowPaintState : PaintStateBase
{
    private Rectangle contentBounds;

    private Rectangle borderBounds;

    /// <summary>
    /// This is null when Target is not an IFileEntry.
    /// </summary>
    public IFileEntry Row => Target as IFileEntry;

    public Rectangle ContentBounds
    {
        get => contentBounds;
        set => contentBounds = value;
    }

    public Rectangle BorderBounds
    {
        get => borderBounds;
        set => borderBounds = value;
    }

    public RowPaintState(IFileEntry obj) : base(obj)
    {
    }

    /// <summary>
    /// Resets the border to Rectangle.Empty, which has zero size at the origin.
    /// </summary>
    public void ClearBorderBounds()
    {
        BorderBounds = Rectangle.Empty;
    }
}
