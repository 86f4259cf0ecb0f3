/*
 * Base paint state for a grid target. It keeps an optional default style and a sparse list of
 * per-row cell styles that are created on demand and take missing settings from the default.
 */
using System.Collections.Generic;

internal class PaintStateBase
{
    public object Target;

    private CellStyle defaultStyle;

    private List<CellStyle> rowCellStyles;

    private string label = string.Empty;

    public string Label
    {
        get => label;
        set => label = value;
    }

    public PaintStateBase(object target)
    {
        Target = target;
    }

    /// <summary>
    /// Creates the default style on first call and then returns that same instance.
    /// </summary>
    public CellStyle GetOrCreateDefaultStyle() => defaultStyle != null ? defaultStyle : (defaultStyle = new CellStyle());

    /// <summary>
    /// Returns null until a default is set or created.
    /// </summary>
    public CellStyle GetDefaultStyle() => defaultStyle;

    public void SetDefaultStyle(CellStyle newCellStyle)
    {
        defaultStyle = newCellStyle;
    }

    /// <summary>
    /// With create false this only looks styles up and returns null for rows never created. With
    /// create true, a list of 2 styles asked for row 3 is padded with nulls to 4 entries, and index
    /// 3 gets a copy of the default style. Row must not be negative.
    /// </summary>
    public CellStyle GetCellStyle(int row, bool create)
    {
        if (rowCellStyles == null)
        {
            if (!create)
            {
                return null;
            }
            rowCellStyles = new List<CellStyle>(row + 1);
        }
        if (row >= rowCellStyles.Count)
        {
            if (!create)
            {
                return null;
            }
            // Raising Capacity first avoids repeated growth while padding.
            rowCellStyles.Capacity = row + 1;
            while (rowCellStyles.Count < row + 1)
            {
                rowCellStyles.Add(null);
            }
        }
        CellStyle style = rowCellStyles[row];
        if (style == null && create)
        {
            style = (rowCellStyles[row] = new CellStyle(defaultStyle));
        }
        // Runs on every call, so a default set after a row style was created still fills in its
        // empty BackColor and null Font. ForeColor is taken only when the style is first copied.
        if (style != null && defaultStyle != null)
        {
            if (style.BackColor.IsEmpty)
            {
                if (!defaultStyle.BackColor.IsEmpty)
                {
                    style.BackColor = defaultStyle.BackColor;
                }
            }
            if (style.Font == null && defaultStyle.Font != null)
            {
                style.Font = defaultStyle.Font;
            }
        }
        return style;
    }
}
