/*
 * Paint state for a grid column, with content and border rectangles.
 */
using System.Drawing;

internal sealed class ColumnPaintState : PaintStateBase
{
    private Rectangle contentBounds;

    private Rectangle borderBounds;

    /// <summary>
    /// Null when Target is not a Candidate.
    /// </summary>
    public Candidate Column => Target as Candidate;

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

    public ColumnPaintState(Candidate obj) : base(obj)
    {
    }
}
