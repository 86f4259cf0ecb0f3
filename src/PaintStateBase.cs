using System.Collections.Generic;

internal class PaintStateBase
{
    public object Target;

    private CellStyle cellStyle;

    private List<CellStyle> rowCellStyles;

    private string label = string.Empty;

    public string Label
    {
        get => label;
        set => label = value;
    }

    public PaintStateBase(object obj)
    {
        Target = obj;
    }

    /// <summary>
    /// The default style is created lazily and then reused.
    /// </summary>
    public CellStyle GetOrCreateDefaultStyle() => cellStyle != null ? cellStyle : (cellStyle = new CellStyle());

    public CellStyle GetDefaultStyle() => cellStyle;

    public void SetDefaultStyle(CellStyle newCellStyle)
    {
        cellStyle = newCellStyle;
    }

    /// <summary>
    /// With create false, rows without a style give null. With create true, the list grows with
    /// null slots. For example, row 3 on an empty list makes four slots, and new styles copy the
    /// default. A negative row throws.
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
            rowCellStyles.Capacity = row + 1;
            while (rowCellStyles.Count < row + 1)
            {
                rowCellStyles.Add(null);
            }
        }
        CellStyle style = rowCellStyles[row];
        if (style == null && create)
        {
            style = (rowCellStyles[row] = new CellStyle(cellStyle));
        }
        // An unset back colour and font are filled from the default on every read. The fore colour
        // is only copied at creation.
        if (style != null && cellStyle != null)
        {
            if (style.BackColor.IsEmpty)
            {
                if (!cellStyle.BackColor.IsEmpty)
                {
                    style.BackColor = cellStyle.BackColor;
                }
            }
            if (style.Font == null && cellStyle.Font != null)
            {
                style.Font = cellStyle.Font;
            }
        }
        return style;
    }
}
