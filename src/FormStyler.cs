/*
 * Gives a partial Windows Forms form a private five-value enum with explicit values 0 through 4.
 */
using System.Windows.Forms;

internal sealed partial class FormStyler : Form
{
    private enum Level
    {
        Level0 = 0,
        Level1 = 1,
        Level2 = 2,
        Level3 = 3,
        Level4 = 4,
    }
}
