/*
 * Carries a hit rectangle and image for part of a grid cell, and forwards cell click and
 * double-click events to subscribers only when the mouse point falls inside that rectangle.
 */
using System.Drawing;
using System.Windows.Forms;

internal sealed class CellMouseNotifier
{
    /// <summary>
    /// The raise methods test this against DataGridViewCellMouseEventArgs X and Y, which are
    /// relative to the cell, so it must be in cell coordinates.
    /// </summary>
    public Rectangle Bounds;

    public Image Picture;

    public event CellMouseNotifier.CellClickHandler CellClick;

    public event CellMouseNotifier.CellDoubleClickHandler CellDoubleClick;

    public void RaiseCellClick(DataGridViewCellMouseEventArgs eventArgs)
    {
        // A click outside the rectangle is dropped silently, and so is a click with no
        // subscribers.
        if (Bounds.Contains(eventArgs.X, eventArgs.Y))
        {
            this.CellClick?.Invoke(eventArgs);
        }
    }

    public void RaiseCellDoubleClick(DataGridViewCellMouseEventArgs eventArgs)
    {
        if (Bounds.Contains(eventArgs.X, eventArgs.Y))
        {
            this.CellDoubleClick?.Invoke(eventArgs);
        }
    }

    public delegate void CellClickHandler(DataGridViewCellMouseEventArgs eventArgs);

    public delegate void CellDoubleClickHandler(DataGridViewCellMouseEventArgs eventArgs);
}
