/*
 * Dialog for choosing a command from a filtered list and binding it to a new key combination. The
 * search box filters the list, and typing into the new-hotkey box records the key and shows any
 * command already using it. Assigning takes the key away from that other command and gives it to
 * the selected one. Control texts are loaded from and exported to translation tables by their Tag
 * keys.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

internal sealed partial class HotkeyPickerForm : Form, ILocalizable {
    /// <summary>
    /// Replaced in the constructor by the caller's list when one is given, so Items and every edit
    /// work on that same list.
    /// </summary>
    private readonly System.Collections.Generic.IList<KeyCommand> hotkeyList = new List<KeyCommand>();
    /// <summary>
    /// Modifier-only keys that the new-hotkey KeyDown handler ignores, so pressing Ctrl alone does
    /// not record a shortcut.
    /// </summary>
    private readonly Keys[] donthandle = { Keys.ControlKey, Keys.ShiftKey, Keys.Menu, Keys.LWin, Keys.RWin, Keys.RControlKey, Keys.RShiftKey, Keys.RMenu };

    public System.Collections.Generic.IList<KeyCommand> Items => hotkeyList;

    /// <summary>
    /// The selected action hotkey that is being edited. It is null if none is selected.
    /// </summary>
    private KeyCommand SelectedActionHotkey => typeList.SelectedItem as KeyCommand;

    public HotkeyPickerForm(System.Collections.Generic.List<KeyCommand> list) {
        InitializeComponent();
        // Runs after InitializeComponent because the controls must exist before styling and
        // translation.
        FormStyler.ApplyFont(this);
        if (Localizer.CurrentTexts != null)
            UpdateTranslations(Localizer.CurrentTexts);

        // Initialise
        hotkeyList = list ?? Items;
        // Fills the list only after hotkeyList is set; before that it would show nothing from the
        // caller.
        FilterList();
        this.assignButton.Enabled = false;

        var title = Localizer.GetTranslation(ResourceLookup.GetString(1818), null, null);
        // Trailing ellipses are trimmed from the translated title.
        if (StringExtensions.HasValue(title)) this.Text = title.TrimEnd('…');
    }

    /// <summary>
    /// Filter items based on search word
    /// </summary>
    private void FilterList() {
        typeList.Items.Clear();

        // Input "sa as" gives terms "sa" and "as" and the joined form "saas".
        var input = findTextBox.Text.Trim().ToLower();
        var terms = input.Split(' ');
        var inputWithoutSpaces = input.Replace(" ", string.Empty);
        // An item matches if its caption contains the input, or the input without spaces, or each
        // term starts some word of the caption. "Save As" matches "sa as" by the third rule. Empty
        // input always matches, because "" is a prefix of every word.
        var items = hotkeyList.Select(x => (caption: x.Caption, words: x.Caption.Split(' '), x)).Where(
            x => StringExtensions.ContainsIgnoreCase(x.caption, input) ||
                StringExtensions.ContainsIgnoreCase(x.caption, inputWithoutSpaces) ||
                (terms.All(term => x.words.Any(word => word.StartsWith(term, System.StringComparison.OrdinalIgnoreCase)))));
        typeList.Items.AddRange(items.Select(i => (object) i.x).ToArray());
    }

    /// <summary>
    /// The controls whose Tag holds a translation key; both translation methods walk this same set.
    /// </summary>
    private System.Collections.Generic.IEnumerable<System.Windows.Forms.Control> getControls() {
        return new System.Windows.Forms.Control[] { this, label1, CurrentShortcutCaptionLabel, NewShortcutLabel, OldShortcutLabel, assignButton, setButton, cancelButton };
    }

    void ILocalizable.ApplyTranslations(Dictionary<string, string> texts) => UpdateTranslations(texts);
    void ILocalizable.ExportTranslations(StringTableLogWriter writer) => SaveTranslations(writer);

    /// <summary>
    /// A control keeps its designer text when the lookup returns no value.
    /// </summary>
    public void UpdateTranslations(Dictionary<string, string> translations) {
        foreach (var control in getControls()) {
            var text = Localizer.GetText(translations, control.Tag as string, null, null);
            if (StringExtensions.HasValue(text))
                control.Text = text;
        }
    }

    /// <summary>
    /// Writes each control's Tag key with its current text.
    /// </summary>
    public void SaveTranslations(StringTableLogWriter writer) {
        foreach (var control in getControls()) {
            writer.WriteEntry(control.Tag as string, control.Text);
        }
    }
}
