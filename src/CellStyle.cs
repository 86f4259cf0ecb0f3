/*
 * Holds a font and foreground and background colours for a grid cell, with the colours stored as
 * ARGB integers where zero means unset. PaintStateBase copies a default style into per-row styles
 * through the copy constructor.
 */
using System.Drawing;

internal sealed class CellStyle
{
    private Font font;
    /// <summary>
    /// The ARGB value, or 0 when no colour is set.
    /// </summary>
    private int foreColor;
    private int backColor;

    public Font Font
    {
        get => font;
        set => font = value;
    }

    public CellStyle()
    {
    }

    /// <summary>
    /// A null source gives an empty style, the same as the parameterless constructor.
    /// </summary>
    public CellStyle(CellStyle source)
    {
        if (source != null)
        {
            Font = source.Font;
            foreColor = source.foreColor;
            backColor = source.backColor;
        }
    }

    public Color ForeColor
    {
        // A stored 0 reads back as Color.Empty, so transparent black (ARGB 0) cannot be kept as a
        // real colour.
        get => foreColor != 0 ? Color.FromArgb(foreColor) : default;
        // Assigning Color.Empty stores 0, which clears the colour.
        set => foreColor = value.ToArgb();
    }

    public Color BackColor
    {
        get => backColor != 0 ? Color.FromArgb(backColor) : default;
        set => backColor = value.ToArgb();
    }

    public override string ToString()
    {
        return string.Format("Font: {0}, ForeColor: {1}, BackColor: {2}", font, foreColor, backColor);
    }

    public override bool Equals(object o)
    {
        if (o == this)
        {
            return true;
        }
        return o is CellStyle other && other.ForeColor == ForeColor && other.BackColor == BackColor && other.font == font;
    }

    public override int GetHashCode()
    {
        // Multiplication binds tighter than XOR, so this is fontHash ^ (fore*3) ^ (back*5).
        return (font?.GetHashCode() ?? 0) ^ foreColor * 3 ^ backColor * 5;
    }

    public static readonly CellStyle Default = new CellStyle();
}
